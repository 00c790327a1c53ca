/*
 * Wraps a commit status DAO as a control object that reports one element's result: its id,
 * revision, success flag and a path. The scalar SOAP properties pass through to the DAO. The file
 * id list and the list of name/value metadata entries are held in memory only and are created
 * empty on first read.
 */
using SelriVex.Context;
using SelriVex.DAO;
using static SelriVex.WebService.WebServiceRequests;
using System.Collections.Generic;

namespace SelriVex.Control
{
    public class EcmCommitStatus : EcmControl<EcmCommitStatusDao, EcmCommitStatus>
    {

        #region .. constructors ..

        public EcmCommitStatus(EcmContext context, EcmCommitStatusDao dao) : base(context, dao) { }

        public EcmCommitStatus(EcmContext context) : base(context, context.DaoProvider.EcmCommitStatusDaoInstance()) { }

        #endregion

        #region .. properties ..

        /// <summary>
        /// Id always reads 0 and any assignment is discarded.
        /// </summary>
        public override long Id { get => 0; set => _ = value; }

        [SOAP] public string elementId { get => this.DAO.elementId; set => this.DAO.elementId = value; }
        [SOAP] public string revisionId { get => this.DAO.revisionId; set => this.DAO.revisionId = value; }
        [SOAP] public bool success { get => this.DAO.success; set => this.DAO.success = value; }
        [SOAP] public string path { get => this.DAO.path; set => this.DAO.path = value; }
        [SOAP] public bool openPath { get => this.DAO.openPath; set => this.DAO.openPath = value; }

        List<string> fileIds;

        /// <summary>
        /// Read-only property: callers add ids to the returned list, which is the same instance on
        /// every read.
        /// </summary>
        [SOAP("fileIds")]
        public List<string> FileIds
        {
            get
            {
                if (fileIds == null)
                    fileIds = new List<string>();

                return fileIds;
            }
        }

        /// <summary>
        /// fileID reads and writes the same DAO path field as path, so setting either one changes
        /// both.
        /// </summary>
        [SOAP] public string fileID { get => this.DAO.path; set => this.DAO.path = value; }

        List<EcmClientMeta> values;

        [SOAP("values")]
        public List<EcmClientMeta> Values
        {
            get
            {
                if (values == null)
                    values = new List<EcmClientMeta>();
                return values;
            }
        }

        #endregion
    }
}
