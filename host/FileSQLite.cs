// The platform's ISQLite: the app's database in a file of the head's data folder.
using IxsaLin.Core;

namespace IxsaLin.Host
{
	public class FileSQLite : ISQLite
	{
		public static string DatabasePath;

		static SQLite.Net.SQLiteConnection _connection;

		public SQLite.Net.SQLiteConnection GetConnection ()
		{
			return _connection ?? (_connection = new SQLite.Net.SQLiteConnection (DatabasePath));
		}
	}
}
