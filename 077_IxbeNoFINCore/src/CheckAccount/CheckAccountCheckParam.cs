using Kingdee.BOS;
using Kingdee.BOS.Orm.DataEntity;
using System.Collections.Generic;

namespace IxbeNo.FIN.Core.CheckAccount
{
    /// <summary>
    /// 检查参数
    /// </summary>
    public class CheckAccountCheckParam
    {
        /// <summary>
        /// CustomParam starts empty rather than null, so callers can add entries without a null
        /// check.
        /// </summary>
        public CheckAccountCheckParam()
        {
            CustomParam = new Dictionary<string, object>();
        }

        /// <summary>
        /// 账簿信息
        /// </summary>
        public DynamicObject AcctBookInfo { get; set; }
        /// <summary>
        /// 年
        /// </summary>
        public int Year { get; set; }
        /// <summary>
        /// 期间
        /// </summary>
        public int Period { get; set; }
        
        /// <summary>
        /// 入口参数集合
        /// </summary>
        public Dictionary<string, object> CustomParam { get; set; }
    }
}
