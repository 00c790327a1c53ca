/*
 * Base for SOAP objects, binding each one to a context; a null context throws
 * InvalidContextException.
 */
using SelriVex.Context;
using SelriVex.DAO;
using SelriVex.Tools;
using SelriVex.Storage;
using SelriVex.Tools.Logger;

namespace SelriVex.Control
{
    public abstract class SOAPObject
    {
        public EcmContext Context { get; }

        public SOAPObject(EcmContext context)
        {
            Context = context ?? throw new InvalidContextException();
        }
    }
}
