// Stand-in for SQLite.Net-PCL (not served here): the calls the app makes, handed on to sqlite-net (package sqlite-net-pcl).
using System;

namespace SQLite.Net.Attributes
{
    [AttributeUsage(AttributeTargets.Property)]
    public class PrimaryKeyAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Property)]
    public class AutoIncrementAttribute : Attribute
    {
    }
}

namespace SQLite.Net
{
    public class SQLiteConnection
    {
        // sqlite-net reads only its own attributes, so the app's [PrimaryKey, AutoIncrement] id is made one
        // by name instead: a property called id becomes the autoincrement primary key.
        const CreateFlags KeyFlags = CreateFlags.ImplicitPK | CreateFlags.AutoIncPK;

        readonly global::SQLite.SQLiteConnection db;

        public SQLiteConnection(string databasePath)
        {
            db = new global::SQLite.SQLiteConnection(databasePath);
        }

        public int CreateTable<T>()
        {
            return (int)db.CreateTable<T>(KeyFlags);
        }

        public TableQuery<T> Table<T>() where T : new()
        {
            Map(typeof(T));
            return db.Table<T>();
        }

        public int Insert(object obj)
        {
            Map(obj.GetType());
            return db.Insert(obj);
        }

        public int Delete<T>(object primaryKey)
        {
            Map(typeof(T));
            return db.Delete<T>(primaryKey);
        }

        public int DeleteAll<T>()
        {
            Map(typeof(T));
            return db.DeleteAll<T>();
        }

        public int DropTable<T>()
        {
            Map(typeof(T));
            return db.DropTable<T>();
        }

        // sqlite-net keeps the first mapping made for a type on a connection: make it with the key flags.
        void Map(Type type)
        {
            db.GetMapping(type, KeyFlags);
        }
    }
}
