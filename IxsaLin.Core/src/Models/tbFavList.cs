/*
 * Keeps a local SQLite table of favourite item rid strings behind dbFav, which gets the platform
 * connection through DependencyService and creates the table if it is missing. Callers either add
 * one rid, skipped if already present, or replace the whole table with the rids of a list of
 * items. Counts, lookups by rid and deletes by row id or in bulk all use that same connection.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SQLite.Net.Attributes;      // nuget package [sqlite.net-pcl]
using Xamarin.Forms;



namespace IxsaLin.Core
{
	/// tbFavList
	/// <summary>
	/// 收藏商品標籤資料庫
	/// </summary>
	public class tbFavList
    {

		[PrimaryKey, AutoIncrement]
        public int id { get; set; }
	    public string rid { get; set; }
	 

    }  // end class tbFavList

	public class dbFav
	{
		SQLite.Net.SQLiteConnection _connection;   // SQLite.Net

		public dbFav()
		{
			_connection = DependencyService.Get<ISQLite>().GetConnection();

			_connection.CreateTable<tbFavList>();
		}
     		
		public int GetCount()
		{
			var _reslist = _connection.Table<tbFavList>().Select(t => t).ToList().Count();
	        return  _reslist;
		}

		public IEnumerable<tbFavList> GetRecord()
		{
			var _reslist = _connection.Table<tbFavList>().Select(t => t).ToList();
			return _reslist;
		}


		public List<tbFavList> GetRecordByID(string rid)
		{
			List<tbFavList> _reslist = _connection.Table<tbFavList>().Where(t => t.rid == rid).ToList();
			return _reslist;
		}

		public int CheckRecordByID(string rid)
		{
			var _reslist = _connection.Table<tbFavList>().Where(t => t.rid == rid).ToList().Count();
			return _reslist;
		}


		/// <summary>
		/// Takes the auto-increment row id, not rid.
		/// </summary>
		public void DeleteRecord(int id)
		{
			_connection.Delete<tbFavList>(id);
		}

		/// DeleteAllRecord
		/// <summary>
		/// 刪除記錄
		/// </summary>
		public void DeleteAllRecord()
		{
			_connection.DeleteAll<tbFavList>();
		}


        /// DropTab()
        public void DropTab()
        {
            // Only the constructor creates the table again, so later calls on this instance have
            // no table.
            _connection.DropTable<tbFavList>();
        }

		public void AddRecord(string itemid)
		{

			// Keeps rid unique for single adds: adding "A" twice leaves one row.
			if (CheckRecordByID(itemid) == 0)
			{ 
				tbFavList _rec = new tbFavList
				{
					rid = itemid
				};
				_connection.Insert(_rec);
			}
		}


		public void AddRecordList(List<ositeminfo> reclist)
		{

			// The table is cleared first so it mirrors reclist. No check runs here, so duplicate
			// rids in reclist are all inserted.
			_connection.DeleteAll<tbFavList>();

			foreach (var rec in reclist)
			{ 
				tbFavList _rec = new tbFavList
				{
					rid = rec.rid
				};
				_connection.Insert(_rec);
			}
		}

  
	} // end class dbFav


}
