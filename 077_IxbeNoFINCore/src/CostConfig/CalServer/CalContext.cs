using Kingdee.BOS;
using Kingdee.BOS.Orm.DataEntity;
using IxbeNo.FIN.Core.CostRollup;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace IxbeNo.FIN.Core.CostConfig.CalServer
{
    /// <summary>
    /// 计算上下文
    /// </summary>
    public class CalContext
    {
        /// <summary>
        /// 初始化
        /// </summary>
        public CalContext()
        {
            // Only ReturnInfo is created here, so messages can be added at once. ReturnLogInfo
            // stays null until it is assigned.
            ReturnInfo = new List<string>();
        }
        /// <summary>
        /// 标识
        /// </summary>
        public string Key { get; set; }

        /// <summary>
        /// 登陆信息
        /// </summary>
        public Context Ctx { get; set; }
        /// <summary>
        /// 参数
        /// </summary>
        public DynamicObject UIParameter { get; set; }
        /// <summary>
        /// 计算任务
        /// </summary>
        public Task CalTask { get; set; }
        /// <summary>
        /// 计算取消标识
        /// </summary>
        public CancellationTokenSource TokenSource { get; set; }
        /// <summary>
        /// 反结转
        /// </summary>
        public IExecuteCal backoutServer { get; set; }
        /// <summary>
        /// 成本卷计算
        /// </summary>
        public IExecuteCal calserver { get; set; }

        /// <summary>
        /// 状态
        /// </summary>
        public CalServerStates CalStates { get; set; }
        /// <summary>
        /// 开始时间
        /// </summary>
        public DateTime StartDate { get; set; }
        /// <summary>
        /// 结束时间
        /// </summary>
        public DateTime? EndDate { get; set; }
        /// <summary>
        /// 进度
        /// </summary>
        public int Progress { get; set; }
        /// <summary>
        /// 返回信息
        /// </summary>
        public List<string> ReturnInfo { get; set; }
        /// <summary>
        /// 返回日志 
        /// </summary>
        public List<CostRollupLogInfo> ReturnLogInfo { get; set; }
    }
}
