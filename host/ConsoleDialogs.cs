// The head's dialogs: alerts and loading messages are printed, a confirm asks y/n on the next line.
using Acr.UserDialogs;

namespace IxsaLin.Host
{
	public class ConsoleDialogs : IUserDialogs
	{
		readonly Func<string, bool> _say;
		readonly Func<string, bool> _ask;

		public ConsoleDialogs (Func<string, bool> say, Func<string, bool> ask)
		{
			_say = say;
			_ask = ask;
		}

		public void Alert (string message) => _say ("! " + message);

		public void ShowLoading (string title) => _say ("... " + title);

		public void HideLoading ()
		{
		}

		public Task<bool> ConfirmAsync (string message, string title, string okText, string cancelText) =>
			Task.FromResult (_ask ($"? {title} {message} ({okText}/{cancelText})".Replace ("  ", " ")));
	}
}
