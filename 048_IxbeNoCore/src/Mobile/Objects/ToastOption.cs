using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using IxbeNo.Core.MFG.ENG;
using System;

namespace IxbeNo.Core.Mobile.Objects
{
    /// <summary>
    /// 跳转选项
    /// </summary>
    [Serializable]
    public class ToastOption
    {
        /// <summary>
        /// 进入MobileMessageBox动态表单的Key
        /// </summary>
        [Newtonsoft.Json.JsonProperty("key")]
        public string Key { get; set; }

        /// <summary>
        /// Key对应的值：用于进入MobileMessageBox动态表单时传入参数
        /// </summary>
        [Newtonsoft.Json.JsonProperty("value")]
        public object Value { get; set; }

        /// <summary>
        /// 插入的这条信息后端是否需要进行节点、消息等规则设置
        /// </summary>
        [Newtonsoft.Json.JsonProperty("eventKey")]
        public string EventKey { get; set; }
    }
}
