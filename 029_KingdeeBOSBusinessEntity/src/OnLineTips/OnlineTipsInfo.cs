using System;
using System.Collections.Generic;

namespace Kingdee.BOS.BusinessEntity.OnLineTips
{
    /// <summary>
    /// TIP基本信息
    /// </summary>
    [Serializable]
    public class OnLineTipsInfo
    {

        /// <summary>
        /// 内码
        /// </summary>
        public Int64 FPOSID { get; set; }

        /// <summary>
        /// 编码
        /// </summary>
        public String FNUMBER { get; set; }

        /// <summary>
        /// 禁用
        /// </summary>
        public String FFORBIDSTATUS { get; set; }

        /// <summary>
        /// 对象类别
        /// </summary>
        public String FOBJECT { get; set; }

        /// <summary>
        /// 工作场景
        /// </summary>
        public String FSYS { get; set; }

        /// <summary>
        /// 行为类型
        /// </summary>
        public String FACTIONTYPE { get; set; }

        /// <summary>
        /// 备注
        /// </summary>
        public String FDESCRIPTION { get; set; }

        /// <summary>
        /// TIP 明细
        /// </summary>
        public List<OnlineTipsContentInfo> CONTENTS { get; set; }

    }
}
