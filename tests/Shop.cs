// The app as a user meets it: the head's start in a load context of its own (a fresh process's statics),
// on a temporary data folder, against a store server stand-in of its own on a free loopback port.
using System.Diagnostics;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Reflection;
using System.Runtime.Loader;
using System.Text;
using System.Text.Json;
using System.Text.RegularExpressions;
using Xunit;

// one app at a time: each waits for its own loads, and a busy machine would only blur that
[assembly: CollectionBehavior (DisableTestParallelization = true)]

namespace IxsaLin.Tests
{
	public sealed class Shop : IDisposable
	{
		/// <summary>
		/// loaded anew for each Shop, so statics such as settings and the current application never
		/// carry from one test to the next
		/// </summary>
		static readonly string[] Fresh = { "IxsaLin.Host", "IxsaLin.Core", "Xamarin.Forms", "FFImageLoading.Forms", "Acr.UserDialogs",
			"Acr.Settings", "Plugin.Permissions", "Plugin.Share", "SQLite.Net", "SQLite-net", "ZXing.Net.Mobile.Forms" };

		readonly Process _server;
		readonly string _data = Path.Combine (Path.GetTempPath (), "ixsalin-test-" + Guid.NewGuid ().ToString ("N"));
		readonly StringWriter _log = new StringWriter ();
		readonly TextWriter _output;
		/// <summary>
		/// dynamic, because the head's type lives in its own load context and cannot be named here
		/// </summary>
		readonly dynamic _head;

		public readonly string Server;
		public readonly Queue<string> Answers = new Queue<string> ();

		public Shop ()
		{
			int port = FreePort ();
			Server = $"http://127.0.0.1:{port}/gctest/";
			_server = Process.Start (new ProcessStartInfo ("dotnet", $"\"{ServerDll ()}\" --urls http://127.0.0.1:{port}") {
				RedirectStandardOutput = true, RedirectStandardError = true, UseShellExecute = false });
			// both pipes are drained, so a chatty server never blocks on a full output buffer
			_server.OutputDataReceived += (s, e) => { };
			_server.BeginOutputReadLine ();
			_server.BeginErrorReadLine ();
			// the app loads from the server as it starts, so the port must be listening first
			WaitForPort (port);

			// the head may write from other threads while Log reads it
			_output = TextWriter.Synchronized (_log);
			var context = new FreshContext ();
			var head = context.LoadFromAssemblyName (new AssemblyName ("IxsaLin.Host")).GetType ("IxsaLin.Host.Head");
			// an empty queue answers "n"; the lock is needed because the head may ask from another
			// thread
			Func<string> answer = () => { lock (Answers) return Answers.Count > 0 ? Answers.Dequeue () : "n"; };
			try {
				_head = head.GetMethod ("Launch").Invoke (null, new object[] { Server, _data, _output, answer });
			} catch (Exception) {
				// a start that fails must not leave its server behind
				_server.Kill (true);
				throw;
			}
		}

		// what the head printed so far: pages, alerts, loading messages
		public string Log => _log.ToString ();

		public string Screen => _head.Screen;

		// the page on top of the main navigation, as the app holds it
		public dynamic Page => _head.App.MainPage.Detail.CurrentPage;

		public Shop Do (string command)
		{
			_head.Execute (command);
			return this;
		}

		// the number the screen gives the first item whose line holds text
		public int Find (string text, int nth = 1)
		{
			// nth counts matches, so Find ("x", 2) skips the first line holding "x" and returns
			// the second's number
			foreach (Match m in Regex.Matches (Screen, @"^\s*\[(\d+)\] (.*)$", RegexOptions.Multiline))
				if (m.Groups [2].Value.Contains (text) && --nth == 0)
					return int.Parse (m.Groups [1].Value);
			throw new Xunit.Sdk.XunitException ($"no \"{text}\" on the screen:\n{Screen}");
		}

		public Shop Tap (string text, int nth = 1) => Do ($"tap {Find (text, nth)}");

