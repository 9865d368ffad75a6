/*
 * Result of a closing check: a pass flag that starts as true, a list of error records and a list
 * of created bill links. Both lists are created on first read and have no setter.
 */
using System.Collections.Generic;

namespace IxbeNo.Core.SCM.IOS
{
    /// <summary>
    /// 关账单检查结果信息类
    /// </summary>
    public class IOSCheckInnerResult
    {
        /// <summary>
        /// 检查是否通过
        /// </summary>
        public bool IsPass { get { return this._isPass; } set { this._isPass = value; } }

        /// <summary>
        /// 检查错误记录
        /// </summary>
        private List<IOSCheckInnerErrRecord> _errRecords;
        /// <summary>
        /// This is never null; callers fill this instance in place because it cannot be replaced.
        /// </summary>
        public List<IOSCheckInnerErrRecord> ErrRecords
        {
            get
            {
                if (this._errRecords == null)
                {
                    this._errRecords = new List<IOSCheckInnerErrRecord>();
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
        /// Because this starts as true, a fresh result reports a pass until some code sets IsPass
        /// to false.
        /// </summary>
        private bool _isPass = true;
    }
}
