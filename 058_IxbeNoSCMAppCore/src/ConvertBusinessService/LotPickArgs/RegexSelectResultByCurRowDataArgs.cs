using Kingdee.BOS.Core;
using System;
using System.Data;

namespace IxbeNo.SCM.App.Core.ConvertBusinessService.LotPickArgs
{
    /// <summary>
    /// inventory arguments
    /// </summary>
    public class RegexSelectResultByCurRowDataArgs: EventArgs
    {
        /// <summary>
        /// 库存数据集
        /// </summary>
        public DataTable InvDatas { get; set; }
        /// <summary>
        /// 当前行捡货对应的达式实体行
        /// </summary>
        public ExtendedDataEntity Entity { get; set; }
        /// <summary>
        /// 请求捡货的当前日期
        /// </summary>
        public DateTime CurDate { get; set; }
        /// <summary>
        /// 当前行对应的可用库存行
        /// </summary>
        public DataRow[] SelResults { get; set; }
    }
}
