/*
 * Describes an amount-unit parameter as base data by giving BaseDataPropertyDesc its table, key
 * column and form id.
 */
namespace Kingdee.BOS.SyveDor.OuterFunc.PropertyDesc
{
    /// <summary>
    /// 币别单位参数描述
    /// </summary>
    public class CurrUnitPropertyDesc : BaseDataPropertyDesc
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
                return "T_BD_AMOUNTUNIT";
            }
        }

        public override string BaseDataFormID
        {
            get
            {
                return "GARTEDOR_AmountUnit";
            }
        }

    }
}
