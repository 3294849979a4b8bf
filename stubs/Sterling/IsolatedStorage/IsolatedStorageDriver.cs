// Stand-in for the Sterling object database: the isolated-storage driver, here a plain folder on
// disk: <RootFolder>/<database name>/<table>/<file>. Each file is replaced atomically and flushed
// to the disk before the call returns.
using System;
using System.IO;
using Wintellect.Sterling.Database;

namespace Wintellect.Sterling.IsolatedStorage
{
    public class IsolatedStorageDriver : ISterlingDriver
    {
        /// <summary>
        /// Environment variable naming the storage folder when RootFolder is not set.
        /// </summary>
        private const string RootFolderVariable = "STERLING_FOLDER";

        private static string rootFolder;

        private readonly string root;

        /// <summary>
        /// Takes the folder RootFolder names at this moment.
        /// </summary>
        public IsolatedStorageDriver()
        {
            root = RootFolder;
        }

        /// <summary>
        /// Folder holding the databases: the value set here, else the STERLING_FOLDER environment
        /// variable, else "Sterling" under the user's local application data.
        /// </summary>
        public static string RootFolder
        {
            get
            {
                if (!string.IsNullOrEmpty(rootFolder))
                {
                    return rootFolder;
                }
                var fromEnvironment = Environment.GetEnvironmentVariable(RootFolderVariable);
                if (!string.IsNullOrEmpty(fromEnvironment))
                {
                    return fromEnvironment;
                }
                return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create), "Sterling");
            }
            set
            {
                rootFolder = value;
            }
        }

        public byte[] Load(string databaseName, string tableName, string fileName)
        {
            var path = Path.Combine(root, databaseName, tableName, fileName);
            return File.Exists(path) ? File.ReadAllBytes(path) : null;
        }

        public void Save(string databaseName, string tableName, string fileName, byte[] bytes)
        {
            var folder = Path.Combine(root, databaseName, tableName);
            Directory.CreateDirectory(folder);
            var path = Path.Combine(folder, fileName);
            var temporary = path + ".tmp";
            using (var stream = new FileStream(temporary, FileMode.Create, FileAccess.Write, FileShare.None))
            {
                stream.Write(bytes, 0, bytes.Length);
                stream.Flush(true);
            }
            File.Move(temporary, path, true);
        }

        public void Delete(string databaseName, string tableName, string fileName)
        {
            File.Delete(Path.Combine(root, databaseName, tableName, fileName));
        }

        public void DeleteTable(string databaseName, string tableName)
        {
            var folder = Path.Combine(root, databaseName, tableName);
            if (Directory.Exists(folder))
            {
                Directory.Delete(folder, true);
            }
        }
    }
}
