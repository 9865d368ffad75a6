/*
 * Describes an account-book parameter as base data by giving BaseDataPropertyDesc the table, key
 * column and form id to work from.
 */
using Kingdee.BOS.Core.Metadata.ElementMetadata;
using Kingdee.BOS.Core.Metadata.FieldElement;

namespace Kingdee.BOS.SyveDor.OuterFunc.PropertyDesc
{
    /// <summary>
    /// 账簿属性
    /// </summary>
    public class AccountBookPropertyDesc : BaseDataPropertyDesc
    {
        public override string DBPrimaryKey
        {
            get { return "FBOOKID"; }
        }

        public override string DBTableName
        {
            get { return "T_BD_AccountBook"; }
        }

        /// <summary>
        /// AccountPropertyDesc looks for a sibling parameter with this same form id, matched
        /// case-sensitively, to find the book number.
        /// </summary>
        public override string BaseDataFormID
        {
            get
            {
                return "BD_AccountBook";
            }
        }
    }
}
