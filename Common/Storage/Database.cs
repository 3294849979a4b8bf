/*
 * Defines the Sterling database named PlayerDB, with its tables, keys and indexes, and a byte
 * interceptor that transforms each record on its way to and from storage. The Sterling base class
 * takes the table list from RegisterTables, so the key and index selectors there decide how each
 * model type is stored and looked up. ByteInterceptor's Save and Load are inverses, so records
 * round-trip unchanged as long as both run.
 */
namespace RenbeRia.Silverlight.Play.Common.Storage
{
    using RenbeRia.Silverlight.Play.Common.Models;
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.IO.IsolatedStorage;
    using Wintellect.Sterling.Database;

    public class Database : BaseDatabaseInstance
    {
        /// <summary>
        /// Returned by Name, which Sterling uses to identify this database, so changing it means a
        /// different store.
        /// </summary>
        public const string DBName = "PlayerDB";
        /// <summary>
        /// Index names passed to WithIndex must match the names used when querying that index.
        /// </summary>
        public const string WATCHEDITEM_TITLE = "WATCHEDITEM_TITLE";
        public const string WATCHEDITEM_STREAMLINK = "WATCHEDITEM_STREAMLINK";
        public const string WATCHEDITEM_CATEGORIESID = "WATCHEDITEM_CATEGORIESID";
        public const string WATCHEDITEM_TYPE = "WATCHEDITEM_TYPE";
        public const string CATEGORIES_IMAGEURL = "CATEGORIES_IMAGEURL";
        public const string CALENDATITEMS = "CALENDATITEMS";
        public const string CALENDATITEMS_INDEX_DATE_CHANNELID = "CALENDATITEMS_INDEX_DATE_CHANNELID";
        public const string USERDATA_ACTIVE = "USERDATA_ACTIVE";

        public override string Name
        {
            get { return DBName; }
        }

        /// <summary>
        /// Truncate removes every Category record, together with its CATEGORIES_IMAGEURL index
        /// entries; all other tables keep their data.
        /// </summary>
        internal void DeleteRefreshedItemsFromMainDatabase()
        {
            Truncate(typeof(Category));
        }

        /// <summary>
        /// Each entry pairs a model type with its key type and key selector, so keys must be unique
        /// within a table.
        /// </summary>
        protected override List<ITableDefinition> RegisterTables()
        {
            // CalendarItem's index key is the tuple (StartTime, ChannelId), so lookups through
            // CALENDATITEMS_INDEX_DATE_CHANNELID can filter on both values together.
            var tableDefinitions = new List<ITableDefinition>
            {
                CreateTableDefinition<Category, int>(cat=> cat.id).WithIndex<Category, string, int>(CATEGORIES_IMAGEURL, it => it.iconLink),
                CreateTableDefinition<UserData, Guid>(item=> item.Id).WithIndex<UserData, bool, Guid>(USERDATA_ACTIVE, item => item.isActive),
                CreateTableDefinition<UserDataCst, string>(item=> item.Id),
                CreateTableDefinition<ConfigItem, string>(item=> item.Name),
                CreateTableDefinition<Models.Images, string>(item=> item.Url),
                CreateTableDefinition<FavItem, int>(item=> item.Id),
                CreateTableDefinition<CalendarItem, string>(item=>item.Id).WithIndex<CalendarItem, DateTime, string, string>(CALENDATITEMS_INDEX_DATE_CHANNELID, item => Tuple.Create(item.StartTime, item.ChannelId)),
                CreateTableDefinition<ConfigItem2, string>(item=> item.Name)
            };

            return tableDefinitions;
        }
    }

    /// <summary>
    /// Flips the top bit of every byte, and XOR with 128 is its own inverse, so Load undoes Save:
    /// 0x41 becomes 0xC1 on save and 0x41 again on load.
    /// </summary>
    public class ByteInterceptor : BaseSterlingByteInterceptor
    {
     
        public override byte[] Save(byte[] sourceStream)
        {
            // The output is the same length as the input, and an empty array gives an empty array.
            var save = new byte[sourceStream.Length];

            for( int ix = 0; ix < sourceStream.Length; ix++ )
            {
                save[ix] = (byte) (sourceStream[ix] ^ 128);
            }

            return save;
        }

        /// <summary>
        /// Handles loading of encrypted records.
        /// </summary>
        /// <param name="sourceStream">The source stream.</param>
        /// <returns>The calculated byte stream.</returns>
        public override byte[] Load(byte[] sourceStream)
        {
            // Uses the same XOR as Save, so applying it to Save's output restores the original
            // bytes.
            var load = new byte[sourceStream.Length];

            for( int ix = 0; ix < sourceStream.Length; ix++ )
            {
                load[ix] = (byte) (sourceStream[ix] ^ 128);
            }

            return load;
        }
    }
}
