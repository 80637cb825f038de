// The console head: plays the phone's part for IxsaLin.Core (see README).
using Xamarin.Forms.Internals;

namespace IxsaLin.Host
{
	public static class Program
	{
		public static int Main (string[] args)
		{
			string server = Environment.GetEnvironmentVariable ("IXSALIN_SERVER");
			string data = Environment.GetEnvironmentVariable ("IXSALIN_DATA");
			// Flags override the environment variables; the i + 1 bound skips a last flag that has
			// no value.
			for (int i = 0; i + 1 < args.Length; i++) {
				if (args [i] == "--server")
					server = args [++i];
				else if (args [i] == "--data")
					data = args [++i];
			}
			data = data ?? Path.Combine (Environment.GetFolderPath (Environment.SpecialFolder.LocalApplicationData), "IxsaLin");

			var loop = new UiLoop ();
			var head = new Head (loop, server, data, Console.Out, Console.In.ReadLine);
			var driver = new Thread (() => {
				try {
					head.Start ();
					string line;
					while ((line = Console.In.ReadLine ()) != null && head.Execute (line))
						;
				} catch (Exception e) {
					Console.Error.WriteLine (e);
				} finally {
					loop.Stop ();
				}
			});
			driver.Start ();
			// The UI loop runs on the main thread; the driver's finally calls Stop once input
			// ends, quit is typed or an exception escapes.
			loop.Run ();
			return 0;
		}
	}
}
