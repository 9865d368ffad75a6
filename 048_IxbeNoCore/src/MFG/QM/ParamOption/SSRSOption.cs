using IxbeNo.Core.MFG.EnumConst;
using static IxbeNo.Core.MFG.EnumConst.Enums;
using System;

namespace IxbeNo.Core.MFG.QM.ParamOption
{
    /// <summary>
    /// 百分比抽样方案的选项
    /// </summary>
    [Serializable]
    public class SSRSOption
    {
        /// <summary>
        /// 检验水平
        /// </summary>
        public Enu_QM_InspectLevel InspectLevel { get; set; }

        /// <summary>
        /// 严格度
        /// </summary>
        public Enu_QM_StrictLevel StrictLevel { get; set; }
        /// <summary>
        /// AQL
        /// </summary>
        public Enu_QM_AQL AQL { get; set; }
    }

    /// <summary>
    /// N[C:Ac:Re]抽样方案结果
    /// </summary>
    [Serializable]
    public class SSRROption
    {
        /// <summary>
        /// RetrievalMsg starts empty rather than null so it can be appended to or shown without a
        /// null check. Batch and the three counts start at zero, and SampleCode starts null.
        /// </summary>
        public SSRROption()
        {
            this.RetrievalMsg = string.Empty;
        }
        /// <summary>
        /// 检索信息
        /// </summary>
        public string RetrievalMsg { get; set; }

        /// <summary>
        /// 批量
        /// </summary>
        public int Batch { get; set; }

        /// <summary>
        /// 样本码
        /// </summary>
        public string SampleCode { get; set; }

        /// <summary>
        /// 样本数量
        /// </summary>
        public int SampleQty { get; set; }

        /// <summary>
        /// 合格判定数
        /// </summary>
        public int AcceptQty { get; set; }

        /// <summary>
        /// 不合格判定数
        /// </summary>
        public int RejectQty { get; set; }
    }

    /// <summary>
    /// 执行抽样方案计算抽样数量的参数option
    /// </summary>
    [Serializable]
    public class SSQtyOption
    {
        /// <summary>
        /// 抽样方案ID
        /// </summary>
        public long SSId { get; set; }

        /// <summary>
        /// 检验数量
        /// </summary>
        public decimal InspectQty { get; set; }
    }

    /// <summary>
    /// 按自定义公式抽样option
    /// </summary>
    [Serializable]
    public class SSExpOption
    {
        /// <summary>
        /// 抽样方案ID
        /// </summary>
        public long SSId { get; set; }

        /// <summary>
        /// 检验数量
        /// </summary>
        public decimal InspectQty { get; set; }

        /// <summary>
        /// 抽样公式
        /// </summary>
        public string Expression { get; set; }

        /// <summary>
        /// 样本数
        /// </summary>
        public long SampleQty { get; set; }
    }
}
