// The head's start, its commands and the page shown as numbered text.
using System.Text;
using IxsaLin.Core;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace IxsaLin.Host
{
	/// <summary>
	/// Drives the app from text: Start installs the platform hooks and builds App on the UI loop,
	/// Execute runs a command, and Show renders the current page with numbered items that the next
	/// command names.
	/// </summary>
	public class Head
	{
		/// <summary>
		/// How long Show waits for the UI loop to go idle before it renders anyway.
		/// </summary>
		static readonly TimeSpan IdleTimeout = TimeSpan.FromSeconds (30);

		readonly UiLoop _loop;
		readonly string _server;
		readonly string _data;
		readonly TextWriter _out;
		readonly Func<string> _answer;
		/// <summary>
		/// The last render's elements in print order; command number N is index N - 1.
		/// </summary>
		readonly List<Element> _numbered = new List<Element> ();

		public Head (UiLoop loop, string server, string dataFolder, TextWriter output, Func<string> answer)
		{
			_loop = loop;
			_server = server;
			_data = dataFolder;
			_out = output;
			_answer = answer;
		}

		public App App { get; private set; }

		// The head with its UI thread of its own (the console runs the loop on its main thread instead).
		public static Head Launch (string server, string dataFolder, TextWriter output, Func<string> answer)
		{
			var loop = new UiLoop ();
			// Background, so this loop does not keep the process alive.
			new Thread (loop.Run) { IsBackground = true }.Start ();
			var head = new Head (loop, server, dataFolder, output, answer);
			head.Start ();
			return head;
		}

		public void Stop () => _loop.Stop ();

		// what "show" prints, numbered as the commands take them
		public string Screen { get; private set; }

		// The platform's start: settings, database, resource ids, then the app itself.
		public void Start ()
		{
			Directory.CreateDirectory (_data);
			StringResources.serverbase = string.IsNullOrEmpty (_server) ? "http://127.0.0.1:5080/gctest/" : _server;
			Acr.Settings.Settings.FilePath = Path.Combine (_data, "settings.json");
			FileSQLite.DatabasePath = Path.Combine (_data, "ixsalin.db3");
			DependencyService.Register<ISQLite, FileSQLite> ();
			Acr.UserDialogs.UserDialogs.Instance = new ConsoleDialogs (Say, Ask);
			// With no accept button the alert is only printed and gives false; otherwise the
			// answer is read as y/n.
			Page.AlertHandler = (page, title, message, accept, cancel) =>
				Task.FromResult (accept == null ? Say ($"! {title}: {message} [{cancel}]") : Ask ($"? {title}: {message} ({accept}/{cancel})"));
			Plugin.Share.CrossShare.ShareHandler = message => Say ($"share: {message.Title} {message.Text} {message.Url}");

			// The App is built on the UI loop, where every later touch of the pages runs too.
			_loop.Invoke (() => {
				IxsaLin.Core.Resource.UpdateIdValues ();
				App = new App ();
			});
			Show ();
		}

		// One command line; false on quit.
		public bool Execute (string line)
		{
			// At most three parts keep type's text whole: "type 2 hello world" gives type, 2 and
			// "hello world".
			var parts = line.Trim ().Split (' ', 3, StringSplitOptions.RemoveEmptyEntries);
			if (parts.Length == 0)
				return true;
			try {
				switch (parts [0]) {
				case "quit":
					return false;
				case "show":
					break;
				case "back":
					_loop.Invoke (Back);
					break;
				case "tap":
					// Checked before the UI loop is asked, so a bad number throws here and is
					// caught below.
					var target = Item (parts);
					_loop.Invoke (() => Tap (target));
					break;
				case "type":
					var entry = Item (parts);
					string text = parts.Length > 2 ? parts [2] : "";
					_loop.Invoke (() => {
						if (entry is Entry e)
							e.Text = text;
						else if (entry is Editor ed)
							ed.Text = text;
						else
							throw new ArgumentException ("not an entry");
					});
					break;
				case "pick":
					var picker = Item (parts) as Picker ?? throw new ArgumentException ("not a picker");
					// A missing index throws IndexOutOfRangeException and a non-number throws
					// FormatException; both are caught below.
					int index = int.Parse (parts [2]);
					_loop.Invoke (() => picker.SelectedIndex = index);
					break;
				default:
					Say ("commands: tap N, type N text, pick N index, back, show, quit");
					return true;
				}
			} catch (Exception e) when (e is ArgumentException || e is FormatException || e is IndexOutOfRangeException) {
				// Errors return before Show, keeping the last screen's numbers.
				Say ("? " + e.Message);
				return true;
			}
			Show ();
			return true;
		}

		Element Item (string[] parts)
		{
			// Numbers are 1-based: with four items, "tap 0" and "tap 5" both throw.
			if (parts.Length < 2 || !int.TryParse (parts [1], out int n) || n < 1 || n > _numbered.Count)
				throw new ArgumentException ("no item " + (parts.Length > 1 ? parts [1] : ""));
			return _numbered [n - 1];
		}

		void Show ()
		{
			if (!_loop.WaitIdle (IdleTimeout))
				Say ("(still loading)");
			Screen = _loop.Invoke (Render);
			_out.Write (Screen);
			_out.Flush ();
		}

		static Page Current (Page page)
		{
			// An open menu shows the master, otherwise the detail; navigation pages unwrap to
			// their top page.
			if (page is MasterDetailPage md)
				return Current (md.IsPresented ? md.Master : md.Detail);
			if (page is NavigationPage nav)
				return Current (nav.CurrentPage);
			return page;
		}

		void Back ()
		{
			// An open menu is closed first; the root page is never popped.
			if (App.MainPage is MasterDetailPage md && md.IsPresented) {
				md.IsPresented = false;
				return;
			}
			var page = Current (App.MainPage);
			if (page.Navigation.NavigationStack.Count > 1)
				page.Navigation.PopAsync ();
		}

		// A touch reaches the innermost thing that takes it: a button, a tap recognizer, a list row.
		static void Tap (Element target)
		{
			// A button is clicked directly; otherwise the walk up the parents stops at the first
			// view with tap recognizers, firing all of them, or at a list row.
			if (target is Button button) {
				button.SendClicked ();
				return;
			}
			for (Element e = target; e != null; e = e.Parent) {
				if (e is View view) {
					var taps = view.GestureRecognizers.OfType<TapGestureRecognizer> ().ToList ();
					if (taps.Count > 0) {
						foreach (var tap in taps)
							tap.SendTapped (view);
						return;
					}
				}
				if (e is Cell cell && cell.Parent is ListView list) {
					// The row index is the cell's place among the list's logical children, the
					// order Render numbers rows in.
					list.NotifyRowTapped (list.LogicalChildren.ToList ().IndexOf (cell));
					return;
				}
			}
		}

		string Render ()
		{
			_numbered.Clear ();
			var page = Current (App.MainPage);
			var sb = new StringBuilder ();
			sb.AppendLine ($"== {(string.IsNullOrEmpty (page.Title) ? page.GetType ().Name : page.Title)} ==");
			Render (page, sb, "");
			return sb.ToString ();
		}

		// true when something under element was numbered
		bool Render (Element element, StringBuilder sb, string indent)
		{
			// An invisible element and everything under it get no line and no number.
			if (element is VisualElement ve && !ve.IsVisible)
				return false;
			string line = Describe (element);
			// A described element is numbered and its children are skipped.
			if (line != null) {
				_numbered.Add (element);
				sb.AppendLine ($"{indent}[{_numbered.Count}] {line}");
				return true;
			}
			bool any = false;
			// A list counts as numbered even without rows, so a tappable parent is not numbered
			// for it.
			if (element is ListView list) {
				sb.AppendLine (indent + "list:");
				int row = 0;
				foreach (var cell in list.LogicalChildren) {
					sb.AppendLine ($"{indent}  row {++row}:");
					Render (cell, sb, indent + "    ");
				}
				return true;
			}
			foreach (var child in element.LogicalChildren)
				any |= Render (child, sb, indent);
			// A tappable view gets its own number only when no child got one; a tap on a child
			// that is not a button can still reach it through Tap's walk up.
			if (!any && element is View v && v.GestureRecognizers.OfType<TapGestureRecognizer> ().Any ()) {
				_numbered.Add (element);
				sb.AppendLine ($"{indent}[{_numbered.Count}] ({element.GetType ().Name})");
				return true;
			}
			return any;
		}

		static string Describe (Element element)
		{
			switch (element) {
			case StrikethroughCustomLabel struck:
				// its platform renderer draws the text struck through
				return string.IsNullOrWhiteSpace (struck.Text) ? null : $"~~{struck.Text}~~";
			case Label label:
				// Whitespace-only text gives null, so the label is not shown.
				string text = label.FormattedText?.ToString () ?? label.Text;
				return string.IsNullOrWhiteSpace (text) ? null : text;
			case Button button:
				return $"[ {button.Text} ]" + (button.IsEnabled ? "" : " (disabled)");
			case Entry entry:
				// One star per character: "abc" prints as ***.
				return $"entry: {(entry.IsPassword && !string.IsNullOrEmpty (entry.Text) ? new string ('*', entry.Text.Length) : entry.Text)} ({entry.Placeholder})" + (entry.IsEnabled ? "" : " (disabled)");
			case Editor editor:
				return $"editor: {editor.Text}";
			case Picker picker:
				// An index outside the items, such as -1, prints "-".
				return $"picker: {string.Join (" | ", picker.Items)} (picked: {(picker.SelectedIndex >= 0 && picker.SelectedIndex < picker.Items.Count ? picker.Items [picker.SelectedIndex] : "-")})";
			case Image image:
				return image.Source == null ? null : $"image: {image.Source}";
			case WebView web:
				return $"web: {(web.Source as UrlWebViewSource)?.Url}";
			}
			return null;
		}

		bool Say (string message)
		{
			_out.WriteLine (message);
			_out.Flush ();
			// Always false, so Say can stand for a declined answer in the dialog hooks.
			return false;
		}

		bool Ask (string question)
		{
			Say (question + " y/n");
			// End of input counts as no; "Yes" gives true and an empty line gives false.
			string answer = _answer () ?? "n";
			return answer.Trim ().StartsWith ("y", StringComparison.OrdinalIgnoreCase);
		}
	}
}
