// Stand-in for Acr.UserDialogs (not served here): hands each alert, loading state and confirm to the host's IUserDialogs.
using System.Threading.Tasks;

namespace Acr.UserDialogs
{
    public interface IUserDialogs
    {
        void Alert(string message);
        void ShowLoading(string title);
        void HideLoading();
        Task<bool> ConfirmAsync(string message, string title, string okText, string cancelText);
    }

    public static class UserDialogs
    {
        // The host sets its own; until then nothing is shown.
        public static IUserDialogs Instance { get; set; } = new NoDialogs();

        class NoDialogs : IUserDialogs
        {
            public void Alert(string message) { }
            public void ShowLoading(string title) { }
            public void HideLoading() { }
            public Task<bool> ConfirmAsync(string message, string title, string okText, string cancelText)
            {
                return Task.FromResult(false);
            }
        }
    }
}
