/*
 * Stores one key and value pair through its DAO. Both properties read and write the DAO fields
 * directly, and the single-argument constructor gets a new DAO from the context's DaoProvider.
 */
using SelriVex.Context;
using SelriVex.DAO;

namespace SelriVex.Control
{
    public class EcmPreference : EcmControl<EcmPreferenceDao, EcmPreference>
    {
        public EcmPreference(EcmContext context, EcmPreferenceDao dao) : base(context, dao)
        {
        }

        public EcmPreference(EcmContext context) : base(context, context.DaoProvider.EcmPreferenceDaoInstance())
        {
        }

        // **** Properties **** //

        public string key
        {
            get => DAO.key;
            set => DAO.key = value;
        }

        public string value
        {
            get => DAO.value;
            set => DAO.value = value;
        }
    }
}
