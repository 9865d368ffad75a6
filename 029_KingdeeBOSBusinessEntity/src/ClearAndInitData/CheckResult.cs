using System.Collections.Generic;

namespace Kingdee.BOS.BusinessEntity.ClearAndInitData
{
    //校验结果
    public class CheckResult
    {
        /// <summary>
        /// 是否存在错误
        /// </summary>
        public bool HasFatalError { get; set; }

        /// <summary>
        /// 操作截至消息
        /// </summary>
        public string ResultMessage { get; set; }

        /// <summary>
        /// 检查过程中的信息列表
        /// </summary>
        public List<ProcessInfo> ProcessInfo { get; set; }
    }
}
