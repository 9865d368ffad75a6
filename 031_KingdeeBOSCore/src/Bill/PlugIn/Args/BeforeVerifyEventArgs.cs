using Kingdee.BOS.Core.Validation;
using Kingdee.BOS.Orm.DataEntity;
using System;

namespace Kingdee.BOS.Core.Bill.PlugIn.Args
{
    /// <summary>
    /// 单据服务事件参数_单据体保存之前服务事件参数
    /// </summary>
    public class BeforeVerifyEventArgs : EventArgs
    {
        /// <summary>
        /// 即将校验的数据实体包
        /// </summary>
        public DynamicObject[] DynamicObjects { get; private set; }

        /// <summary>
        /// 取消
        /// </summary>
        public bool Cancel { get; set; }

        /// <summary>
        /// 校验上下文
        /// </summary>
        public ValidateContext ValidateContext { get; private set; }

        /// <summary>
        /// 初始化
        /// </summary>
        /// <param name="objs"></param>
        [Obsolete("请使用两个参数的构造")]
        public BeforeVerifyEventArgs(DynamicObject[] objs)
        {
            // This obsolete path leaves ValidateContext null; handlers reading it must check for
            // null.
            this.DynamicObjects = objs;
        }

        /// <summary>
        /// 初始化
        /// </summary>
        /// <param name="objs"></param>
        public BeforeVerifyEventArgs(DynamicObject[] objs, ValidateContext validateContext)
        {
            // Both the entities and the context are stored as given, with no null check.
            this.DynamicObjects = objs;
            this.ValidateContext = validateContext;
        }
    }
}
