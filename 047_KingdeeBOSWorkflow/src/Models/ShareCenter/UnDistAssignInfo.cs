/*
 * Holds the state of one assignment that has not yet been distributed: target object, key, centre
 * type, receivers and retry count. The constructor fills the identifying fields and starts an
 * empty receiver list. Callers update DistTimes and IsDistSuccess; NeedNextTime reports whether
 * another attempt is allowed.
 */
using System;
using System.Collections.Generic;

namespace Kingdee.BOS.Workflow.Models.ShareCenter
{
    /// <summary>
    /// For [Serializable] binary serialization to succeed, the ASCAssign held in Assign must itself
    /// be serializable.
    /// </summary>
    [Serializable]
    public class UnDistAssignInfo
    {
        public UnDistAssignInfo(string objectTypeId, string pkValue, string shareCenterType, ASCAssign assign)
        {
            this.ObjectTypeId = objectTypeId;
            this.PKValue = pkValue;
            this.ShareCenterType = shareCenterType;
            this.Assign = assign;
            // The list starts empty, not null, so callers can add receiver ids straight after
            // construction.
            this.ReceiverIds = new List<long>();
        }
        public string ObjectTypeId { get; set; }
        public string PKValue { get; set; }
        /// <summary>
        /// 共享中心类型（到阅、待办、代办）
        /// </summary>
        public string ShareCenterType { get; set; }
        public ASCAssign Assign { get; set; }
        public long DistRuleId { get; set; }
        /// <summary>
        /// 分配规则
        /// </summary>
        public string ConditionDesc { get; set; }
        /// <summary>
        /// 接受人id
        /// </summary>
        public List<long> ReceiverIds { get; set; }
        /// <summary>
        /// 尝试分配的次数 >=20 停止尝试分配
        /// </summary>
        public int DistTimes { get; set; } = 0;

        /// <summary>
        /// IsDistSuccess starts false; nothing in this class sets it.
        /// </summary>
        public bool IsDistSuccess { get; set; }

        /// <summary>
        /// NeedNextTime only reads DistTimes; the caller must increment DistTimes after each
        /// attempt.
        /// </summary>
        public bool NeedNextTime
        {
            get
            {
                // The cutoff is inclusive: at 19 attempts this returns true, and at 20 or more it
                // returns false.
                if (this.DistTimes >= 20)
                {
                    return false;
                }
                return true;
            }
        }


    }
}
