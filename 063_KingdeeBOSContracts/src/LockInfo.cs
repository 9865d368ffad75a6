using System.ServiceModel;

namespace Kingdee.BOS.Contracts
{
    ///<remarks>
    /// 锁Key
    ///</remarks>
    public class LockInfo
    {
        /// <summary>
        /// Private constructor: no instance can be built outside this class, so creation must go
        /// through a member of LockInfo itself.
        /// </summary>
        private LockInfo() {
            // Year and Period start at zero, which the property docs define as "ignore"; BizType
            // defaults to "0" and RowID to empty rather than null.
            Year = 0;
            Period = 0;
            BizType = "0";
            RowID = "";
        }

        /// <summary>
        /// 子系统Id
        /// </summary>
        public long SubsysId { get; set; }

        /// <summary>
        /// 功能编码
        /// </summary>
        public string FuncId { get; set; }

        /// <summary>
        /// 锁标识
        /// </summary>
        public string Station { get; set; }

        /// <summary>
        /// 年[0=忽略年]
        /// </summary>
        public long Year { get; set; }

        /// <summary>
        /// 会期[0=忽略会期]
        /// </summary>
        public long Period { get; set; }

        /// <summary>
        /// 行ID
        /// </summary>
        public string RowID { get; set; }

        /// <summary>
        /// 业务类型
        /// </summary>
        public string BizType { get; set; }
    }
}
