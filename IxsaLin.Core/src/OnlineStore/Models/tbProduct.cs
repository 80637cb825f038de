using System.Collections.Generic;
using System.Linq;
using SQLite.Net.Attributes;
using Xamarin.Forms;

namespace IxsaLin.Core
{
    /// tbProduct
    /// <summary>
    /// 商品資料庫 (offline)
    /// </summary>
    public class tbProduct
    {
        [PrimaryKey, AutoIncrement]
        public int id { get; set; }
        public string rid { get; set; }
        public string name { get; set; }
    }

    public class dbProduct
    {
        SQLite.Net.SQLiteConnection _connection;

        public dbProduct()
        {
            _connection = DependencyService.Get<ISQLite>().GetConnection();

            // CreateTable only adds what is missing, so existing rows survive a new instance.
            _connection.CreateTable<tbProduct>();
        }

        public IEnumerable<tbProduct> GetRecord()
        {
            return _connection.Table<tbProduct>().ToList();
        }

        public IEnumerable<tbProduct> GetRecord(string keyword)
        {
            // Runs in SQLite as a LIKE match, so ASCII letters match regardless of case.
            return _connection.Table<tbProduct>().Where(t => t.name.Contains(keyword)).ToList();
        }
    }
}
