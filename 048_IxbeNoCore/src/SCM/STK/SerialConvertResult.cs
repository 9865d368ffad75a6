using System;
using System.Collections.Generic;

namespace IxbeNo.Core.SCM.STK
{
    /// <summary>
    /// 序列号转换结果
    /// </summary>
    [Serializable]
    public class SerialConvertResult
    {
        /// <summary>
        /// 是否成功转换
        /// </summary>
        public bool Success
        {
            // Success may be false while SuccessCount is above zero, so read both fields.
            get;set;
        }

        /// <summary>
        /// 错误信息列表
        /// </summary>
        public List<OperateErrorInfo> ErrInfos
        {
            // No list is created here, so ErrInfos may be null; check for null before reading it.
            get;set;
        }

        /// <summary>
        /// 成功转换序列号数量
        /// </summary>
        public int SuccessCount
        {
            // SuccessCount is the number of serials actually converted.
            get;set;
        }
    }
}
