// Stand-in for Plugin.Share: the share sheet writes the message it was handed to the phone's output.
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

    public interface IShare
    {
        Task<bool> Share(ShareMessage message);
    }
}

namespace Plugin.Share
{
    public static class CrossShare
    {
        static readonly Lazy<IShare> implementation = new Lazy<IShare>(() => new ShareSheet());

        public static IShare Current => implementation.Value;

        class ShareSheet : IShare
        {
            public Task<bool> Share(ShareMessage message)
            {
                // Nothing is shown and true is always returned, whereas Plugin.Share opens the
                // platform's share dialog.
                Console.WriteLine("share: title=" + message.Title + " text=" + message.Text + " url=" + message.Url);
                return Task.FromResult(true);
            }
        }
    }
}
