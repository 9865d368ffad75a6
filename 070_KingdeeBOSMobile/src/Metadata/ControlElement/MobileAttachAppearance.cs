/*
 * Describes the attachment button on mobile forms. The constructor fixes the element type to
 * Attach, sets a 16-pixel icon height and sets control style 1. CreateControl extends the base
 * button JSON with the client type "kdmobattach", the caption text, the style, the label width
 * and, when it is positive, the icon height. IsLocked keeps the base lock state, except in edit
 * status, where an explicitly set extended lock value replaces it.
 */
using static Kingdee.BOS.Core.Enums.BOSEnums;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.ControlElement;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Orm.DataEntity;
using Newtonsoft.Json;
using System;
using System.ComponentModel;

namespace Kingdee.BOS.Mobile.Metadata.ControlElement
{
    /// <summary>
    /// 附件按钮
    /// </summary>
    [Serializable]
    public class MobileAttachAppearance : ButtonAppearance
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        public MobileAttachAppearance() : this("") { }
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="key">控件标识</param>
        public MobileAttachAppearance(string key) : base(key)
        {
            // The DefaultValue attribute on the ElementType override uses this same Attach value,
            // so a newly built control matches the declared default.
            base.ElementType = (int)MobileMetaType.Attach;
            this.IconHeight = 16;
            // 设置默认控件样式
            this.ControlStyle = 1;
        }
        

        /// <summary>
        /// 元素类型
        /// </summary>
        [SimpleProperty]
        [DefaultValue((int)MobileMetaType.Attach)]
        public override int ElementType
        {
            get { return base.ElementType; }
            set { base.ElementType = value; }
        }

        /// <summary>
        /// 标准字段图标高度
        /// </summary>
        [DefaultValue(false)]
        [SimpleProperty]
        public int IconHeight { get; set; }

        /// <summary>
        /// 是否只读
        /// </summary>
        /// <param name="operationStatus">操作类型</param>
        /// <returns></returns>
        public override bool IsLocked(OperationStatus operationStatus)
        {
            // Start from the base result. It is returned unchanged in any status other than EDIT,
            // or when no ExtLocked value has been set.
            var isLocked = base.IsLocked(operationStatus);
            if (operationStatus == OperationStatus.EDIT && IsSetLockedExtValue(Enu_LockedExtIndex.ExtLocked))
            {
                // A set ExtLocked value overrides the base result in both directions, so in edit
                // status it can unlock the control as well as lock it.
                isLocked = GetLockedExtValue(Enu_LockedExtIndex.ExtLocked);
            }
            return isLocked;

        }

        /// <summary>
        /// 字段控件样式
        /// </summary>
        [DefaultValue(1)]
        [SimpleProperty]
        public int ControlStyle { get; set; }

        /// <summary>
        /// 创建控件信息
        /// </summary>
        public override JSONObject CreateControl()
        {
            JSONObject json = base.CreateControl();
            json.Put("xtype", "kdmobattach");
            json.Put("text", this.Caption.ToString());
            json.Put("controlStyle", this.ControlStyle);
            // LabelWidth is cast to int before it is written.
            json.Put("labelWidth", (int)this.LabelWidth);
            // 标准字段图标高度
            if (IconHeight > 0)
            {
                // A height of zero or less adds no iconHeight key. A positive height is sent as a
                // string, so the default 16 goes out as "16".
                json.Put("iconHeight", IconHeight.ToString());
            }

            return json;
        }
    }
}
