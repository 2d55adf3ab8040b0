using System;
using System.IO;
using UnityEngine;

namespace RalroRo.Helpers
{
    public static class UUIDHelper
    {
        const string FileName = "uuid";

        /// <summary>
        /// The id of this installation: made on first use and kept in the data folder, so it stays
        /// the same from run to run.
        /// </summary>
        public static string ID
        {
            get
            {
                string path = Path.Combine(Application.persistentDataPath, FileName);
                if (!File.Exists(path))
                {
                    File.WriteAllText(path, Guid.NewGuid().ToString());
                }
                return File.ReadAllText(path);
            }
        }
    }
}
