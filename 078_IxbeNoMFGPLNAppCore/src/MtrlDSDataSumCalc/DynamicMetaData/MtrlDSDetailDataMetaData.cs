/*
 * Describes the detail-data form for a numbered table slot: its form ID, the single table copied
 * per slot, and the index statements for that copy. Once the base constructor has claimed a slot,
 * Initialize records the head entity's table name, which already ends in the slot number.
 */
using Kingdee.BOS;
using IxbeNo.Core.MFG;
using System.Collections.Generic;

namespace IxbeNo.MFG.PLN.App.Core.MtrlDSDataSumCalc.DynamicMetaData
{
    /// <summary>
    /// 物料需求明细表
    /// </summary>
    public class MtrlDSDetailDataMetaData : AbstractDynamicMetaData
    {
        /// <summary>
        /// 元数据ID
        /// </summary>
        public override string FormId
        {
            get
            {
                return "PLN_MtrlDSDetailData";
            }
        }

        /// <summary>
        /// 需维护的表
        /// </summary>
        public override List<string> ManageTables
        {
            get
            {
                // A fresh list on each read; the manager matches these bare names against entry
                // table names and SQL text.
                return new List<string>()
                {
                 "T_PLN_MTRLDSDETAILDATA"
                };
            }
        }

        /// <summary>
        /// 主表
        /// </summary>
        public string T_PLN_MTRLDSDETAILDATA { get; private set; }

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="extendServiceProvider">服务上下文</param>
        public MtrlDSDetailDataMetaData(IExtendServiceProvider extendServiceProvider) : base(extendServiceProvider)
        {

        }

        /// <summary>
        ///  初始化方法
        /// </summary>
        protected override void Initialize()
        {
            base.Initialize();

            // With slot 3 this yields T_PLN_MTRLDSDETAILDATA3, as the manager renamed the entity
            // before Initialize runs.
            T_PLN_MTRLDSDETAILDATA = DynamicMetaData.BusinessInfo.GetEntity("FBillHead").TableName;
        }


        /// <summary>
        /// 获取创建索引和约束的sql脚本
        /// </summary>
        public override List<string> AlterIndexAndConstaintSQLs(long index)
        {

            // Four indexes, covering demand entry, supply entry, group and a composite grouping
            // key. Index names carry the slot from this format call, and table names get it later
            // from the manager.
            return new List<string>(){
                 //主表
                 string.Format("CREATE INDEX IDX_PLN_MDSDD_DEID{0} ON T_PLN_MTRLDSDETAILDATA(FMRPDEMANDENTRYID);", index),
                 string.Format("CREATE INDEX IDX_PLN_MDSDD_SEID{0} ON T_PLN_MTRLDSDETAILDATA(FMRPSUPPLYENTRYID);", index),
                 string.Format("CREATE INDEX IDX_PLN_MDSDD_GID{0} ON T_PLN_MTRLDSDETAILDATA(FGROUPID);", index),
                 string.Format("CREATE INDEX IDX_PLN_MDSDD_MMBA{0} ON T_PLN_MTRLDSDETAILDATA(FMATERIALMASTERID,FMTONO,FBOMMASTERID,FAUXPROPGROUPID);", index)};
        }
    }
}
