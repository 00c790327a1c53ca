/*
 * A mail message as a SOAP object, holding the addressees, sender, subject, plain and HTML bodies,
 * priority, send date and attachments. The recipient and attachment lists are created with the
 * object and have no setters, so callers add items to them rather than replace them. The lists
 * start empty and are never null.
 */
using System;
using System.Collections.Generic;
using SelriVex.Context;
using SelriVex.WebService;

namespace SelriVex.Control
{
    public class EcmMailContent : SOAPObject
    {
        [WebServiceRequests.SOAP] public List<EcmMailAddress> to { get; } = new List<EcmMailAddress>();

        [WebServiceRequests.SOAP] public List<EcmMailAddress> cc { get; } = new List<EcmMailAddress>();

        [WebServiceRequests.SOAP] public List<EcmMailAddress> bcc { get; } = new List<EcmMailAddress>();

        [WebServiceRequests.SOAP] public List<EcmMailAttachment> attachments { get; } = new List<EcmMailAttachment>();

        public EcmMailContent(EcmContext context) : base(context)
        {
        }

        [WebServiceRequests.SOAP] public string subject { get; set; }

        [WebServiceRequests.SOAP] public string text { get; set; }

        [WebServiceRequests.SOAP] public string html { get; set; }

        [WebServiceRequests.SOAP] public string priority { get; set; }

        /// <summary>
        /// If it is never set, it stays at default(DateTime).
        /// </summary>
        [WebServiceRequests.SOAP] public DateTime sentDate { get; set; }

        [WebServiceRequests.SOAP] public EcmMailAddress from { get; set; }
    }
}
