/*
 * Overrides the three base-data settings with the table T_CR_TransactionType, its key column FID
 * and the form ID CR_TransactionType.
 */
namespace Kingdee.BOS.SyveDor.OuterFunc.PropertyDesc
{
    public class TransactionTypePropertyDesc : BaseDataPropertyDesc
    {
        public override string DBPrimaryKey
        {
            get
            {
                return "FID";
            }
        }

        public override string DBTableName
        {
            get
            {
                return "T_CR_TransactionType";
            }
        }

        public override string BaseDataFormID
        {
            get
            {
                return "CR_TransactionType";
            }
        }
    }
}
