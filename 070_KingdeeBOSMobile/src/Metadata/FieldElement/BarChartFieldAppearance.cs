/*
 * Appearance for the bar chart field. It sets element type 1219, marks the control JSON with the
 * "kdbarchartfield" xtype and binds the row's field value as "value".
 */
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Orm.DataEntity;
using System.ComponentModel;

namespace Kingdee.BOS.Mobile.Metadata.FieldElement
{
    /// <summary>
    /// 条型图控件外观
    /// </summary>
    [System.Serializable]
    public class BarChartFieldAppearance : FieldAppearance
    {
        public BarChartFieldAppearance() : this("")
        {
        }

        /// <summary>
        /// 创建字段外观
        /// </summary>
        /// <param name="key">字段Key</param>
        public BarChartFieldAppearance(string key) : base(key)
        {
            //控件类型
            ElementType = 1219;
        }

        /// <summary>
        /// 控件类型
        /// </summary>
        [DefaultValue(1219)]
        [SimpleProperty]
        public override int ElementType { get => base.ElementType; set => base.ElementType = value; }
        
        /// <summary>
        /// Keeps everything the base control JSON holds and only sets the client xtype.
        /// </summary>
        public override JSONObject CreateControl()
        {
            var control = base.CreateControl();
            control.Put("xtype", "kdbarchartfield");
            return control;
        }

        /// <summary>
        /// 获取绑定的数据
        /// </summary>
        /// <param name="arg">上下文</param>
        /// <returns></returns>
        public override JSONObject GetBindValue(ControlBindValueArgs arg)
        {
            var field = Field;

            //绑定数据的格式： {'key1':'value1','key2':'value2'}
            var json = base.GetBindValue(arg);

            // The value is read from the row in the bind arguments and overwrites the "value" key
            // of the base JSON.
            var valueObj = field.GetFieldValue(arg.RowData);
            json["value"] = valueObj;
            return json;
        }
    }
}
