// Stand-in for the Android head's mail composer (IEmailMessage, registered for DependencyService):
// a plain one for a machine without a mail app. It sends nothing and records the mails.
using Elnevik.Tools;
using System.Collections.Generic;

namespace Host
{
    /// <summary>
    /// Keeps every mail that the app hands over, in order.
    /// </summary>
    public class EmailMessage : IEmailMessage
    {
        public class Mail
        {
            public string Subject { get; set; }
            public string Body { get; set; }
            public List<string> To { get; set; }
            public bool Html { get; set; }
            public List<string> Files { get; set; }
        }

        /// <summary>
        /// Test hook: the mails handed over so far.
        /// </summary>
        public List<Mail> Sent { get; } = new List<Mail>();

        public void SendEmail(string subject, string body, List<string> to, bool html = false, List<string> files = null)
        {
            Sent.Add(new Mail { Subject = subject, Body = body, To = to, Html = html, Files = files });
        }
    }
}
