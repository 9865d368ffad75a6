/*
 * Appearance for the rich-edit field, whose client editor is the kdrichedit widget. Stored byte
 * content travels to the client, and into list cells, as Base64 text. Visible is 253 both after
 * construction and as the serialization default. Null content becomes an empty string in every
 * path.
 */
using System;
using System.Data;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Serialization;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Util;
using System.ComponentModel;

namespace Kingdee.BOS.Core.Metadata.FieldElement
{
    /// <summary>
    /// 字段的显示样式
    /// </summary>
    [Serializable]
    public class RichEditFieldAppearance : FieldAppearance
    {
        #region 构造结

        public RichEditFieldAppearance()
            : this("")
        {
        }

        public RichEditFieldAppearance(string key)
            : base(key)
        {
            Visible = 253;//只有列表和表单，不支持列表查询
        }
        #endregion

        #region Client
        ///<summary>
        ///创建编辑器
        /// </summary>
        public override JSONObject CreateEditorControl()
        {
            JSONObject comboJo = base.CreateEditorControl();
            comboJo.Put("xtype", "kdrichedit");
            return comboJo;
        }

        public override string GetEditorXType()
        {
            return "kdrichedit";
        }
        #endregion

        #region IBindProvider
        /// <summary>
        /// 获取绑定值
        /// </summary>
        /// <param name="arg"></param>
        public override JSONObject GetBindValue(ControlBindValueArgs arg)
        {
            JSONObject childRtn = base.GetBindValue(arg);
            object value = this.Field.GetFieldValue(arg.RowData);
            // The value is cast directly, so a non-null value that is not a byte array throws
            // InvalidCastException here, unlike the list paths below, which use as.
            var byteValue = value == null ? null : (byte[])value;
            if (byteValue == null)
            {
                childRtn[FS_VALUE] = "";
            }
            else
            {
                childRtn[FS_VALUE] = byteValue.ToBase64();
            }
            return childRtn;
        }
        #endregion

        #region 显示模式

        [SimpleProperty]
        [DefaultValue(253)]
        public override int Visible
        {
            get { return base.Visible; }
            set { base.Visible = value; }
        }
        #endregion

        /// <summary>
        /// Null or non-byte values give an empty string; byte arrays give the same Base64 text that
        /// the bind path sends.
        /// </summary>
        public override string FormatListCellValue(object value, IDynamicFormView view, IDataRow dr)
        {
            var byteValue = value == null ? null : value as byte[];
            if (byteValue == null)
            {
                return "";
            }
            return byteValue.ToBase64();
        }

        public override Func<IDataRow, object, string> GetFormatListCellValueHandle(ListHeader lh, ListRow listRow, IDynamicFormView view)
        {
            // The delegate repeats the same conversion and ignores the header, row and view
            // arguments.
            return delegate (Kingdee.BOS.IDataRow dr, object value)
            {
                var byteValue = value == null ? null : value as byte[];
                if (byteValue == null)
                {
                    return "";
                }
                return byteValue.ToBase64();
            };
        }
    }
}
