using System;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.EntityElement;
using IxbeNo.Core.MFG.ENG.ParamOption;

namespace IxbeNo.Core.MFG.PRD.ParamOption
{
    /// <summary>
    /// 生产订单下达配置参数
    /// </summary>
    [Serializable]
    public class MoConfirmOption : SqlBomExpandOption
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="bomMetadata"></param>
        /// <param name="moMetadata"></param>
        /// <param name="ppbomMetadata"></param>
        public MoConfirmOption(FormMetadata bomMetadata, FormMetadata moMetadata, FormMetadata ppbomMetadata)
            : base(bomMetadata)
        {
            // The order and PPBOM metadata are set only here, through private setters. The BOM
            // metadata goes to the base option.
            this.MoMetadata = moMetadata;
            this.PPBomMetadata = ppbomMetadata;
        }
        /// <summary>
        /// 生产订单查询建表基础语句关联的表名
        /// </summary>
        public string SrcMoTempTableName { get; set; }
        /// <summary>
        /// 生产订单查询建表基础语句关联的表别名
        /// <remarks>where 语句关联条件</remarks>
        /// </summary>
        public string SrcMoTempTableAliasName { get; set; }

        /// <summary>
        /// 生产订单元数据
        /// </summary>
        public FormMetadata MoMetadata { get; private set; }

        /// <summary>
        /// 生产投料元数据
        /// </summary>
        public FormMetadata PPBomMetadata { get; private set; }

        /// <summary>
        /// 获取生产投料单元数据里的一个明细实体真实临时表名称
        /// </summary>
        /// <param name="entityKey">生产投料单元数据的明细实体标识</param>
        /// <param name="suffix">真实临时表名称后缀</param>
        /// <returns>返回 生产构建团队临时表里原实体的真实的临时表名称</returns>
        public string GetPPBomEntityTableName(string entityKey, string suffix = "")
        {
            // The entity is looked up by key in the PPBOM business info, and its table name is
            // used as is.
            Entity e = this.PPBomMetadata.BusinessInfo.GetEntity(entityKey);
            // A blank or whitespace suffix gives the bare table name. Any other suffix is joined
            // with an underscore, so table "X" with suffix "a" gives "X_a".
            return string.Format("{0}{1}", e.TableName, string.IsNullOrWhiteSpace(suffix) ? "" : string.Format("_{0}", suffix));
        }
    }
}
