using Kingdee.BOS.Core;
using System;
using System.Data;

namespace IxbeNo.SCM.App.Core.ConvertBusinessService.LotPickArgs
{
    /// <summary>
    /// inventory arguments
    /// </summary>
    public class RegexInvDataByCurRowDataArgs : EventArgs
    {
        /// <summary>
        /// Available stock rows for the current demand row; the hook may add, remove or change rows
        /// in place because nothing is returned.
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
    }
}
