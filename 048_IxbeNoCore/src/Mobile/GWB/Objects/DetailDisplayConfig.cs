using System.Collections.Generic;

namespace IxbeNo.Core.Mobile.GWB.Objects
{
    /// <summary>
    /// 单据详情展示配置
    /// </summary>
    public class DetailDisplayConfig
    {
        /// <summary>
        /// 单据FormId
        /// </summary>
        public string BillFormId { get; set; }

        /// <summary>
        /// 值，多主键使用跟树形一样的TEXTID+PKVALUE（;），如果是主子两个模型，则用,分割，如234,EntryKey|38，第二个参数为分录的内码
        /// </summary>
        public string PkValue { get; set; }

        /// <summary>
        /// 操作列表
        /// </summary>
        public List<GWBOperation> Operations { get; set; }
    }
}
