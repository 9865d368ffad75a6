/*
 * Describes how a file-server attachment field looks and behaves, where the stored value is a JSON
 * array of file entries. CreateEditorControl starts from the base editor settings and adds the
 * attachment-specific keys. GetBindValue turns the stored text into a JSONArray for the client.
 * FormatListCellValue renders the same text as file names with sizes in KB, joined by "|", and
 * GetFormatListCellValueHandle wraps that method as a delegate for list cells. A parse failure in
 * either path is logged and replaced by a fallback value instead of being thrown.
 */
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Log;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;
using System;
using System.ComponentModel;
using System.Text;

namespace Kingdee.BOS.Core.Metadata.FieldElement
{
    /// <summary>
    /// <para>附件（文件服务）外观，用于界面外观定义</para>
    /// </summary>
    [Serializable]
    public class AttachmentsFieldAppearance : FileServerFieldApperance
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        public AttachmentsFieldAppearance()
            : this("")
        {
        }

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="key"></param>
        public AttachmentsFieldAppearance(string key)
            : base(key)
        {
            // These values match the DefaultValue attributes on ElementType (60014) and
            // CanMulSelect (1). MaxSize 0 is written to the editor as "maxsize".
            this.ElementType = 60014;
            this.MaxSize = 0;
            this.AutoHeight = false;
            this.Width = new LocaleValue("300");
            this.CanMulSelect = 1;
        }

        /// <summary>
        /// 能否多选
        /// </summary>
        [SimpleProperty]
        [DefaultValue(1)]
        public int CanMulSelect { get; set; }

        /// <summary>
        /// 元素类型
        /// </summary>
        [SimpleProperty]
        [DefaultValue(60014)]
        public override int ElementType
        {
            // The getter and setter forward to the base storage unchanged; the attributes above
            // declare 60014 as the default, which is the value the constructor assigns.
            get
            {
                return base.ElementType;
            }
            set
            {
                base.ElementType = value;
            }
        }

        /// <summary>
        /// <para>根据字段属性配置，创建编辑器</para>
        /// <see cref="Kingdee.BOS.Core.Metadata.FieldElement.IEditorFieldAppearance.CreateEditorControl"/>
        /// </summary>
        /// <returns></returns>
        public override JSONObject CreateEditorControl()
        {
            // The attachment keys are added on top of the base control's settings, and download
            // and online view are switched on for every instance.
            JSONObject result = base.CreateEditorControl();
            result.Put("xtype", "attachmentfield");
            result.Put("maxsize", this.MaxSize);
            result.Put("canmulselect", this.CanMulSelect);
            result.Put("iscandownland", true);
            result.Put("iscanonlineview", true);
            return result;
        }

        /// <summary>
        /// 获取编辑控件的分类名字,大部分情况与ElementType一致
        /// </summary>
        /// <returns>与少量特殊字段类型，用到了多个XType的类型</returns>
        public override string GetEditorXType()
        {
            return "attachmentfield";
        }

        /// <summary>
        /// Reads the raw field value from the bound row. A blank value binds as a single space,
        /// valid JSON binds as a JSONArray, and JSON that fails to parse is logged and also binds
        /// as a single space.
        /// </summary>
        public override JSONObject GetBindValue(ControlBindValueArgs arg)
        {
            JSONObject result = base.GetBindValue(arg);
            string value = ObjectUtils.GetString(this.Field.GetFieldValue(arg.RowData));

            if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(value))
            {
                // Blank, null or whitespace-only text never reaches the deserializer.
                result[FS_VALUE] = " ";
                return result;
            }
            JSONArray v = null;
            try
            {
                // If this throws, v stays null, and the log records the field name, table and raw
                // value.
                v = KDObjectConverter.DeserializeObject<JSONArray>(value);
            }
            catch (Exception ex)
            {
                LoggerWithContext.Error(arg.View?.Context, "BOS", $"附件（文件服务）字段获取控件展示内容时发生异常，错误提示信息：FieldName：{this.Field.FieldName}、TableName：{this.Field.TableName}、FieldValue：{value}、ErrorMessage：{ex.Message}", ex);
            }
            // The cast to object lets ?? choose between a JSONArray and a string. A null array,
            // whether from a failed parse or a null result, becomes " ".
            result[FS_VALUE] = (object)v ?? " ";
            return result;
        }

        /// <summary>
        /// 是否可见
        /// </summary>
        [SimpleProperty]
        [DefaultValue(253)]
        public override int Visible { get => base.Visible; set => base.Visible = value; }

        /// <summary>
        /// 列表格式化
        /// </summary>
        /// <param name="value">字段当前值</param>
        /// <param name="view">上下文</param>
        /// <param name="dr">当前行</param>
        /// <returns></returns>
        public override string FormatListCellValue(object value, IDynamicFormView view, IDataRow dr)
        {
            // Any exception in formatting, including a bad size number, is logged and turns the
            // whole cell into an empty string.
            try
            {
                string val = ObjectUtils.GetString(value);
                if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(val))
                {
                    return string.Empty;
                }
                // A null deserialization result is treated the same as no files.
                JSONArray files = KDObjectConverter.DeserializeObject<JSONArray>(val);
                if (files == null)
                {
                    return string.Empty;
                }
                StringBuilder sb = new StringBuilder();
                for (int i = 0; i < files.Count; i++)
                {
                    // Each element is serialized and parsed again so that it can be read as a
                    // JSONObject whatever its runtime type is.
                    JSONObject file = JSONObject.Parse(KDObjectConverter.SerializeObject(files[i]));
                    // An entry without a non-blank FileName is skipped entirely, size included.
                    if (file != null && file.ContainsKey("FileName") && !ObjectUtils.IsNullOrEmptyOrWhiteSpace(file["FileName"]))
                    {
                        sb.Append(file["FileName"]);
                        if (file.ContainsKey("FileBytesLength") && !ObjectUtils.IsNullOrEmptyOrWhiteSpace(file["FileBytesLength"]))
                        {
                            // Sizes are rounded up to whole KB. For example, FileBytesLength 1500
                            // gives 1500/1024 ≈ 1.46, which rounds up to 2 and prints "（2 KB）". A
                            // non-numeric length makes decimal.Parse throw, which the outer catch
                            // handles.
                            sb.AppendFormat("（{0} KB）", Math.Ceiling(decimal.Parse(ObjectUtils.GetString(file["FileBytesLength"])) / 1024));
                        }
                        sb.Append("|");
                    }
                }
                // Drops the trailing separator, so "a.txt（2 KB）|b.pdf|" becomes "a.txt（2
                // KB）|b.pdf".
                return sb.ToString().TrimEnd('|');
            }
            catch (Exception ex)
            {
                LoggerWithContext.Error(view?.Context, "BOS", $"附件（文件服务）字段做列表单元格格式化时发生未知异常，错误提示信息：{ex.Message}", ex);
                return string.Empty;
            }
        }

        /// <summary>
        /// 获取格式化列表单元格需要的参数
        /// </summary>
        /// <param name="lh">列表表头</param>
        /// <param name="listRow">成员行</param>
        /// <param name="view">上下文(上下级设计设计时不能传)</param>
        /// <returns></returns>
        public override Func<IDataRow, object, string> GetFormatListCellValueHandle(ListHeader lh, ListRow listRow, IDynamicFormView view)
        {
            // The delegate captures view and passes each row and cell value to
            // FormatListCellValue.
            return delegate (IDataRow dr, object value)
            {
                return this.FormatListCellValue(value, view, dr);
            };
        }
    }
}
