// Stand-in for the Sterling object database: the storage driver contract. A driver keeps named
// byte blobs per database and table; the database decides what the blobs hold.
namespace Wintellect.Sterling.Database
{
    public interface ISterlingDriver
    {
        /// <summary>
        /// Returns null when the blob does not exist.
        /// </summary>
        byte[] Load(string databaseName, string tableName, string fileName);

        void Save(string databaseName, string tableName, string fileName, byte[] bytes);

        void Delete(string databaseName, string tableName, string fileName);

        void DeleteTable(string databaseName, string tableName);
    }
}
