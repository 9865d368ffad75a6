/*
 * Extends a format condition with the mobile list-view states for a met and an unmet condition.
 * The properties ending in "False" hold colours and bold for the unmet case. The two
 * GetListViewFieldState methods build a JSON state from the matching colour set and then call
 * PutCommonProperty for image, value, size, editability and visibility. The constructor sets
 * Height and Width to -1, which means "not set" and keeps them out of the JSON.
 */
using System;
using System.ComponentModel;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Orm.DataEntity;


namespace Kingdee.BOS.Mobile.Metadata
{
    [Serializable]
    [DataEntityType]
    public class MobileFormatCondition : FormatCondition
    {
        /// <summary>
        /// Height and Width of -1 are left out by PutCommonProperty, which writes only values of 0
        /// or more. A null Disabled makes the Editable flag decide editability.
        /// </summary>
        public MobileFormatCondition() : base()
        {
            Height = -1;
            Width = -1;
            Editable = true;
            Disabled = null;
            Visible = true;
        }

        /// <summary>
        /// 所属列表样式的字段Key
        /// </summary>
        [SimpleProperty]
        public String Entrykey { get; set; }

        /// <summary>
        /// Sent as "imageKey" only when it is not blank.
        /// </summary>
        [SimpleProperty]
        public String ImageKey { get; set; }

        /// <summary>
        /// Sent as "value" whenever it is not null, so an empty string is still sent.
        /// </summary>
        [SimpleProperty]
        public String Value { get; set; }

        [SimpleProperty]
        [DefaultValue(-1)]
        public int Height { get; set; }

        [SimpleProperty]
        [DefaultValue(-1)]
        public int Width { get; set; }

        /// <summary>
        /// 指定行号
        /// </summary>
        [SimpleProperty]
        public int Row { get; set; }

        /// <summary>
        /// 当条件不满足时，是否对当前行生效
        /// </summary>
        [SimpleProperty]
        public bool ApplayRowFalse { get; set; }

        /// <summary>
        /// 不满足条件时，背景色
        /// </summary>
        [SimpleProperty]
        public String BackColorFalse { get; set; }

        /// <summary>
        /// 前景色
        /// </summary>
        [SimpleProperty]
        public String ForeColorFalse { get; set; }

        /// <summary>
        /// 字体加粗
        /// </summary>
        [SimpleProperty]
        public Boolean FontBoldFalse { get; set; }

        [SimpleProperty]
        public String ExpandableListViewIndex { get; set; }

        /// <summary>
        /// 获取控件属性状态
        /// </summary>
        /// <returns></returns>
        public JSONObject GetListViewFieldState()
        {
            // Adds colours only when they are not blank. Bold is added only when true, so a false
            // bold is never sent and the client keeps its own default.
            var stateJson = new JSONObject();

            if (!String.IsNullOrWhiteSpace(ForeColor))
            {
                stateJson.Put("forecolor", ForeColor);
            }
            if (!String.IsNullOrWhiteSpace(BackColor))
            {
                stateJson.Put("backcolor", BackColor);
            }
            if (FontBold)
            {
                stateJson.Put("fontbold", FontBold);
            }
            PutCommonProperty(stateJson);
            return stateJson;
        }

        /// <summary>
        /// 获取控件属性状态
        /// </summary>
        /// <returns></returns>
        public JSONObject GetListViewFieldStateFalse()
        {
            // Same layout as GetListViewFieldState, but uses the False colour and bold set. Image,
            // value, size and visibility are shared by both states.
            var stateJson = new JSONObject();

            if (!String.IsNullOrWhiteSpace(ForeColorFalse))
            {
                stateJson.Put("forecolor", ForeColorFalse);
            }
            if (!String.IsNullOrWhiteSpace(BackColorFalse))
            {
                stateJson.Put("backcolor", BackColorFalse);
            }
            if (FontBoldFalse)
            {
                stateJson.Put("fontbold", FontBoldFalse);
            }
            PutCommonProperty(stateJson);
            return stateJson;
        }

        /// <summary>
        /// Read only when Disabled is null. Otherwise editability comes from Disabled.
        /// </summary>
        [SimpleProperty]
        public bool Editable { get; set; }

        [SimpleProperty]
        public bool Visible { get; set; }
        [SimpleProperty]
        public bool? Disabled { get; set; }

        /// <summary>
        /// 所有状态
        /// </summary>
        /// <param name="stateJson"></param>
        private void PutCommonProperty(JSONObject stateJson)
        {
            if (!String.IsNullOrWhiteSpace(ImageKey))
            {
                stateJson.Put("imageKey", ImageKey);
            }
            if (Value != null)
            {
                stateJson.Put("value", Value);
            }
            // Zero is sent as a size; only the -1 default is left out.
            if (Height >= 0)
            {
                stateJson.Put("height", Height);
            }
            if (Width >= 0)
            {
                stateJson.Put("width", Width);
            }
            // With Disabled null, "editable" is taken from Editable. With Disabled set, "editable"
            // is its inverse, so Disabled = true gives editable false and Editable is ignored.
            if (Disabled == null)
            {
                stateJson.Put("editable", Editable);
            }
            else
            {
                stateJson.Put("disabled", true);
                stateJson.Put("editable", Disabled.HasValue? !Disabled.Value:new Nullable<bool>());
            }
            // Visibility is written in every state, even when it is true.
            stateJson.Put("visible", Visible);
        }
    }
}
