/*
 * Describes the aux-property summary form for a numbered table slot: its form ID, the one table
 * copied per slot, and the index statements for that copy. After the base constructor has claimed
 * a slot, Initialize records the head entity's table name, which by then carries the slot number.
 */
using Kingdee.BOS;
using IxbeNo.Core.MFG;
using System.Collections.Generic;

namespace IxbeNo.MFG.PLN.App.Core.MtrlDSDataSumCalc.DynamicMetaData
{
    /// <summary>
    /// 物料需求分配-辅助属性汇总表
    /// </summary>
    public class MtrlDSAuxPropDataMetaData : AbstractDynamicMetaData
    {
        /// <summary>
        /// 元数据ID
        /// </summary>
        public override string FormId
        {
            get
            {
                return "PLN_MtrlDSAuxPropData";
            }
        }

        /// <summary>
        /// 需维护的表
        /// </summary>
        public override List<string> ManageTables
        {
            get
            {
                // A new list on every read; the manager uses these base names to find and suffix
                // the slot's tables.
                return new List<string>()
                {
                    "T_PLN_MTRLDSAUXPROPDATA"
                };
            }
        }

        /// <summary>
        /// 主表
        /// </summary>
        public string T_PLN_MTRLDSAUXPROPDATA { get; private set; }

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="extendServiceProvider">服务上下文</param>
        public MtrlDSAuxPropDataMetaData(IExtendServiceProvider extendServiceProvider) : base(extendServiceProvider)
        {

        }

        /// <summary>
        ///  初始化方法
        /// </summary>
        protected override void Initialize()
        {
            base.Initialize();

            // With slot 2 this yields T_PLN_MTRLDSAUXPROPDATA2, since the manager has already
            // renamed the entity.
            T_PLN_MTRLDSAUXPROPDATA = DynamicMetaData.BusinessInfo.GetEntity("FBillHead").TableName;
        }

        /// <summary>
        /// 获取创建索引和约束的sql脚本
        /// </summary>
        public override List<string> AlterIndexAndConstaintSQLs(long index)
        {

            // The index name gets the slot here, while the table name is left bare for the
            // manager's suffix step. These index names match the drops made when a slot is reused.
            return new List<string>(){
                 //主表
                 string.Format("CREATE INDEX IDX_PLN_MDSAPD_MA{0} ON T_PLN_MTRLDSAUXPROPDATA(FMATERIALID, FAUXPROPID);", index),
                 string.Format("CREATE INDEX IDX_PLN_MDSAPD_GID{0} ON T_PLN_MTRLDSAUXPROPDATA(FAUXPROPGROUPID);", index)};
        }
    }
}
