using IxbeNo.Core.MFG.ENG.ParamOption;
using IxbeNo.Core.MFG.EntityHelper.SqlMeta;

namespace IxbeNo.Core.MFG.ENG.BomExpand
{
    /// <summary>
    /// 展BOM接口
    /// </summary>
    public interface IBomExpandAction
    {
        /// <summary>
        /// 展BOM参数
        /// </summary>
        SqlBomExpandOption BomExpandOption { get; set;}

        /// <summary>
        /// 参数集
        /// </summary>
        SqlVarItemCollection SqlVarItemCollection { get; set; }
    }
}
