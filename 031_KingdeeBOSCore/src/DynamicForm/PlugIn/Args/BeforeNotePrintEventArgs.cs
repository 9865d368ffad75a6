using Kingdee.BOS.Core.NotePrint;
using Kingdee.BOS.JSON;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;

namespace Kingdee.BOS.Core.DynamicForm.PlugIn.Args
{
    /// <summary>
    /// 套打前事件参数
    /// </summary>
    public class BeforeNotePrintEventArgs : EventArgs
    {
        /// <summary>
        /// 当次套打任务集合，同一个套打模板可能有多个打印任务（按设置的范围分批打印）
        /// </summary>
        public List<PrintJob> PrintJobs;

        /// <summary>
        /// 是否取消套打
        /// </summary>
        public bool Cancel;

        /// <summary>
        /// 打印类型，默认浏览器打印，可取值：BrowserPrint、LodopPrint
        /// </summary>
        public String PrintType;

        /// <summary>
        /// 打印菜单名称，不为空时可通过此属性修改打印菜单的文本。
        /// 为了兼容现有客户版本清单，默认不显示打印菜单，需修改PrintBarName才会显示打印菜单
        /// </summary>
        public String PrintBarName;

        /// <summary>
        /// 是否显示打印预览按钮
        /// </summary>
        public Boolean ShowPreviewButton = true;

        /// <summary>
        /// 页码设置，页码从几开始编排
        /// </summary>
        public JSONObject PageNumberSetting;

        /// <summary>
        /// 存储自定义参数等信息的属性
        /// </summary>
        public ConcurrentDictionary<String, Object> Options;

        /// <summary>
        /// Options always starts as an empty thread-safe dictionary; PrintJobs and
        /// PageNumberSetting stay null until set.
        /// </summary>
        public BeforeNotePrintEventArgs()
        {
            Cancel = false;
            Options = new ConcurrentDictionary<string, object>();
        }
    }
}
