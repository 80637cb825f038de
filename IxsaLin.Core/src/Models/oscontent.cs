/*
 * Defines the record kept in a local SQLite table, keyed by an auto-incremented integer id, plus
 * two envelopes around it. The request wraps one record with app, client and signing fields; the
 * result returns a status, error code, message, total count and a list of records.
 */
using System.Collections.Generic;
using SQLite.Net.Attributes;      // nuget package [sqlite.net-pcl]



namespace IxsaLin.Core
{
// oscontent
/// 廣告資料庫
    public class oscontent
    {
        /// <summary>
        /// SQLite assigns id on insert; rid is a separate string key.
        /// </summary>
        [PrimaryKey, AutoIncrement]
        public int id { get; set; }
        public string rid { get; set; }
        public string usercode { get; set; } // uid
        public string ccode { get; set; }    // comcode
        public string contenttype { get; set; }
        public string contenttitle { get; set; }
        public string contentbody { get; set; }
        public string contentvalue { get; set; }       // linkurl
        public string contentimage { get; set; }
        public string isactive { get; set; }
        public string createdate { get; set; }
        public string createby { get; set; }
        public string modifydate { get; set; }
        public string modifyby { get; set; }
    }

    public class oscontent_request
    {
        public string appname { get; set; }
        public string ccode { get; set; }
        public string clientid { get; set; }
        public string appkey { get; set; }
        public string sign { get; set; }
        public string token { get; set; }
        /// <summary>
        /// Holds one record, while the result side returns a list.
        /// </summary>
        public oscontent data { get; set; }
    }

    public class oscontent_result
    {
        public string success { get; set; }
        public string errorcode { get; set; }
        public string message { get; set; }
        /// <summary>
        /// An int, unlike success, which is a string.
        /// </summary>
        public int totalrecord { get; set; }
        public List < oscontent >data { get; set; }
    }

}
