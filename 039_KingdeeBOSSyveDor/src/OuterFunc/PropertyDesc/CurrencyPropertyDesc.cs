/*
 * Overrides the three base-data settings with the currency table T_BD_Currency, its key column
 * FCurrencyID and the form ID BD_Currency.
 */
namespace Kingdee.BOS.SyveDor.OuterFunc.PropertyDesc
{
    public class CurrencyPropertyDesc : BaseDataPropertyDesc
    {
        public override string DBPrimaryKey
        {
            get
            {
                return "FCurrencyID";
            }
        }

        public override string DBTableName
        {
            get
            {
                return "T_BD_Currency";
            }
        }

        public override string BaseDataFormID
        {
            get
            {
                return "BD_Currency";
            }
        }
    }
}
