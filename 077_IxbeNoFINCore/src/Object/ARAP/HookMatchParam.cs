/*
 * Plain parameter holder: formid starts empty, sDirection starts as "1", and the fids and
 * fentryids lists stay null until a caller assigns them.
 */
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Metadata.FieldElement;
using System;
using System.Collections.Generic;

namespace IxbeNo.FIN.Core.Object.ARAP
{
    /// <summary>
    /// 挂账认领-Hook入口参数
    /// </summary>
    public class HookMatchParam
    {
        /// <summary>
        /// 单据FormId
        /// </summary>
        public string formid = string.Empty;

        public List<long> fids;

        public List<long> fentryids;

        /// <summary>
        /// 方向 默认收，1：收，-1：付
        /// </summary>
        public string sDirection = "1";
    }
}
