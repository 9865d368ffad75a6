/*
 * Defines how the attachment field appears in the client. It configures the kdfileupload editor,
 * including the server path uploads go to. Binding sends the stored entries after deserializing
 * them, removing file bytes for non-mobile clients. List cells show file names with sizes in KB,
 * joined by "|".
 */
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Log;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Core.Util;

namespace Kingdee.BOS.Core.Metadata.FieldElement
{
    /// <summary>
    /// 附件字段外观类
    /// </summary>
    [Serializable]
    public class FileUpdateFieldAppearance : FieldAppearance
    {
        /// <summary>
        /// 创建一个附件字段外观类
        /// </summary>
        public FileUpdateFieldAppearance() : this("") { }

        /// <summary>
        /// 创建一个附件字段外观类
        /// </summary>
        public FileUpdateFieldAppearance(string key) : base(key)
        {
            // These defaults match the DefaultValue attributes on the properties.
            ElementType = 84;
            MaxSize = 4000;
            CanMulSelect = 1;
        }

        /// <summary>
        /// 元素类型
        /// </summary>
        [DefaultValue(84)]
        [SimpleProperty]
        public override int ElementType { get => base.ElementType; set => base.ElementType = value; }

        /// <summary>
        /// 选择文件过滤
        /// </summary>
        [SimpleProperty]
        public string Filter { get; set; }

        /// <summary>
        /// 文本字段的最大值范围
        /// </summary>
        [DefaultValue(4000)]
        [SimpleProperty]
        public int MaxSize { get; set; }

        /// <summary>
        /// 是否能多选
        /// </summary>
        [DefaultValue(1)]
        [SimpleProperty]
        public int CanMulSelect { get; set; }


        /// <summary>
        /// 附件字段外观类
        /// </summary>
        /// <returns></returns>
        public override JSONObject CreateEditorControl()
        {
            JSONObject ej = base.CreateEditorControl();
            ej.Put("xtype", "kdfileupload");//控件类型
            ej.Put(FS_NAME, Caption.ToString());
            ej.Put("filter", Filter);
            ej.Put("maxsize", MaxSize);
            ej.Put("canmulselect", CanMulSelect);
            // The client uploads to this path, and FileUpdateField.SetFieldValue later reads and
            // deletes the uploaded files from it.
            ej.Put("serverpath", PathUtils.GetServerPath(KeyConst.FILEUPLOADSERVICES_PATH));
            //是否可以下载
            ej.Put("iscandownland", true);
            //是否可以在线浏览
            ej.Put("iscanonlineview", true);
            return ej;
        }

        /// <summary>
        /// 获取编辑控件类型
        /// </summary>
        /// <returns>编辑字段的EditorXType</returns>
        public override string GetEditorXType()
        {
            return "kdfileupload";
        }

        /// <summary>
        /// 数据绑定
        /// </summary>
        /// <param name="arg">数据绑定参数</param>
        /// <returns>Json串化的结果</returns>
        public override JSONObject GetBindValue(ControlBindValueArgs arg)
        {
            var ej = base.GetBindValue(arg);
            string strFile = ObjectUtils.GetString(this.Field.GetFieldValue(arg.RowData));
            // A blank stored value is bound as an empty array, so the client always receives an
            // array.
            if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(strFile))
            {
                ej[FS_VALUE] = new JSONArray();
                return ej;
            }
            JSONArray jsd = DbFileValueUtils.Deserialize(strFile);
            if (jsd == null)
            {
                ej[FS_VALUE] = new JSONArray();
                return ej;
            }
            else
            {
                for (int index = 0; index < jsd.Count; index++)
                {
                    JSONObject jsonObj = jsd[index] as JSONObject;
                    // Entries are freshly parsed from the stored string, so removing FileContent
                    // changes only what is sent. The bytes are kept for mobile clients and when no
                    // view is given.
                    if (jsonObj != null && arg.View != null && arg.View.ClientType != ClientType.mb)
                    {
                        jsonObj.Remove("FileContent");
                    }
                }

            }
            ej[FS_VALUE] = jsd;
            return ej;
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
            try
            {
                if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(value))
                {
                    return string.Empty;
                }
                JSONArray jsd;
                try
                {
                    // A value that is not in serialized form raises FormatException here and is
                    // shown as its raw text.
                    jsd = DbFileValueUtils.Deserialize(ObjectUtils.GetString(value));
                }
                catch (System.FormatException)
                {
                    return ObjectUtils.GetString(value);
                }

                if (jsd == null)
                {
                    return string.Empty;
                }
                StringBuilder sbTemp = new StringBuilder();
                for (int index = 0; index < jsd.Count; index++)
                {
                    JSONObject jsonObj = jsd[index] as JSONObject;
                    // Entries without a usable FileName are skipped, together with their size.
                    if (jsonObj == null || !jsonObj.ContainsKey("FileName") || ObjectUtils.IsNullOrEmptyOrWhiteSpace(jsonObj["FileName"]))
                    {
                        continue;
                    }
                    //附件文件名
                    sbTemp.Append(jsonObj["FileName"]);
                    //附件大小
                    if (jsonObj.ContainsKey("FileBytesLength") && !ObjectUtils.IsNullOrEmptyOrWhiteSpace(jsonObj["FileBytesLength"]))
                    {
                        // 换算成千字节
                        sbTemp.AppendFormat("（{0} KB）", Math.Ceiling(decimal.Parse(ObjectUtils.GetString(jsonObj["FileBytesLength"])) / 1024.0m));
                    }
                    // For example, FileBytesLength 1500 gives 1500/1024 ≈ 1.46, rounded up to 2,
                    // so "a.txt（2 KB）|". The final "|" is trimmed by the return.
                    sbTemp.Append("|");
                }
                return sbTemp.ToString().TrimEnd('|');
            }
            catch (Exception ex)
            {
                // Any other failure, such as a size that cannot be parsed, is logged and the cell
                // shows empty. The view may be null, so its context is read with a null check.
                LoggerWithContext.Error(view?.Context, "BOS", string.Format("附件（数据库）字段做列表单元格格式化时发生未知异常，错误提示信息：{0}", ex.Message), ex);
                return string.Empty;
            }
        }

        /// <summary>
        /// 列表单元格格式化实现句柄
        /// </summary>
        public override Func<IDataRow, object, string> GetFormatListCellValueHandle(ListHeader lh, ListRow listRow, IDynamicFormView view)
        {
            // The handler captures view, so each cell call formats with the view that was passed
            // here.
            return (IDataRow dr, object value) =>
            {

                return FormatListCellValue(value, view, dr);
            };
        }
    }


}
