namespace IxbeNo.Core.MFG.SFC.ParamOption
{
    /// <summary>
    /// Uses public fields; every quantity is in the base unit and defaults to 0.
    /// </summary>
    public class TransWriteBackParam
    {
        /// <summary>
        /// 单据内码
        /// </summary>
        public long Fid;

        /// <summary>
        /// 合格基本数量
        /// </summary>
        public decimal QualifiedBaseQty;

        /// <summary>
        /// 不合格基本数量
        /// </summary>
        public decimal UnqualifiedBaseQty;

        /// <summary>
        /// 过程不良基本数量
        /// </summary>
        public decimal ProFailBaseQty;

        /// <summary>
        /// 物料不良基本数量
        /// </summary>
        public decimal MatFailBaseQty;

        /// <summary>
        /// 预返工基本数量
        /// </summary>
        public decimal PreReworkBaseQty;
    }
}
