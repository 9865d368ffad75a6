/*
 * Carries the parameters a mobile form is opened with and turns them into the JSON sent to the
 * client. The constructor turns off SyncCallBackAction. AddMobileOptionParameter stores custom
 * options, with the last value for a key winning. CreateWebParams starts from the base JSON and
 * adds the key, status, layout id and the optional offset and layer settings.
 */
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.JSON;
using System;
using System.Collections.Generic;

namespace Kingdee.BOS.Mobile
{
    /// <summary>
    /// 移动应用和业务之间的有参窗口间传递的参数
    /// </summary>
    [Serializable]
    public class MobileShowParameter : DynamicFormShowParameter
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        public MobileShowParameter() : base()
        {
            //移动端不支持窗体间数据回传
            this.SyncCallBackAction = false;
        }

        /// <summary>
        /// 移动列表选中行的Pk值（格式为{ "pkname": pkvalue})
        /// </summary>
        public string PKey
        {
            get;
            set;
        }

        /// <summary>
        /// 操作状态
        /// </summary>
        public OperationStatus Status
        {
            get;
            set;
        }

        /// <summary>
        /// 移动应用自定义视图的加载偏移方式
        /// </summary>
        public string OffsetStyle
        {
            get;
            set;
        }

        /// <summary>
        /// 移动应用自定义视图的layer参数，优先级高于OffsetStyle
        /// </summary>
        public JSONObject LayerOptions
        {
            get;
            set;
        }


        /// <summary>
        /// 参数选项封装
        /// </summary>
        /// <param name="billOptionKeyConst"></param>
        /// <param name="value"></param>
        public void AddMobileOptionParameter(string billOptionKeyConst, object value)
        {
            // Removing the key first turns a repeat into an overwrite instead of a duplicate-key
            // exception from Add: adding "x"=1 then "x"=2 leaves 2.
            if (this.CustomComplexParams.ContainsKey(billOptionKeyConst))
            {
                this.CustomComplexParams.Remove(billOptionKeyConst);
            }
            this.CustomComplexParams.Add(billOptionKeyConst, value);
        }


        /// <summary>
        /// 转换为JSON对象
        /// </summary>
        /// <returns></returns>
        public override JSONObject CreateWebParams()
        {
            // The base parameters are built first, and the mobile-specific keys are added on top
            // of them.
            var webParams = base.CreateWebParams();

            //主键
            if (!string.IsNullOrEmpty(this.PKey))
            {
                // The "pk" key is omitted when PKey is null or empty, while "status" and
                // "layoutid" are always written.
                webParams.Put("pk", this.PKey);
            }

            //操作状态
            webParams.Put("status", this.Status);
            //布局id
            webParams.Put("layoutid", this.LayoutId);

            // OffsetStyle is sent only when non-empty; when LayerOptions is also set, both keys
            // are sent and the client chooses between them.
            if (!string.IsNullOrEmpty(this.OffsetStyle))
            {
                webParams.Put("OffsetStyle", this.OffsetStyle);
            }
            // LayerOptions is put in as the JSON object itself.
            if (this.LayerOptions != null)
            {
                webParams.Put("LayerOptions", this.LayerOptions);
            }

            return webParams;
        }



    }
}
