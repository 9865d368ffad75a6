using System;

namespace IxbeNo.Core.MFG.ENG.ParamOption
{
    /// <summary>
    /// 工作日历初始化参数
    /// </summary>
    [Serializable]
    public class T_WorkCalSetupFormParam
    {
        /// <summary>
        /// 使用组织ID
        /// </summary>
        public long useOrg;
        /// <summary>
        /// 对应日历Id
        /// </summary>
        public string treeNodeId;
    }
}
