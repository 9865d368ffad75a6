using System;

namespace IxbeNo.Core.SCM.STK
{
    /// <summary>
    /// 错误信息记录
    /// </summary>
    [Serializable]
    public class OperateErrorInfo
    {
        /// <summary>
        /// 错误类型
        /// </summary>
        public Int32 ErrType { get; set; }
        /// <summary>
        /// 错误对象类型
        /// </summary>
        public string ErrObjType { get; set; }
        /// <summary>
        /// 错误对象关键字字段
        /// </summary>
        public string ErrObjKeyField { get; set; }
        /// <summary>
        /// 错误对象关键字值
        /// </summary>
        public string ErrObjKeyID { get; set; }
        /// <summary>
        /// 错误提示
        /// </summary>
        public string ErrMsg { get; set; }
    }
}
