/*
 * Result of creating inner bills: a success flag that starts as true, a list of error records and
 * a list of created bill links. Both lists are built on first read and have no setter.
 */
using System.Collections.Generic;

namespace IxbeNo.Core.SCM.IOS
{
    /// <summary>
    /// 关账单创建结果对象
    /// </summary>
    public class IOSCreateInnerResult
    {
        /// <summary>
        /// 检查是否通过
        /// </summary>
        public bool IsSuccess { get { return this._isSuccess; } set { this._isSuccess = value; } }

        /// <summary>
        /// 创建错误记录
        /// </summary>
        private List<IOSCreateInnerErrRecord> _errRecords;
        /// <summary>
        /// This is never null; entries are added to this list rather than a new list being
        /// assigned.
        /// </summary>
        public List<IOSCreateInnerErrRecord> ErrRecords
        {
            get
            {
                if (this._errRecords == null)
                {
                    this._errRecords = new List<IOSCreateInnerErrRecord>();
                }
                return this._errRecords;
            }
        }

        /// <summary>
        /// 本次检查，生成的下游单据和上游单据关联信息
        /// </summary>
        private List<IOSBizInnerBillInfo> _createbillInfos;
        public List<IOSBizInnerBillInfo> CreateBillInfos
        {
            get
            {
                if (this._createbillInfos == null)
                {
                    this._createbillInfos = new List<IOSBizInnerBillInfo>();
                }
                return this._createbillInfos;
            }
        }

        /// <summary>
        /// Because this starts as true, a fresh result reports success until IsSuccess is set to
        /// false.
        /// </summary>
        private bool _isSuccess = true;
    }
}
