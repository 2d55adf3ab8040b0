using System.IO;

namespace RalroRo.Helpers
{
    public static class FileHelper
    {
        /// <summary>
        /// Writes the text to the file, creating its folder when missing and replacing the file.
        /// </summary>
        public static void WriteAllText(string path, string contents)
        {
            DirectoryHelper.CreateIfNotExists(Path.GetDirectoryName(path));
            File.WriteAllText(path, contents);
        }
    }
}
