namespace IxsaLin.Core
{
    // the platform's database connection
    public interface ISQLite
    {
        /// <summary>
        /// Platform code supplies the connection; callers get it through this interface.
        /// </summary>
        SQLite.Net.SQLiteConnection GetConnection();
    }
}
