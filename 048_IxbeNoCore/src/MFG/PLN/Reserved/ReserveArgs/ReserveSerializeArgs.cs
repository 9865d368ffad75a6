namespace IxbeNo.Core.MFG.PLN.Reserved.ReserveArgs
{
    using System;
    using Kingdee.BOS.Orm;

    /// <summary>
    /// 序列化参数
    /// </summary>
    [Serializable]
    public class ReserveSerializeArgs
    {
        #region 构造函数
        /// <summary>
        /// 构造函数，不使用option
        /// </summary>
        /// <param name="reserveServiceArgs">预留服务具体参数</param>
        /// <param name="reserveServiceMethodName">预留服务方法名称</param>
        public ReserveSerializeArgs(object reserveServiceArgs, string reserveServiceMethodName)
            : this(reserveServiceArgs, reserveServiceMethodName, null)
        {
        }

        /// <summary>
        /// 构造函数，使用option
        /// </summary>
        /// <param name="reserveArgs">预留服务具体参数</param>
        /// <param name="reserveServiceMethodName">预留服务方法名称</param>
        /// <param name="option">预留服务参数</param>
        public ReserveSerializeArgs(object reserveArgs, string reserveServiceMethodName, OperateOption option)
        {
            // The args are kept as a plain object; the receiver must cast them to the type the
            // named method expects.
            this.ReserveSeriviceArgs = reserveArgs;
            // Paired with the args above; the two must match, since nothing here checks it.
            this.ReserveServiceMethodName = reserveServiceMethodName;
            // May be null when the two-argument constructor is used.
            this.Option = option;
        }
        #endregion 构造函数

        /// <summary>
        /// 唯一值，用于避免相同参数加入队列
        /// </summary>
        public string FId { get; set; }

        /// <summary>
        /// 预留服务具体方法参数
        /// </summary>
        public object ReserveSeriviceArgs { get; set; }

        /// <summary>
        /// 预留服务参数
        /// </summary>
        public OperateOption Option { get; set; }

        /// <summary>
        /// 预留服务方法名称
        /// </summary>
        public string ReserveServiceMethodName { get; set; }

        /// <summary>
        /// 修改时间
        /// </summary>
        public DateTime ModifyTime { get; set; }
    }
}
