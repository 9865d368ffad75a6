/*
 * Extends the common filter scheme entity with a string selection setting that is reset, copied
 * and re-created along with the base scheme state. ClearSetting restores SelectEntitySetting from
 * DefaultSelectEntity after the base reset. CopySetting writes it into the target scheme after the
 * base copy. GetNewSchemeEntity returns this subtype, so new schemes carry the extra property.
 */
using Kingdee.BOS.Core.Report;
using Kingdee.BOS.Orm.DataEntity;
using System;

namespace Kingdee.BOS.Core.WNReportFilter
{
    [Kingdee.BOS.Orm.DataEntity.DataEntityType]
    [Serializable]
    public class WNReportFilterSchemeEntity : Kingdee.BOS.Core.CommonFilter.SchemeEntity
    {
        /// <summary>
        /// 默认选中实体
        /// </summary>
        public String DefaultSelectEntity
        {
            get;
            set;
        }

        /// <summary>
        /// 保存设置的过滤实体
        /// </summary>
        [SimpleProperty()]
        public String SelectEntitySetting
        {
            get;
            set;
        }

        /// <summary>
        /// 清空设置
        /// </summary>
        public override void ClearSetting()
        {
            base.ClearSetting();
            // After a clear, the selection equals whatever default was last assigned, or null if
            // none was.
            this.SelectEntitySetting = DefaultSelectEntity;
        }

        /// <summary>
        /// 复制方案属性（分析项设置）
        /// </summary>
        /// <param name="schemeentity">属性值会被复制的项</param>
        public override void CopySetting(Kingdee.BOS.Core.CommonFilter.SchemeEntity schemeentity)
        {
            // The target is then cast to this type, so a plain SchemeEntity argument throws
            // InvalidCastException.
            base.CopySetting(schemeentity);
            ((WNReportFilterSchemeEntity)schemeentity).SelectEntitySetting = this.SelectEntitySetting;
        }

        /// <summary>
        /// 获取新实例
        /// </summary>
        /// <returns></returns>
        public override CommonFilter.SchemeEntity GetNewSchemeEntity()
        {
            return new WNReportFilterSchemeEntity();
        }
    }
}
