using System;
using System.Collections.Generic;

namespace Elnevik.Tools
{
    /// <summary>
    /// Mail composer of the platform head (DependencyService). Public, because the head may live in
    /// another assembly.
    /// </summary>
    public interface IEmailMessage
    {
        /// <summary>
        /// files defaults to null, so callers may omit it.
        /// </summary>
        void SendEmail(String subject, String body, List<String> to, bool html = false, List<string> files = null);
    }
}
