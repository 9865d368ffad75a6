/*
 * Describes the summary-data form for a numbered table slot: its form ID, the single table copied
 * per slot, and the index statements for that copy. Initialize runs after the slot is claimed and
 * records the head entity's table name with its slot suffix.
 */
using Kingdee.BOS;
using IxbeNo.Core.MFG;
using System.Collections.Generic;

namespace IxbeNo.MFG.PLN.App.Core.MtrlDSDataSumCalc.DynamicMetaData
{
    /// <summary>
    /// 物料需求汇总表
    /// </summary>
    public class MtrlDSSummaryDataMetaData : AbstractDynamicMetaData
    {
        /// <summary>
        /// 元数据ID
        /// </summary>
        public override string FormId
        {
            get
            {
                return "PLN_MtrlDSSummaryData";
            }
        }

        /// <summary>
        /// 需维护的表
        /// </summary>
        public override List<string> ManageTables
        {
            get
            {
                // Built anew on each read, naming the bare table the manager suffixes for each
                // slot.
                return new List<string>(){
                    "T_PLN_MTRLDSSUMMARYDATA"
                };
            }
        }

        /// <summary>
        /// 主表
        /// </summary>
        public string T_PLN_MTRLDSSUMMARYDATA { get; private set; }

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="extendServiceProvider">服务上下文</param>
        public MtrlDSSummaryDataMetaData(IExtendServiceProvider extendServiceProvider) : base(extendServiceProvider)
        {

        }

        /// <summary>
        ///  初始化方法
        /// </summary>
        protected override void Initialize()
        {
            base.Initialize();

            // With slot 1 this yields T_PLN_MTRLDSSUMMARYDATA1.
            T_PLN_MTRLDSSUMMARYDATA = DynamicMetaData.BusinessInfo.GetEntity("FBillHead").TableName;
        }

        /// <summary>
        /// 获取创建索引和约束的sql脚本
        /// </summary>
        public override List<string> AlterIndexAndConstaintSQLs(long index)
        {

            // The composite index columns are the same four fields SummaryGroup holds: material
            // master, MtoNo, BOM and aux-property group.
            return new List<string>(){
                 //主表
                 string.Format("CREATE INDEX IDX_PLN_MDSSD_GID{0} ON T_PLN_MTRLDSSUMMARYDATA(FGROUPID);", index),
                 string.Format("CREATE INDEX IDX_PLN_MDSSD_MMBA{0} ON T_PLN_MTRLDSSUMMARYDATA(FMATERIALMASTERID,FMTONO,FBOMID,FAUXPROPGROUPID);", index)};
        }
    }
}
