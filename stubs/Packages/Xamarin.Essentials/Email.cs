// Stand-in for the package Xamarin.Essentials (Email): NuGet's Xamarin.Essentials has no
// implementation for this platform (every device call throws), so this plain one replaces it. It
// sends nothing and records the last request.
using System.Threading.Tasks;

namespace Xamarin.Essentials
{
    /// <summary>
    /// Opens the mail composer. This stand-in only records the message in
    /// <see cref="LastMessage"/>.
    /// </summary>
    public static class Email
    {
        /// <summary>
        /// Test hook: the message of the last request (the same object the caller passed).
        /// </summary>
        public static EmailMessage LastMessage { get; private set; }

        public static Task ComposeAsync(EmailMessage message)
        {
            LastMessage = message;
            return Task.CompletedTask;
        }
    }
}
