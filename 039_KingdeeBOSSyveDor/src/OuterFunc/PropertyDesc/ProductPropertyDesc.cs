/*
 * Describes a multi-select base data parameter over materials. Its overrides name the table
 * T_BD_MATERIAL, its key column FMATERIALID and the form BD_MATERIAL as the source the picks come
 * from; nothing else is changed from MultBaseDataPropertyDesc.
 */
using Kingdee.BOS.BusinessEntity.Permission;
using Kingdee.BOS.Log;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using System.Data.SqlClient;

namespace Kingdee.BOS.SyveDor.OuterFunc.PropertyDesc
{
    public class ProductPropertyDesc : MultBaseDataPropertyDesc
    {
        /// <summary>
        /// 物料：ID
        /// </summary>
        public override string DBPrimaryKey
        {
            get
            {
                return "FMATERIALID";
            }
        }

        /// <summary>
        /// 物料：表名
        /// </summary>
        public override string DBTableName
        {
            get
            {
                return "T_BD_MATERIAL";
            }
        }

        /// <summary>
        /// 实体编码
        /// </summary>
        public override string BaseDataFormID
        {
            get
            {
                return "BD_MATERIAL";
            }
        }
    }
}
