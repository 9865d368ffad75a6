/*
 * Describes a multi-select base data parameter whose overrides point at accounting systems: table
 * T_ORG_AccountSystem, key FAcctSystemID and form Org_AccountSystem. These are the same three
 * values that SellOrgPropertyDesc returns.
 */
using Kingdee.BOS.Log;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using System.Data.SqlClient;

namespace Kingdee.BOS.SyveDor.OuterFunc.PropertyDesc
{
    public class PurchaseOrgPropertyDesc : MultBaseDataPropertyDesc
    {
        /// <summary>
        /// 采购组织：ID
        /// </summary>
        public override string DBPrimaryKey
        {
            get
            {
                return "FAcctSystemID";
            }
        }

        /// <summary>
        /// 采购组织：表名
        /// </summary>
        public override string DBTableName
        {
            get
            {
                return "T_ORG_AccountSystem";
            }
        }

        /// <summary>
        /// 实体编码
        /// </summary>
        public override string BaseDataFormID
        {
            get
            {
                return "Org_AccountSystem";
            }
        }
    }
}
