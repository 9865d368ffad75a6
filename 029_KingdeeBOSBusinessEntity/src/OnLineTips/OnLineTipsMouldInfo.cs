using System;

namespace Kingdee.BOS.BusinessEntity.OnLineTips
{
    /// <summary>
    /// TIP模板信息
    /// </summary>
    [Serializable]
    public class OnLineTipsMouldInfo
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
        /// 标题
        /// </summary>
        public String FTITLE { get; set; }

        /// <summary>
        /// 统一资源定位
        /// </summary>
        public String FURL { get; set; }

        /// <summary>
        /// 描述
        /// </summary>
        public String FTEXT { get; set; }

        /// <summary>
        /// 名称
        /// </summary>
        public String FNAME { get; set; }

        /// <summary>
        /// 备注
        /// </summary>
        public String FREMARK { get; set; }

    }
}
