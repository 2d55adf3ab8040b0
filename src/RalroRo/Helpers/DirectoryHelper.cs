/*
 * Static file-system helpers. Copy recursively mirrors a source tree into a destination. Delete
 * walks the same source tree and removes the files of the same names from the destination. Both
 * can skip files with one extension. Other methods create a directory when it is missing and list
 * matching files across all subdirectories.
 */
using System.IO;

namespace RalroRo.Helpers
{
    public static class DirectoryHelper
    {
        /// <summary>
        /// Returns true only when this call created the directory.
        /// </summary>
        public static bool CreateIfNotExists(string dir)
        {
            if (!Directory.Exists(dir))
            {
                Directory.CreateDirectory(dir);

                return true;
            }

            return false;
        }

        /// <summary>
        /// Existing destination files are overwritten. excludeExtension is compared with
        /// FileInfo.Extension, which includes the leading dot, for example ".meta". Recursion
        /// always passes true, so the whole tree below each subdirectory is copied.
        /// </summary>
        public static void Copy(string sourceDirName, string destDirName, bool copySubDirs, string excludeExtension = null)
        {
            var dir = new DirectoryInfo(sourceDirName);
            var dirs = dir.GetDirectories();

            if (!dir.Exists)
            {
                throw new DirectoryNotFoundException("Source directory does not exist or could not be found: " + sourceDirName);
            }

            if (!Directory.Exists(destDirName))
            {
                Directory.CreateDirectory(destDirName);
            }

            var files = dir.GetFiles();
            foreach (FileInfo file in files)
            {
                var temppath = Path.Combine(destDirName, file.Name);

                if (string.IsNullOrEmpty(excludeExtension) || file.Extension != excludeExtension)
                {
                    file.CopyTo(temppath, true);
                }
            }

            if (copySubDirs)
            {
                foreach (DirectoryInfo subdir in dirs)
                {
                    var temppath = Path.Combine(destDirName, subdir.Name);
                    Copy(subdir.FullName, temppath, true, excludeExtension);
                }
            }
        }

        /// <summary>
        /// Removes from destDirName every file whose name matches a file in the source, except
        /// those with the excluded extension, and leaves the source untouched. Directories are
        /// created if missing but never removed.
        /// </summary>
        public static void Delete(string sourceDirName, string destDirName, bool deleteSubDirs, string excludeExtension = null)
        {
            var dir = new DirectoryInfo(sourceDirName);
            var dirs = dir.GetDirectories();

            if (!dir.Exists)
            {
                throw new DirectoryNotFoundException("Source directory does not exist or could not be found: " + sourceDirName);
            }

            if (!Directory.Exists(destDirName))
            {
                Directory.CreateDirectory(destDirName);
            }

            var files = dir.GetFiles();
            foreach (FileInfo file in files)
            {
                var temppath = Path.Combine(destDirName, file.Name);

                if ((string.IsNullOrEmpty(excludeExtension) || file.Extension != excludeExtension) && File.Exists(temppath))
                {
                    File.Delete(temppath);
                }
            }

            if (deleteSubDirs)
            {
                foreach (DirectoryInfo subdir in dirs)
                {
                    var temppath = Path.Combine(destDirName, subdir.Name);
                    Delete(subdir.FullName, temppath, true, excludeExtension);
                }
            }
        }

        public static void RemoveFilesByExtension(this string path, string extension)
        {
        }

        /// <summary>
        /// Searches every subdirectory with a wildcard pattern such as "*.png".
        /// </summary>
        public static FileInfo[] GetFiles(string path, string filter)
        {
            var info = new DirectoryInfo(path);

            return info.GetFiles(filter, SearchOption.AllDirectories);
        }
    }
}
