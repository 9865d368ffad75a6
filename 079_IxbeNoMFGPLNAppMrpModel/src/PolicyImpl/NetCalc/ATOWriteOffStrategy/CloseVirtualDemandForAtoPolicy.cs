/*
 * Closes virtual demand produced from ATO parts by feeding each qualifying sales-order or
 * requirement-order demand into a forward BOM expansion. ExpandCloseDemand checks three global
 * flags and queries the MRP demand tables named by MrpGlobalDataContext. It hands the rows to
 * BuildBomExpandSource to build expansion source rows, then runs
 * IBomExpandMegaldeRo.ExpandBomForward with an option set whose plugin comes from the service
 * provider. The context, service provider and global data context are resolved once in the
 * constructor and shared by both methods.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Kingdee.BOS;
using Kingdee.BOS.Core.DynamicForm.Operation;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG;
using IxbeNo.Core.MFG.EnumConst;
using IxbeNo.Core.MFG.ENG.BomExpand;
using IxbeNo.Core.MFG.ENG.BomExpand.PlugIn;
using IxbeNo.Core.MFG.ENG.ParamOption;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.Core.MFG.Utils;
using IxbeNo.MFG.Contracts.ENG;
using IxbeNo.MFG.PLN.App.MrpModel.MrpPlugIn;
using IxbeNo.MFG.App;

namespace IxbeNo.MFG.PLN.App.MrpModel.PolicyImpl.NetCalc.ATOWriteOffStrategy
{
    /// <summary>
    /// 当虚拟需求来源于ATO物料时（供应链集成模式），根据向物料展开的结果，关闭由ATO物料部件产生的需求，包含FOrderQty<=0的虚拟需求，避免后面重复匹配，
    /// 同时物料展开将计算此部件待分配量的增量和回冲量，满足部件不可超订产生重复的需求。
    /// 计算规则，
    /// 1、FOrderQty=1，直接展开出1个*FBomQty，认为完全匹配，则关闭该虚拟需求
    /// 2、FOrderQty=4，直接展开出5个，则生成增量为1的虚拟需求，自己内部抵减，关闭该虚拟需求
    /// 3、FOrderQty=4，直接展开出3个，则生成回冲为1的虚拟需求，自己内部抵减，关闭该虚拟需求
    /// </summary>
    public class CloseVirtualDemandForAtoPolicy
    {
        protected Context Context { get; private set; }
        protected IExtendServiceProvider ExtendServiceProvider { get; private set; }
        protected MrpGlobalDataContext MrpGlobalDataContext { get; private set; }
        
        /// <summary>
        /// Lists the source form ids that qualify. It drives both the SQL in-list and the filter in
        /// BuildBomExpandSource, so an entry added here takes effect in both places.
        /// </summary>
        public List<string> lstDemandType = new List<string> { "SAL_SaleOrder" , "PLN_REQUIREMENTORDER" };
        public CloseVirtualDemandForAtoPolicy(IExtendServiceProvider serviceProvider)
        {
            this.ExtendServiceProvider = serviceProvider;
            this.Context = serviceProvider.GetService<Context>();
            this.MrpGlobalDataContext = serviceProvider.GetService<MrpGlobalDataContext>();
        }

        public void ExpandCloseDemand()
        {
            // Nothing runs unless the run has ATO material, multi-org write-off is enabled and all
            // plan objects are in scope; if any one is false, the method returns at once.
            if (!this.MrpGlobalDataContext.IsHasAtoMaterial || !this.MrpGlobalDataContext.IsEnableMultiOrgWriteOff || !this.MrpGlobalDataContext.IsAllPlanObjects)
            {
                return;
            }
            StringBuilder sqlSb = new StringBuilder();
            sqlSb.AppendLine("select a.frelationformid,a.frelationinterid,a.frelationentryid,a.frelationbillno,a.frelationentryseq,a.fmaterialid,b.fauxpropid,b.fsupplyorgid,");
            sqlSb.AppendLine("a.fbaseorderqty,a.fdemanddate,b.fdemandorgid,b.fworkcalid,a.forderqty,a.funitid,a.fbaseunitid,b.fbomid ");
            // Joins the demand table to its companion F table on fentryid, keeping rows with
            // fdemandtype '9' whose relation form is in lstDemandType. The list is rendered as an
            // in-list such as ('SAL_SaleOrder','PLN_REQUIREMENTORDER').
            sqlSb.AppendFormat("  from {0} a inner join {1} b on a.fentryid=b.fentryid and b.fdemandtype='9' and a.frelationformid in ('{2}') ;",
                this.MrpGlobalDataContext.T_MRP_DEMANDDATA, this.MrpGlobalDataContext.T_MRP_DEMANDDATA_F, string.Join("','", this.lstDemandType));
            DynamicObjectCollection dyColl = AppServiceContext.DbUtils.ExecuteDynamicObject(this.Context, sqlSb.ToString());
            // An empty query result, or an empty source list below, ends the call without
            // expanding.
            if (ListUtils.IsEmpty(dyColl))
            {
                return;
            }
            IEnumerable<DynamicObject> bomExpandSource = BuildBomExpandSource(dyColl);
            if (ListUtils.IsEmpty(bomExpandSource))
            {
                return;
            }

            // Options come from the global context under the AtoCloseDemand expansion id.
            // Substitution and supply-manager expansion are then turned off, numerators are kept
            // unchanged, depth is capped at 30 levels and Mode is reset to the enum's default
            // value.
            MemBomExpandOption opt = this.MrpGlobalDataContext.CreateMrpBomExpandOption(MrpGlobalDataContext.BomExpandId_AtoCloseDemand);
            opt.CsdSubstitution = false;
            opt.IsExpandSupplyManager = false;
            opt.IsKeepNumeratorUnchange = true;
            opt.ExpandLevelTo = 30;
            opt.Mode = default(Enums.BomExpand.Enu_BomExpandMode);
            // The transfer plugin resolved from the service provider is the only plugin set on the
            // options.
            opt.SetBomExpandPlugIn(new AbstractBomExpandMegaldeRoPlugIn[] { this.ExtendServiceProvider.GetService<MrpTransferDSBomExpandServicePlugIn>() });
            IBomExpandMegaldeRo expandMegaldeRo = AppServiceContext.GetService<IBomExpandMegaldeRo>();
            expandMegaldeRo.ExpandBomForward(this.Context, bomExpandSource.ToList(), opt);
        }

        /// <summary>
        /// Builds one BomForwardSourceDynamicRow for each row whose frelationformid is in
        /// lstDemandType and skips the others. Quantities use fbaseorderqty, and missing ids or
        /// dates default to 0 or DateTime.MinValue. The method is virtual, so subclasses may
        /// override how sources are built.
        /// </summary>
        public virtual IEnumerable<DynamicObject> BuildBomExpandSource(DynamicObjectCollection demandData)
        {
            List<DynamicObject> bomExpandSource = new List<DynamicObject>();
            foreach (DynamicObject dataRow in demandData)
            {
                long materialId = dataRow.GetDynamicValue<long>("fmaterialid", 0);
                string frelationformid=dataRow.GetDynamicValue<string>("frelationformid",null);
                if (this.lstDemandType.Contains(frelationformid))
                {
                    BomForwardSourceDynamicRow bomforwardsource = (BomForwardSourceDynamicRow)BomForwardSourceDynamicRow.CreateInstance();
                    bomforwardsource.BomId_Id = dataRow.GetDynamicValue<long>("fbomid", 0);
                    bomforwardsource.AuxPropId = dataRow.GetDynamicValue<long>("fauxpropid", 0);
                    bomforwardsource.MaterialId_Id = materialId;
                    bomforwardsource.NeedDate = dataRow.GetDynamicValue<DateTime>("fdemanddate", new DateTime());
                    bomforwardsource.NeedQty = dataRow.GetDynamicValue<decimal>("fbaseorderqty", 0);
                    bomforwardsource.SrcFormId_Id = frelationformid;
                    bomforwardsource.SrcInterId = dataRow.GetDynamicValue<long>("frelationinterid", 0);
                    bomforwardsource.SupplyOrgId_Id = dataRow.GetDynamicValue<long>("fsupplyorgid", 0);
                    
                    // Requirement orders carry no entry id or sequence, so both are set to 0, and
                    // they fall back to the demand org when the supply org is 0. Other sources
                    // take their entry id and sequence from the row.
                    if (StringUtils.EqualsIgnoreCase(frelationformid, "PLN_REQUIREMENTORDER"))
                    {
                        bomforwardsource.SrcEntryId = 0L;
                        bomforwardsource.SrcSeqNo = 0L;
                        if (bomforwardsource.SupplyOrgId_Id == 0)
                        {
                            bomforwardsource.SupplyOrgId_Id = dataRow.GetDynamicValue<long>("fdemandorgid", 0);
                        }
                    }
                    else
                    {
                        bomforwardsource.SrcEntryId = dataRow.GetDynamicValue<long>("frelationentryid", 0);
                        bomforwardsource.SrcSeqNo = dataRow.GetDynamicValue<long>("frelationentryseq", 0);
                    }

                    bomforwardsource.SrcBillNo= dataRow.GetDynamicValue<string>("frelationbillno", null);
                    bomforwardsource.WorkCalId_Id = dataRow.GetDynamicValue<long>("fworkcalid", 0);
                    bomforwardsource.DemandOrgId_Id = dataRow.GetDynamicValue<long>("fdemandorgid", 0);
                    bomforwardsource.UnitId_Id= dataRow.GetDynamicValue<long>("funitid", 0);
                    bomforwardsource.BaseUnitId_Id = dataRow.GetDynamicValue<long>("fbaseunitid", 0);
                    // The cast back to DynamicObject lets the row go into the list passed to
                    // ExpandBomForward.
                    bomExpandSource.Add((DynamicObject)bomforwardsource);
                    
                }
               
            }
            return bomExpandSource;
        }
    }
}
