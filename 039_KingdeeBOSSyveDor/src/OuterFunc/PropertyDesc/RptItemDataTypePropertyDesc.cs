/*
 * Describes a single base data parameter for report item data types, read from
 * T_BD_RptItemDataType keyed by FDataTypeId with form GARTEDOR_RptItemDataType. The class only
 * overrides these three source values.
 */
using Kingdee.BOS.BusinessEntity.Permission;
using Kingdee.BOS.Log;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using System.Data.SqlClient;

namespace Kingdee.BOS.SyveDor.OuterFunc.PropertyDesc
{
    public class RptItemDataTypePropertyDesc : BaseDataPropertyDesc
    {
        /// <summary>
        /// 项目数据类型：ID
        /// </summary>
        public override string DBPrimaryKey
        {
            get
            {
                return "FDataTypeId";
            }
        }

        /// <summary>
        /// 项目数据类型：表名
        /// </summary>
        public override string DBTableName
        {
            get
            {
                return "T_BD_RptItemDataType";
            }
        }

        /// <summary>
        /// 实体编码
        /// </summary>
        public override string BaseDataFormID
        {
            get
            {
                return "GARTEDOR_RptItemDataType";
            }
        }
    }
}
