// Stand-in for Plugin.Share (not served here): hands each message to the host's share hook, CrossShare.ShareHandler.
using System;
using System.Threading.Tasks;
using Plugin.Share.Abstractions;

namespace Plugin.Share.Abstractions
{
    public class ShareMessage
    {
        public string Title { get; set; }
        public string Text { get; set; }
        public string Url { get; set; }
    }

    public class ShareOptions
    {
        public string ChooserTitle { get; set; }
    }
}

namespace Plugin.Share
{
    public static class CrossShare
    {
        // What the host does with a shared message (prints it, records it).
        public static Action<ShareMessage> ShareHandler { get; set; }

        public static ShareImplementation Current { get; } = new ShareImplementation();
    }

    public class ShareImplementation
    {
        public Task<bool> Share(ShareMessage message, ShareOptions options = null)
        {
            CrossShare.ShareHandler?.Invoke(message);
            return Task.FromResult(true);
        }
    }
}
