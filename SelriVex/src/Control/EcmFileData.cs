/*
 * Wraps one file data record whose properties forward straight to the DAO: file id, name, data
 * text, md5sum and a partsLeft counter, all mapped for SOAP. Id is the local storage id, separate
 * from fileId.
 */
using SelriVex.Context;
using SelriVex.DAO;
using static SelriVex.WebService.WebServiceRequests;

namespace SelriVex.Control
{
    public class EcmFileData : EcmControl<EcmFileDataDao, EcmFileData>
    {
        public EcmFileData(EcmContext context, EcmFileDataDao dao) : base(context, dao)
        {
        }

        /// <summary>
        /// Uses a new DAO from the context's DaoProvider.
        /// </summary>
        public EcmFileData(EcmContext context) : base(context, context.DaoProvider.EcmFileDataDaoInstance())
        {
        }

        public override long Id { get => DAO.id; set => DAO.id = value; }
        [SOAP] public string fileId { get => DAO.fileId; set => DAO.fileId = value; }
        [SOAP] public string name { get => DAO.name; set => DAO.name = value; }
        [SOAP] public string data { get => DAO.data; set => DAO.data = value; }
        [SOAP] public string md5sum { get => DAO.md5sum; set => DAO.md5sum = value; }
        [SOAP] public int partsLeft { get => DAO.partsLeft; set => DAO.partsLeft = value; }
    }
}
