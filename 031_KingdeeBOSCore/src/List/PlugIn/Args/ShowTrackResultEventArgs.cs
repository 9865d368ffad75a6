using System;
using System.Collections.Generic;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;

namespace Kingdee.BOS.Core.List.PlugIn.Args
{
    /// <summary>
    /// 显示穿透结果事件的参数
    /// </summary>
    public class ShowTrackResultEventArgs : EventArgs
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="trackOperation">穿透操作类型</param>
        /// <param name="trackResult">穿透对象</param>
        public ShowTrackResultEventArgs(FormOperationEnum trackOperation, object trackResult)
        {
            // Raised before the track result is shown; setting Cancel stops it.
            this.TrackOperation = trackOperation;
            // Untyped result; what it holds depends on TrackOperation.
            this.TrackResult = trackResult;
        }

        /// <summary>
        /// 目录单据编号
        /// </summary>
        public string TargetFormKey { get; set; }

        /// <summary>
        /// 替换引用数据
        /// </summary>
        public List<ReplaceRelation> ReplaceRelations { get; set; }

        /// <summary>
        /// 穿透对象
        /// </summary>
        public object TrackResult { get; set; }

        /// <summary>
        /// 穿透操作类型
        /// </summary>
        public FormOperationEnum TrackOperation { get; set; }

        /// <summary>
        /// 是否取消穿透操作
        /// </summary>
        public bool Cancel { get; set; }
    }
}
