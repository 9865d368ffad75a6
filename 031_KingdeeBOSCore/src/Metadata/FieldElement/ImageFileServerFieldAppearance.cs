/*
 * An image field whose value refers to a file on the file server. It reuses the file-server
 * appearance but switches the client control to kdpic2field. The stored value is bound as a plain
 * string. A list cell shows a thumbnail download URL when the value parses as a Guid.
 */
using Kingdee.BOS.JSON;
using Kingdee.BOS.Orm.DataEntity;
using System;
using System.ComponentModel;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.DynamicForm;

namespace Kingdee.BOS.Core.Metadata.FieldElement
{
    /// <summary>
    /// 图片服务器文件字段外观类
    /// </summary> 
    [Serializable]
    public class ImageFileServerFieldAppearance : FileServerFieldApperance
    {
        /// <summary>
        /// 创建一个图片图片服务器文件字段外观类
        /// </summary>
        public ImageFileServerFieldAppearance() : this("") { }

        /// <summary>
        /// 创建一个图片图片服务器文件字段外观类
        /// </summary>
        public ImageFileServerFieldAppearance(string key) : base(key)
        {
            // Visible matches the DefaultValue attribute on its override, and AutoHeight is turned
            // off for this control.
            this.Visible = 253;
            this.AutoHeight = false;
        }

        /// <summary>
        /// 图片服务器文件字段外观类
        /// </summary>
        /// <returns></returns>
        public override JSONObject CreateEditorControl()
        {
            var ej = base.CreateEditorControl();
            ej.Put("xtype", "kdpic2field"); //控件类
            return ej;
        }

        /// <summary>
        /// 获取编辑控件类型
        /// </summary>
        /// <returns>编辑字段的EditorXType</returns>
        public override string GetEditorXType()
        {
            return "kdpic2field";
        }

        /// <summary>
        /// 数据绑定
        /// </summary>
        /// <param name="arg">数据绑定参数</param>
        /// <returns>Json串化的结果</returns>
        public override JSONObject GetBindValue(ControlBindValueArgs arg)
        {
            var dataField = Field;
            var ej = base.GetBindValue(arg);
            JSONArray items = new JSONArray();
            // Both null and whitespace values are bound as a single space rather than as an empty
            // string.
            if (Field.GetFieldValue(arg.RowData) != null)
            {
                string image = Field.GetFieldValue(arg.RowData).ToString();
                if (!string.IsNullOrWhiteSpace(image))
                {
                    ej[FS_VALUE] = image;
                }
                else
                {
                    ej[FS_VALUE] = " ";
                }
            }
            else
            {
                ej[FS_VALUE] = " ";
            }
            return ej;
        }

        /// <summary>
        /// 图片服务器文件字段
        /// </summary>
        public new ImageFileServerField Field
        {
            get
            {
                // Assumes the linked field is an ImageFileServerField; any other field type makes
                // this cast throw.
                return (ImageFileServerField)base.Field;
            }
            set
            {
                base.Field = value;
            }
        }

        /// <summary>
        /// 允许列表显示   服务器文件字段 与 图片服务器文件字段 独有
        /// </summary>
        [DefaultValue(253)]
        [SimpleProperty]
        public override int Visible
        {
            get { return base.Visible; }
            set { base.Visible = value; }
        }

        /// <summary>
        /// 把字段的值转换为格式化列的单元格显示的值
        /// </summary>
        /// <param name="value">带格式化的字段的值</param>
        /// <param name="view">动态表单视图对象</param>
        /// <param name="dr"></param>
        /// <returns>返回格式化之后的值</returns>
        public override string FormatListCellValue(object value, IDynamicFormView view, IDataRow dr)
        {
            if (value == null || string.IsNullOrWhiteSpace(value.ToString()))
            {
                return string.Empty;
            }
            // Only a Guid value yields a URL; any other text gives an empty cell.
            if (Guid.TryParse(value.ToString(), out Guid result))
            {
                string downLoaddUrl = string.Empty;
                // Picks the separator from the configured URL. "/dl" becomes "/dl?fileId=…", while
                // "/dl?x=1" becomes "/dl?x=1&fileId=…".
                if (this.Field.ExDownLoadUrl.IndexOf("?") >= 0)
                {
                    downLoaddUrl = this.Field.ExDownLoadUrl + "&";
                }
                else
                {
                    downLoaddUrl = this.Field.ExDownLoadUrl + "?";
                }
                // Requires a non-null view, because the database id and the user token are read
                // from its context.
                downLoaddUrl = string.Format("{0}fileId={1}&dbId={2}&nail=1&tk={3}", downLoaddUrl, value.ToString(), view.Context.DBId, view.Context.UserToken);
                return downLoaddUrl;
            }

            return string.Empty;
        }

        /// <summary>
        /// 列表单元格格式化实现句柄
        /// </summary>
        public override Func<IDataRow, object, string> GetFormatListCellValueHandle(ListHeader lh,ListRow listRow, IDynamicFormView view)
        {
            return (IDataRow dr, object value) =>
            {
                return FormatListCellValue(value, view, dr);
            };
        }
    }
}