		public Shop Type (string entry, string value, int nth = 1) => Do ($"type {Find (entry, nth)} {value}");

		// an entry with no placeholder stands right after its label
		public Shop Fill (string label, string value) => Do ($"type {Find (label) + 1} {value}");

		// the demo member logged in from the main page's face icon
		public Shop LogIn () => Tap ("ic_face_white.png").Fill ("姓名/電話", "demo").Fill ("密碼", "demo1234").Tap ("[ 登入 ]");

		// the alerts ("! ...") that an action brings, one a line
		public string Alerts (Action<Shop> act)
		{
			int from = Log.Length;
			act (this);
			// only what the action added counts; '\r' is trimmed so CRLF output still matches "! "
			return string.Join ("\n", Log.Substring (from).Split ('\n').Select (l => l.TrimEnd ('\r')).Where (l => l.StartsWith ("! ")));
		}

		// the count on the main page's basket badge
		public string Badge => Regex.Match (Screen, @"\] 購物袋\r?\n\[\d+\] (\d+)").Groups [1].Value;

		// userid and accesscode of the demo member, logged in straight at the server
		public (string userid, string accesscode) Demo ()
		{
			var who = Call ("GetUserLogin", new { data = new { username = "demo", password = "demo1234" } }).GetProperty ("data");
			return (who.GetProperty ("userid").GetString (), who.GetProperty ("accesscode").GetString ());
		}

		public Shop Answer (string answer)
		{
			lock (Answers)
				Answers.Enqueue (answer);
			return this;
		}

		// a call straight to the store server, as the app makes it
		public JsonElement Call (string method, object request)
		{
			using var client = new HttpClient ();
			var body = new StringContent (JsonSerializer.Serialize (request), Encoding.UTF8, "application/json");
			var text = client.PostAsync (Server + "api/" + method, body).Result.Content.ReadAsStringAsync ().Result;
			return JsonDocument.Parse (text).RootElement;
		}

		public void Dispose ()
		{
			// each step stands alone, so a head that fails to stop still leaves no server or data
			// folder behind
			try {
				_head.Stop ();
			} catch (Exception) {
			}
			try {
				_server.Kill (true);
				_server.WaitForExit ();
			} catch (Exception) {
			}
			try {
				Directory.Delete (_data, true);
			} catch (Exception) {
			}
		}

		static int FreePort ()
		{
			var listener = new TcpListener (IPAddress.Loopback, 0);
			listener.Start ();
			int port = ((IPEndPoint)listener.LocalEndpoint).Port;
			listener.Stop ();
			return port;
		}

		static void WaitForPort (int port)
		{
			var until = DateTime.UtcNow.AddSeconds (30);
			while (true) {
				try {
					using var client = new TcpClient ();
					client.Connect (IPAddress.Loopback, port);
					return;
				} catch (SocketException) when (DateTime.UtcNow < until) {
					Thread.Sleep (100);
				}
			}
		}

		static string ServerDll ()
		{
			// tests/bin/<Configuration>/<tfm>/ -> stubs/OnlineStoreServer/bin/<Configuration>/<tfm>/
			var tfm = new DirectoryInfo (AppContext.BaseDirectory.TrimEnd (Path.DirectorySeparatorChar));
			var configuration = tfm.Parent;
			var root = configuration.Parent.Parent.Parent;
			return Path.Combine (root.FullName, "stubs", "OnlineStoreServer", "bin", configuration.Name, tfm.Name, "OnlineStoreServer.dll");
		}

		sealed class FreshContext : AssemblyLoadContext
		{
			protected override Assembly Load (AssemblyName name)
			{
				// null falls back to the default context, so TextWriter and Func are the same
				// types on both sides of Launch
				return Array.IndexOf (Fresh, name.Name) >= 0
					? LoadFromAssemblyPath (Path.Combine (AppContext.BaseDirectory, name.Name + ".dll"))
					: null;
			}
		}
	}
}
