using Kingdee.BOS;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.ControlElement;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Log;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.Core.Bill;
using Kingdee.BOS.Core.DynamicForm.Operation;
using Kingdee.BOS.KDThread;
using Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel;
using Kingdee.BOS.Resource;

namespace Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel
{
    /// <summary>
    /// 提示控制实体
    /// </summary>
    public struct TooltipEntity
    {
        /// <summary>
        /// 启用
        /// </summary>
        public bool E { get; set; }

        /// <summary>
        /// 提示信息
        /// </summary>
        public string T { get; set; }
    }

    /// <summary>
    /// 隐藏控制实体
    /// </summary>
    public struct HiddenEntity
    {
        /// <summary>
        /// 是否隐藏
        /// </summary>
        public bool H { get; set; }

        /// <summary>
        /// 标记是否显示
        /// </summary>
        public string M { get; set; }
    }
}
