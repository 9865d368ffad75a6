/*
 * Carries BOM expansion settings tied to one BOM form's metadata, with a preloaded expansion
 * model, an optional list of service plug-ins, and an auxiliary-property filter flag that starts
 * true. BomMetadata is fixed by the constructor. The plug-in list is set only through
 * SetBomExpandPlugIn or inside Clone. Clone builds a new option from the same metadata only, so
 * other settings do not carry over.
 */
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using IxbeNo.Core.MFG.ENG.BomExpand;
using IxbeNo.Core.MFG.ENG.BomExpand.PlugIn;
using System;
using System.Collections.Generic;
using System.Linq;

namespace IxbeNo.Core.MFG.ENG.ParamOption
{
    /// <summary>
    /// 基于数据库数据源的Bom展开参数
    /// </summary>
    [Serializable]
    public class SqlBomExpandOption : BomExpandOption
    {
        public SqlBomExpandOption(FormMetadata bomMetadata)
        {
            this.BomMetadata = bomMetadata;
            this.isAuxpropFilter = true;
        }

        /// <summary>
        /// BomExpand预加载的元数据
        /// </summary>
        public BomExpandMetaModel BomExpandMetaModel { get; set; }

        /// <summary>
        /// BOM基础资料元数据
        /// </summary>
        public FormMetadata BomMetadata { get; private set; }

        /// <summary>
        /// BomExpandServicePlugIns
        /// </summary>
        public IEnumerable<AbstractBomExpandServicePlugIn> BomExpandServicePlugIns { get; private set; }

        /// <summary>
        /// 设置Bom展开插件列表 如果参数中指定插件列表，则使用指定列表，否则 系统会自动获取 集成自BomExpand的服务端插件
        /// </summary>
        /// <param name="plugIns"></param>
        public void SetBomExpandPlugIn(IEnumerable<AbstractBomExpandServicePlugIn> plugIns)
        {
            this.BomExpandServicePlugIns = plugIns;
        }

        #region private method 
        /// <summary>
        /// Sets the alias on the type's DataEntityTypeAttribute, then gives the same name as the
        /// table name to each entry in BomExpandMetaModel's business info whose object type is this
        /// exact instance. Nothing happens when dt is null or has no such attribute.
        /// BomExpandMetaModel must be set once the attribute is found.
        /// </summary>
        private void AddOrUpdateDynamicObjectTypeName(DynamicObjectType dt, string aliasName)
        {
            if (dt == null)
            {
                return;
            }
            DataEntityTypeAttribute la = dt.GetCustomAttributes(false)
                .Where(item => item is DataEntityTypeAttribute)
                .FirstOrDefault() as DataEntityTypeAttribute;
            if (la != null)
            {
                la.Alias = aliasName;
                foreach (Entity entity in this.BomExpandMetaModel.BusinessInfo.Entrys)
                {
                    if (object.ReferenceEquals(entity.DynamicObjectType, dt))
                    {
                        entity.TableName = aliasName;
                    }
                }
            }
        }
        #endregion

        #region ICloneable 成员

        public object Clone()
        {
            // Running the constructor again resets isAuxpropFilter to true instead of copying it,
            // and leaves BomExpandMetaModel unset.
            var clonedBomOption = new SqlBomExpandOption(this.BomMetadata)
            {
                BomExpandServicePlugIns = null
            };
            return clonedBomOption;
        }
        #endregion

        #region Private Fields
        public bool isAuxpropFilter { get; set; }
        #endregion
    }
}
