/*
 * Saves object graphs to files and loads them back with .NET's BinaryFormatter. Serialize creates
 * missing folders and overwrites the file, and CheckDeserialize tests a file by loading it in
 * full.
 */
using System;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;

namespace Game.Utils
{
    public static class BinarySerializer
    {
        public static void Serialize(string path, object obj)
        {
            // The path needs a directory part, because CreateDirectory rejects an empty name.
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            using (FileStream stream = File.Create(path))
            {
                new BinaryFormatter().Serialize(stream, obj);
            }
        }

        public static object Deserialize(string path)
        {
            using (FileStream stream = File.OpenRead(path))
            {
                return new BinaryFormatter().Deserialize(stream);
            }
        }

        /// <summary>
        /// False for a missing, empty or damaged file.
        /// </summary>
        public static bool CheckDeserialize(string path)
        {
            try
            {
                Deserialize(path);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }
    }
}
