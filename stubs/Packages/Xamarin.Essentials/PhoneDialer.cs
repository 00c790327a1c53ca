// Stand-in for the package Xamarin.Essentials (PhoneDialer): NuGet's Xamarin.Essentials has no
// implementation for this platform (every device call throws), so this plain one replaces it. It
// dials nothing and records the last request.
using System;

namespace Xamarin.Essentials
{
    /// <summary>
    /// Opens the phone dialer. This stand-in only records the number in <see cref="LastNumber"/>.
    /// </summary>
    public static class PhoneDialer
    {
        /// <summary>
        /// Test hook: the number of the last request.
        /// </summary>
        public static string LastNumber { get; private set; }

        /// <summary>
        /// As in the real package, an empty number throws and is not recorded.
        /// </summary>
        public static void Open(string number)
        {
            if (string.IsNullOrWhiteSpace(number))
            {
                throw new ArgumentNullException(nameof(number));
            }
            LastNumber = number;
        }
    }
}
