/*
 * Input for a schema or process check. CheckType selects the check, and the other properties carry
 * the values it uses. The class assigns no values itself, so an unset CheckType is null.
 */
using Kingdee.BOS;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;

namespace IxbeNo.Core.MFG.SFC.ParamOption
{
    public class CheckSchemaParam
    {
        /// <summary>
        /// 校验类型，
        /// FlexPrd4ProcessRev:柔性生产中工序的修订和使用，报工业务中校验检测判断
        /// FlexPrd4ProdSchema:柔性生产中产线方案的使用，报工业务中校验方案有效性
        /// 默认值:FlexPrd4ProcessRev
        /// </summary>
        public string CheckType { get; set; }
        public bool IsFlexPrd { get; set; }
        public long SchemaId { get; set; }
        public long ProcessId { get; set; }
        public long MaterialId { get; set; }
        public string ProcessType { get; set; }
    }
}
