/*
 * Base exception for synchronisation failures, which can carry the service response that caused
 * them. The response sits in a private field that is written through a setter-only property.
 * ToCrutialSyncException lets a task marked crucial turn an ordinary failure into one that aborts
 * the step.
 */
using System;
using SelriVex.Tools;
using SelriVex.WebService;

namespace SelriVex.Synchronisation
{
    public class SyncException : PrinozaException
    {

        private EcmServiceResponse serviceResponse;

        public EcmServiceResponse ServiceResponse
        {
            set => this.serviceResponse = value;
        }

        public SyncException(string message, EcmServiceResponse serviceResponse = null) : base(message)
        {
            this.ServiceResponse = serviceResponse;
        }
        public SyncException(string message, Exception innerException, EcmServiceResponse serviceResponse = null) : base(message, innerException)
        {
            this.ServiceResponse = serviceResponse;
        }

        /// <summary>
        /// The copy keeps the message and the inner exception but not the stored service response.
        /// </summary>
        public CrutialSyncException ToCrutialSyncException()
        {
            return new CrutialSyncException(Message, InnerException);
        }
    }
}
