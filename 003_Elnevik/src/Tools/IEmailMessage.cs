using System;
using System.Collections.Generic;

namespace Elnevik.Tools
{
    internal interface IEmailMessage
    {
        /// <summary>
        /// files defaults to null, so callers may omit it.
        /// </summary>
        void SendEmail(String subject, String body, List<String> to, bool html = false, List<string> files = null);
    }
}
