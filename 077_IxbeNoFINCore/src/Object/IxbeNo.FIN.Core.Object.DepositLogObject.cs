/*
 * Models a log as a header (scheme, operator, time, type, result) and a list of entries, each
 * tying a voucher id to a source voucher id with its own result and message. Both classes are
 * serializable so a log travels as one object.
 */
using System;
using System.Collections.Generic;
using Kingdee.BOS.Util;

namespace IxbeNo.FIN.Core.Object
{
    [Serializable]
    public class DepositLogObject
    {
        public int FId { get; set; }
        public int SchemeId { get; set; }
        public int OperatorId { get; set; }
        public DateTime OperaTime { get; set; }
        public int OperaType { get; set; }
        public string Result { get; set; }
        /// <summary>
        /// A public field that starts as an empty list, so entries can be added at once; being a
        /// field, any caller can replace it or set it to null.
        /// </summary>
        public List<DepositLogEntity> DepositLogEntities = new List<DepositLogEntity>();
    }
    [Serializable]
    public class DepositLogEntity
    {
        public int EntityId { get; set; }
        public int FId { get; set; }
        public int VchId { get; set; }
        public int SourceVchId { get; set; }
        public string Result { get; set; }
        public string Message { get; set; }
    }    
}
