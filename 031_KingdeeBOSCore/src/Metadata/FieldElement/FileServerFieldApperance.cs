/*
 * Produces the client JSON for a FileServerField editor on top of TextFieldAppearance. The editor
 * is flagged as a file-server control and given a maximum file length. The bound value is sent as
 * a single space when blank. The bind state carries the field's service paths, or a disabled flag
 * when there is no request host or no upload path.
 */
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Util;
using Newtonsoft.Json;
using System;
using System.Xml.Serialization;
using Kingdee.BOS.Orm.DataEntity;
using System.Web;
namespace Kingdee.BOS.Core.Metadata.FieldElement
{
    /// <summary>
    /// 文件服务器字段面板属性模型
    /// </summary>
    [Serializable]
    public class FileServerFieldApperance : TextFieldAppearance
    {
        public FileServerFieldApperance() :this("")
        {
        }
        /// <summary>
        /// 构造函数
        /// </summary>
        public FileServerFieldApperance(string key) : base(key)
        {
            // A zero MaxSize makes CreateEditorControl send a MaxFileLength of zero.
            this.MaxSize = 0;
        }

        /// <summary>
        /// 过滤文件类型
        /// </summary>
        [SimpleProperty]
        public string Filter
        {
            get;
            set;
        }

        /// <summary>
        /// 文件最大字节数
        /// </summary>
        [SimpleProperty]
        public int MaxSize
        {
            get;
            set;
        }

        /// <summary>
        /// 创建编辑控制
        /// </summary>
        public override JSONObject CreateEditorControl()
        {
            JSONObject control = base.CreateEditorControl();
            // Both keys are added after TextFieldAppearance has set xtype and the length limits.
            // MaxFileLength is MaxSize multiplied by VIS_DEFAULT.
            control.Put("isfileserver", true);
            control.Put("MaxFileLength", this.MaxSize * VIS_DEFAULT);
            return control;
        }
        /// <summary>
        /// 所属字段模型
        /// </summary>
        public new FileServerField Field { get { return (FileServerField)base.Field; } set { base.Field = value; } }

        /// <summary>
        /// 获取绑定数据
        /// </summary>
        public override JSONObject GetBindValue(ControlBindValueArgs arg)
        {
            JSONObject jsonObject = base.GetBindValue(arg);

            // Replaces whatever FS_VALUE the base produced, including masked, blanked or starred
            // values, with the field's raw text. Null or whitespace becomes a single space rather
            // than the empty string the base uses.
            if (this.Field.GetFieldValue(arg.RowData) != null)
            {
                string reStr = this.Field.GetFieldValue(arg.RowData).ToString();
                if (!string.IsNullOrWhiteSpace(reStr))
                {
                    jsonObject[FS_VALUE] = reStr;
                }
                else
                {
                    jsonObject[FS_VALUE] = " ";
                }
            }
            else
            {
                jsonObject[FS_VALUE] = " ";
            }
            return jsonObject;
        }
        /// <summary>
        /// 获取控件绑定状态
        /// </summary>
        public override JSONObject GetBindStateCore(IDynamicFormView view)
        {
            JSONObject jsonObject = base.GetBindStateCore(view);
            //判断当前访问来源是否存在
            if (HttpContext.Current == null || HttpContext.Current.Request == null
                || HttpContext.Current.Request.Url == null || HttpContext.Current.Request.Url.Host == null)
            {
                // If the current request or its URL host is missing, the control is disabled and
                // the method returns before any service paths are added.
                jsonObject.Put(FS_DISABLED, true);
                return jsonObject;
            }
            //FTP远程文件附件的ExtandUrl为空，不走这个逻辑
            if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(this.Field.ExtandUrl))
            {
                // The paths come from the field's properties, so a subclass overriding ExtandUrl
                // or UpUrl changes what the client receives.
                jsonObject.Put("extandurl", this.Field.ExtandUrl);
                jsonObject.Put("upurl", this.Field.UpUrl);
                jsonObject.Put("exdownloadurl", this.Field.ExDownLoadUrl);
            }
            else
            {
                //找不到服务说明文件服务服务未设置
                jsonObject.Put(FS_DISABLED, true);//添加disable属性
            }
            return jsonObject;
        }
    }
}
