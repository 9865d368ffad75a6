using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.Metadata.FormElement;

namespace IxbeNo.Core.SCM.PUR
{
    /// <summary>
    /// 采购自定义取价配置
    /// </summary>
    public class PurCustomPriceCfg
    {
        /// <summary>
        /// The ToBill flags are copied from the price lookup service settings; the UnConfig flags
        /// are true when that service gives no key for the field.
        /// </summary>
        public bool IsBaseDataOToBill;//基础资料o是否传递给单据
        public bool IsBaseDataTToBill;//基础资料t是否传递给单据
        public bool IsAssistantOToBill;//辅助资料o是否传递给单据
        public bool IsAssistantTToBill;//辅助资料t是否传递给单据
        public bool IsTextOToBill;//文本o是否传递给单据
        public bool IsTextTToBill;//文本t是否传递给单据
        public bool IsBaseDataOUnConfig;//基础资料o是否未配置
        public bool IsBaseDataTUnConfig;//基础资料t是否未配置
        public bool IsAssistantOUnConfig;//辅助资料o是否未配置
        public bool IsAssistantTUnConfig;//辅助资料t是否未配置
        public bool IsTextOUnConfig;//文本o是否未配置
        public bool IsTextTUnConfig;//文本t是否未配置
        /// <summary>
        /// 自定义辅助资料对象o
        /// </summary>
        public Field DefAssistantOId_Field { get; set; }
        /// <summary>
        /// 自定义辅助资料对象t
        /// </summary>
        public Field DefAssistantTId_Field { get; set; }
        /// <summary>
        /// 自定义基础资料对象o
        /// </summary>
        public Field DefBaseDataOId_Field { get; set; }
        /// <summary>
        /// 自定义基础资料对象t
        /// </summary>
        public Field DefBaseDataTId_Field { get; set; }
        /// <summary>
        /// 自定义文本o
        /// </summary>
        public Field DefTextO_Field { get; set; }
        /// <summary>
        /// 自定义文本t
        /// </summary>
        public Field DefTextT_Field { get; set; }
    }
}
