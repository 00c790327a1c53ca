// Stand-in for the package Xamarin.Essentials (EmailMessage): NuGet's Xamarin.Essentials has no
// implementation for this platform, so this plain one replaces it. Only the members that
// Elnevik uses.
using System.Collections.Generic;

namespace Xamarin.Essentials
{
    /// <summary>
    /// A mail for <see cref="Email.ComposeAsync"/>. <see cref="To"/> starts as an empty list, so a
    /// collection initializer can fill it.
    /// </summary>
    public class EmailMessage
    {
        public string Subject { get; set; }

        public string Body { get; set; }

        public List<string> To { get; set; } = new List<string>();
    }
}
