/*
 * Holds the key of one summary group, made of material master, MtoNo, BOM and aux-property group,
 * under a generated group ID.
 */
namespace IxbeNo.MFG.PLN.App.Core.MtrlDSDataSumCalc.EnumConst
{
    public class SummaryGroup
    {
        public SummaryGroup()
        {
            // Each new group gets a fresh sequential GUID in "N" format, 32 hex digits with no
            // hyphens; the public setter lets it be replaced.
            GroupId = Kingdee.BOS.Util.SequentialGuid.NewGuid().ToString("N");
        }

        /// <summary>
        /// 分组ID
        /// </summary>
        public string GroupId
        {
            get;
            set;
        }

        /// <summary>
        /// 物料ID
        /// </summary>
        public long MaterialMasterId
        {
            get;
            set;
        }

        /// <summary>
        /// 计划跟踪号
        /// </summary>
        public string MtoNo
        {
            get;
            set;
        }

        /// <summary>
        /// BOMID
        /// </summary>
        public long BomId
        {
            get;
            set;
        }

        /// <summary>
        /// 辅助属性组
        /// </summary>
        public long AuxPropGroupId
        {
            get;
            set;
        }
    }
}
