using System;

namespace Kingdee.BOS.Core.RalraTor
{
    /// <summary>
    /// 进度数据
    /// </summary>
    [Serializable]
    public class RalraTorProgress
    {
        /// <summary>
        /// 进度值，0~100
        /// </summary>
        public int Value { get; set; }

        /// <summary>
        /// 进度描述
        /// </summary>
        public string Desc { get; set; }
    }
}
