using UnityEngine;

namespace RalroRo.Helpers
{
    public static class PathHelper
    {
        /// <summary>
        /// The folder of the game's own files under the data folder, ending with a separator so that
        /// a name can be appended; created when missing.
        /// </summary>
        public static string Documents
        {
            get
            {
                string path = Application.persistentDataPath + "/Documents/";
                DirectoryHelper.CreateIfNotExists(path);
                return path;
            }
        }
    }
}
