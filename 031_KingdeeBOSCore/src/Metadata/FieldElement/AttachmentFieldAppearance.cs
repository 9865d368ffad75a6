/*
 * Renders attachment fields on forms and lists. GetBindValue sends the client a placeholder, the
 * bare file id, or a one-element JSON array built from the field's file-info collection with the
 * same keys that AttachmentField.SetFieldValue reads, so a value sent out and posted back refills
 * the same entry. List cells show the file name and its size in kilobytes, taken from a "_File"
 * property on the row object, and fall back to the raw value.
 */
using System;
using System.ComponentModel;
using System.Linq;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Log;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Util;

namespace Kingdee.BOS.Core.Metadata.FieldElement
{
    /// <summary>
    /// 附件字段外观配置对象
    /// </summary>
    [Serializable]
    public class AttachmentFieldAppearance : FileServerFieldApperance
    {
        /// <summary>
        /// 附件字段外观构造方法
        /// </summary>
        public AttachmentFieldAppearance()
            : this("")
        {
        }

        /// <summary>
        /// 附件字段外观构造方法
        /// </summary>
        public AttachmentFieldAppearance(string key)
            : base(key)
        {
            this.ElementType = Kingdee.BOS.Core.Metadata.ElementMetadata.ElementType.ELEMENTTYPE_ATTACHMENT;
            // MaxSize is passed to the editor as maxsize and starts at 0 here.
            this.MaxSize = 0;
            this.AutoHeight = false;
            this.Width = new LocaleValue("300");
        }

        /// <summary>
        /// 控件类型
        /// </summary>
        [SimpleProperty, DefaultValue(Kingdee.BOS.Core.Metadata.ElementMetadata.ElementType.ELEMENTTYPE_ATTACHMENT)]
        public override int ElementType
        {
            get
            {
                return base.ElementType;
            }
            set
            {
                base.ElementType = value;
            }
        }

        public override JSONObject CreateEditorControl()
        {
            JSONObject result = base.CreateEditorControl();
            // Both the editor definition and GetEditorXType report attachmentfield, which keeps
            // the two in step; download and online view are always enabled.
            result.Put("xtype", "attachmentfield");
            result.Put("maxsize", this.MaxSize);
            result.Put("iscandownland", true);
            result.Put("iscanonlineview", true);
            return result;
        }

        public override string GetEditorXType()
        {
            return "attachmentfield";
        }

        public override JSONObject GetBindValue(ControlBindValueArgs arg)
        {
            AttachmentField attachmentField = this.Field as AttachmentField;
            JSONObject obj = base.GetBindValue(arg);
            // A null or blank value is sent as a single space rather than as an empty string.
            if (this.Field.GetFieldValue(arg.RowData) == null)
            {
                obj[FS_VALUE] = " ";
                return obj;

            }
            string fieldId = this.Field.GetFieldValue(arg.RowData).ToString();
            if (string.IsNullOrWhiteSpace(fieldId))
            {
                obj[FS_VALUE] = " ";
                return obj;

            }
            obj[FS_VALUE] = fieldId;


            // Without the companion collection, or with an empty one, the client receives only the
            // id string.
            if (attachmentField == null || attachmentField.FileInfosRefProperty == null)
            {
                return obj;
            }
            DynamicObjectCollection fileInfos = attachmentField.FileInfosRefProperty.GetValue(arg.RowData) as DynamicObjectCollection;
            if (fileInfos == null || fileInfos.Count <= 0)
            {
                return obj;
            }
            JSONObject jsonObj = new JSONObject();
            // Only the first file-info entry is sent, and its stored size fills both FileLength
            // and FileBytesLength.
            jsonObj.Put("ServerFileName", fileInfos[0]["FileID"]);
            jsonObj.Put("FileName", fileInfos[0]["FileName"]);
            jsonObj.Put("FileLength", fileInfos[0]["FileSize"]);
            jsonObj.Put("FileBytesLength", fileInfos[0]["FileSize"]);
            obj[FS_VALUE] = new JSONArray { jsonObj };
            return obj;
        }

        [SimpleProperty, DefaultValue(253)]
        public override int Visible
        {
            get
            {
                return base.Visible;
            }
            set
            {
                base.Visible = value;
            }
        }
        /// <summary>
        /// 对列表单元格值做格式化处理
        /// </summary>
        /// <param name="value">列表单元格值</param>
        /// <param name="view">动态表单对象</param>
        /// <param name="dr">列表数据行</param>
        /// <returns>格式化的值</returns>
        public override string FormatListCellValue(object value, IDynamicFormView view, IDataRow dr)
        {
            string strValue = ObjectUtils.GetString(value);
            try
            {
                // The plain string is returned for blank values, for rows that are not
                // DynamicObjectDataRow, and for rows with no object.
                if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(value) || !(dr is DynamicObjectDataRow) || ((DynamicObjectDataRow)dr).DynamicObject == null)
                {
                    return strValue;
                }
                DynamicObject dynamicObject = ((DynamicObjectDataRow)dr).DynamicObject;
                if (dynamicObject.DynamicObjectType.Properties.ContainsKey(this.Field.PropertyName + "_File"))
                {
                    // The row must carry a single DynamicObject under the field's property name
                    // plus "_File"; otherwise the raw value is shown.
                    var o1 = dynamicObject[this.Field.PropertyName + "_File"];
                    DynamicObject fileInfo = null;
                    if (o1 is DynamicObject)
                        fileInfo = o1 as DynamicObject;                    
                    else
                        return strValue;
                    
                    if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(fileInfo["FileName"]))
                    {
                        strValue = ObjectUtils.GetString(fileInfo["FileName"]);
                        // The size is treated as bytes and rounded up to whole kilobytes. Example:
                        // FileName a.pdf with FileSize 2049 gives 2049/1024 ≈ 2.0009, whose
                        // ceiling is 3, so the cell shows a.pdf（3 KB）.
                        if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(fileInfo["FileSize"]))
                        {
                            strValue = string.Format("{0}（{1} KB）", strValue, Math.Ceiling(decimal.Parse(ObjectUtils.GetString(fileInfo["FileSize"])) / (decimal)1024));
                        }
                    }
                    return strValue;
                }
                else
                {
                    return strValue;
                }
            }
            catch (Exception exc)
            {
                // A size that does not parse, or any other error, is logged with the value and the
                // raw string is returned, so one bad row does not stop the list.
                LoggerWithContext.Error(view?.Context, "BOS", string.Format("编码为“{0}”的附件（文件服务）字段做列表单元格格式化时发生未知异常，错误提示信息：{1}", value, exc.Message), exc);
                return strValue;
            }
        }
        
        /// <summary>
        /// 重载后返回对列表单元格值进行格式化处理的方法
        /// </summary>
        public override Func<IDataRow, object, string> GetFormatListCellValueHandle(ListHeader lh, ListRow listRow, IDynamicFormView view)
        {
            // The handler captures view and ignores the header and list row, passing each cell to
            // FormatListCellValue.
            return (dr, value) =>
            {
                return this.FormatListCellValue(value, view, dr);
            };
        }

    }
}
