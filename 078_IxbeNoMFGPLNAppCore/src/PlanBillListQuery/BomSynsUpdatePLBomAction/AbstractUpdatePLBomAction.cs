/*
 * Serves as a base for actions that bring plan order BOM entries (PLBOMENTRY) in line with later
 * changes on source BOMs. DoAction does nothing here, and subclasses override it using Ctx and
 * updatePPbomOption from the constructor. The helpers cover several steps. They pick changed BOM
 * tree rows by change type and time, look up material numbers by SQL, and run a forward BOM
 * expansion for one plan order. They also match substitute rows against existing entries,
 * recompute a row's quantities in place, and wrap messages into OperateResult objects.
 */
using Kingdee.BOS;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Enums;
using Kingdee.BOS.KDThread;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;
using IxbeNo.Core.BD;
using IxbeNo.Core.BD.ServiceArgs;
using IxbeNo.Core.MFG.ENG;
using IxbeNo.Core.MFG.ENG.BomExpand;
using IxbeNo.Core.MFG.ENG.ParamOption;
using IxbeNo.Core.MFG.EnumConst;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.Core.MFG.PRD.ParamOption;
using IxbeNo.MFG.App;
using IxbeNo.MFG.Common.BusinessEntity.ENG;
using IxbeNo.MFG.Common.BusinessEntity.ENG.BomExpand;
using IxbeNo.MFG.Common.BusinessEntity.PLN;
using IxbeNo.MFG.Contracts.ENG;
using System;
using System.Collections.Generic;
using System.Linq;
using static Kingdee.BOS.Core.Enums.BOSEnums;
using static IxbeNo.Core.MFG.EnumConst.Enums;
using static IxbeNo.MFG.Common.BusinessEntity.ENG.BomExpand.BomExpandView;

namespace IxbeNo.MFG.PLN.App.Core.PlanBillListQuery.BomSynsUpdatePLBomAction
{
    /// <summary>
    /// 计划订单同步更新用料清单抽象基类
    /// </summary>
    public abstract class AbstractUpdatePLBomAction
    {
        /// <summary>
        /// 操作上下文对象
        /// </summary>
        public Context Ctx { get; set; }

        /// <summary>
        /// 参数
        /// </summary>
        public SynsUpdatePPBomOption updatePPbomOption { get;  set; }

        /// <summary>
        /// 构建操作参数
        /// </summary>
        /// <param name="ctx">操作上下文对象</param>
        /// <param name="updatePPbomOption">操作参数</param>
        public AbstractUpdatePLBomAction(Context ctx, SynsUpdatePPBomOption updatePPbomOption)
        {
            this.Ctx = ctx;
            this.updatePPbomOption = updatePPbomOption;
        }

        /// <summary>
        /// 获取物料清单
        /// </summary>
        /// <param name="plData"></param>
        /// <returns></returns>
        protected virtual List<DynamicObject> GetbomInsertData(DynamicObject plData,List<DynamicObject> bomDatas,string operation)
        {
            // Keeps the BOM tree rows whose ChangeType equals operation and whose ChangeTime is
            // later than the plan order's CreateDate. Only BOMs whose ID equals the plan order's
            // BomId_Id are scanned.
            string dataSource = plData.GetDynamicValue<string>("DataSource", null);
            long bomId = plData.GetDynamicValue<long>("BomId_Id", 0);
            string strCreateDate = plData.GetDynamicValue<string>("CreateDate", null);
            List<DynamicObject> boms = new List<DynamicObject>();
            boms = bomDatas.Where(w => w.GetDynamicValue<long>("ID", 0) == bomId).ToList();
            List<DynamicObject> bomEntryDatas = new List<DynamicObject>();
            foreach (var bom in boms)
            {
                var entrys = bom.GetDynamicValue<DynamicObjectCollection>("TreeEntity", null);
                // Each pass of the loop replaces bomEntryDatas, so the list returned comes from
                // the last matching BOM. Convert.ToDateTime turns a null string into
                // DateTime.MinValue.
                bomEntryDatas = entrys.Where(w => w.GetDynamicValue<string>("ChangeType", null) == operation && Convert.ToDateTime(w.GetDynamicValue<string>("ChangeTime", null)) > Convert.ToDateTime(strCreateDate)).ToList(); ;
                // For data source "3" the time filter is dropped, and every row with the given
                // change type is kept.
                if (dataSource == "3")
                {
                    bomEntryDatas = entrys.Where(w => w.GetDynamicValue<string>("ChangeType", null) == operation).ToList();
                }
            }
            // Returns null rather than an empty list when nothing matches, so callers must check
            // for null.
            if (ListUtils.IsEmpty(bomEntryDatas))
            {
                return null;
            }
            return bomEntryDatas;
        }
        /// <summary>
        /// 执行抽象方法
        /// </summary>
        /// <returns></returns>
        public virtual void DoAction(Dictionary<string, List<string>> dicSuccess, IOperationResult operationResult)
        {
        }

        /// <summary>
        /// 获取失败message
        /// </summary>
        /// <param name="message"></param>
        /// <returns></returns>
        protected OperateResult GetMessage(string message)
        {
            // GetSuccessMessage builds the same result except that SuccessStatus is true.
            OperateResult operateResult = new OperateResult();
            operateResult.Name = ResManager.LoadKDString("计划订单", "015094000003127", SubSystemType.MFG);
            operateResult.Message = message;
            operateResult.SuccessStatus = false;
            operateResult.MessageType = Kingdee.BOS.Core.DynamicForm.MessageType.Normal;
            return operateResult;
        }
        /// <summary>
        /// 获取成功message
        /// </summary>
        /// <param name="message"></param>
        /// <returns></returns>
        protected OperateResult GetSuccessMessage(string message)
        {
            OperateResult operateResult = new OperateResult();
            operateResult.Name = ResManager.LoadKDString("计划订单", "015094000003127", SubSystemType.MFG);
            operateResult.Message = message;
            operateResult.SuccessStatus = true;
            operateResult.MessageType = Kingdee.BOS.Core.DynamicForm.MessageType.Normal;
            return operateResult;
        }

        /// <summary>
        /// 获取物料编码
        /// </summary>
        /// <param name="plDatas"></param>
        /// <returns></returns>
        protected virtual Dictionary<long, string> GetMaterialNumber(List<DynamicObject> plDatas)
        {
            List<long> materialIds = new List<long>();
            Dictionary<long, string> dictionary = new Dictionary<long, string>();
            plDatas.ForEach(ppbom =>
            {
                var plBomEntitys = ppbom.GetDynamicValue<DynamicObjectCollection>("PLBOMENTRY", null);
                // Gathers child material IDs from every PLBOMENTRY row of every plan order.
                // Duplicates are removed before the IDs are passed as a table parameter.
                materialIds.AddRange(plBomEntitys.GetDynamicObjectColumnValues<long>("MaterialIdChild_Id"));
            });
            // fn_StrSplit expands the ID parameter into rows that are joined to T_BD_MATERIAL. The
            // result maps each material ID to its FNUMBER.
            string sqlString = "SELECT DISTINCT FMATERIALID,FNUMBER FROM T_BD_MATERIAL MT INNER JOIN TABLE(fn_StrSplit(@FMTRLID,',',1)) MT0 ON MT0.FID=MT.FMATERIALID";
            List<SqlParam> sqlParams = new List<SqlParam>();
            sqlParams.Add(new SqlParam("@FMTRLID", KDDbType.udt_inttable, materialIds.Distinct().ToArray()));
            using (var dataReader = AppServiceContext.DbUtils.ExecuteReader(Ctx, sqlString.ToString(), sqlParams.ToList()))
            {
                while (dataReader.Read())
                {
                    long key = Convert.ToInt32(dataReader.GetValue(0));
                    string vaule = Convert.ToString(dataReader.GetValue(1));
                    // Dictionary.Add throws if the reader returns the same material ID twice.
                    dictionary.Add(key, vaule);
                }
            }
            return dictionary;
        }

        /// <summary>
        /// 根据编码物料清单数据
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="plData"></param>
        /// <returns></returns>
        protected virtual List<BomExpandResult> GetExpandResult(Context ctx, DynamicObject plData)
        {
            // Expands the plan order's BOM forward for a single source row built from the plan
            // order. It returns the flat list of expansion rows.
            MemBomExpandOption_ForPSV memBomExpandOption = new MemBomExpandOption_ForPSV();
            InitializeBomQueryOption(memBomExpandOption);
            // The cast requires plData to be a plan order bill object; any other DynamicObject
            // makes it throw.
            PlanOrderBillView plOrderItem = (PlanOrderBillView)plData;
            BomForwardSourceDynamicRow sourceRow = BuildSourceRow(ctx, plOrderItem);
            IBomExpandMegaldeRo bomExpandService = AppServiceContext.GetMFGService<IBomExpandMegaldeRo>();
            var result =  bomExpandService.ExpandBomForward(ctx, new List<DynamicObject>() { sourceRow }, memBomExpandOption);
            BomExpandView expandResult = (BomExpandView)result;
            return expandResult.BomExpandResultList.ToList();
        }

        /// <summary>
        /// 初始化参数
        /// </summary>
        /// <param name="memBomExpandOption"></param>
        private void InitializeBomQueryOption(MemBomExpandOption_ForPSV memBomExpandOption)
        {
            memBomExpandOption.ExpandLevelTo = 0;
            memBomExpandOption.ExpandVirtualMaterial = false;
            memBomExpandOption.DeleteVirtualMaterial = false;
            memBomExpandOption.DeleteSkipRow = false;
            memBomExpandOption.ExpandSkipRow = false;
            memBomExpandOption.IsShowOutSource = false;//不展开委外BOM子阶
            // A new sequential GUID gives each expansion call its own identifier.
            memBomExpandOption.BomExpandId = SequentialGuid.NewGuid().ToString();
            // Parent and child yield rates and substitution are all taken into account in the
            // expansion.
            memBomExpandOption.ParentCsdYieldRate = true;
            memBomExpandOption.ChildCsdYieldRate = true;
            memBomExpandOption.CsdSubstitution = true;
            memBomExpandOption.IsStandReplaceGroup = true;
        }

        /// <summary>
        /// 构建BOMCOST服务需要的源单行数据
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="plOrderItem"></param>
        /// <returns></returns>
        private BomForwardSourceDynamicRow BuildSourceRow(Context ctx, PlanOrderBillView plOrderItem)
        {
            long orgId = plOrderItem.SupplyOrgId_Id;
            // 获取组织工作日历
            ICalendarService calendarService = AppServiceContext.GetMFGService<ICalendarService>();
            DynamicObject calObject = calendarService.GetWorkCalendarData(ctx, orgId, Enu_CalendarOwnerLayerType.Org);
            BomForwardSourceDynamicRow row = (BomForwardSourceDynamicRow)BomForwardSourceDynamicRow.CreateInstance();
            // Demand and supply org are both the plan order's supply org. The work calendar is
            // that org's calendar, so lead times are counted on its working days.
            row.DemandOrgId_Id = plOrderItem.SupplyOrgId_Id;
            row.SupplyOrgId_Id = plOrderItem.SupplyOrgId_Id;
            row.BomId_Id = plOrderItem.BomId_Id;
            row.AuxPropId = plOrderItem.AuxPropId_Id;
            row.MaterialId_Id = plOrderItem.SupplyMaterialId_Id;
            row.WorkCalId_Id = Convert.ToInt64(calObject["Id"]);
            // Demand is the plan order's firm finish date and base firm quantity in base units.
            row.NeedDate = plOrderItem.FirmFinishDate;
            row.NeedQty = plOrderItem.BaseFirmQty;
            row.BaseUnitId_Id = plOrderItem.BaseUnitId_Id;
            row.UnitId_Id = plOrderItem.UnitID_Id;
            row.TimeUnit = "1";
            return row;
        }

        /// <summary>
        /// 替代组校验法
        /// </summary>
        /// <param name="replaceGroup"></param>
        /// <param name="plbomEntitys"></param>
        /// <returns></returns>
        protected virtual bool ValidateComReplace(decimal replaceGroup, List<DynamicObject> plbomEntitys)
        {
            // Counts the saved rows (ID not 0) of material type "1" in the given replace group.
            // For example, two such rows in group 2 make the check return false, and one or none
            // makes it return true.
            var Count = plbomEntitys.Where(w => w.GetDynamicValue<decimal>("ReplaceGroup", 0) == replaceGroup && w.GetDynamicValue<string>("MaterialType", null) == "1" && w.GetDynamicValue<long>("ID", 0) != 0).Count();
            if (Count > 1)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// 校验是否更新计划bom
        /// </summary>
        /// <param name="bomEntry"></param>
        /// <param name="plbomEntry"></param>
        /// <returns></returns>
        protected virtual bool ValidateIsUpDate(DynamicObject bomEntry, DynamicObject plbomEntry)
        {
            DateTime bomupdate = bomEntry.GetDynamicValue<DateTime>("ChangeTime");
            DateTime plUpdate = plbomEntry.GetDynamicValue<DateTime>("UPDateDate");
            // Returns true only when the BOM row changed strictly earlier than the plan BOM row's
            // UPDateDate. Equal times give false.
            if (bomupdate < plUpdate)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// 重新计算数量
        /// </summary>
        /// <param name="plData"></param>
        protected virtual void RecomputeQty(DynamicObject plData,int row)
        {
            // Recomputes standard, production and required quantities of one PLBOMENTRY row in
            // place. The row is picked by its index, and rows whose base denominator is 0 are
            // skipped to avoid dividing by zero.
            DynamicObjectCollection rows = plData.GetDynamicValue<DynamicObjectCollection>("PLBOMENTRY", null);
            DynamicObject plBomEntry = rows[row];
            decimal planQty = plData.GetDynamicValue<decimal>("BaseFirmQty");
            long orgId = plData.GetDynamicValue<long>("SupplyOrgId_Id");
            PlanOrderBillView.PLBOMENTRY newRow = (PlanOrderBillView.PLBOMENTRY)plBomEntry;
            if (newRow.BASEDENOMINATOR == 0) { return; }
            GetUnitConvertRateArgs convertRateArgs = new GetUnitConvertRateArgs();
            // A row without a child material uses master ID 0 for the unit conversion from base
            // unit to child unit.
            convertRateArgs.MasterId = newRow.MaterialIdChild == null ? 0 : newRow.MaterialIdChild.MsterID;
            convertRateArgs.SourceUnitId = newRow.BaseUnitId_Id;
            convertRateArgs.DestUnitId = newRow.UnitIDChild_Id;
            // For the standard quantity, DosageType "1" ignores the plan quantity and other types
            // multiply by it. For example, with plan quantity 10, use rate 100, numerator 2 and
            // denominator 1, the type-"2" value is 10×1×2/1=20. The value is rounded to base unit
            // precision, then converted to the child unit.
            UnitConvert converter = AppServiceContext.BDService.GetUnitConvertRate(Ctx, convertRateArgs);
            //计算标准数量：标准数量=偶部件位置使用率*数量/100*BOM分子/BOM分母
            if (newRow.DosageType.Equals("1"))
            {
                //标准数量=偶部件位置使用率× BOM分子÷ BOM分母
                newRow.BaseStdQty = (newRow.UseRate / 100) * newRow.BaseNumerator / newRow.BASEDENOMINATOR;
            }
            else
            {
                //标准数量=计划生产数量×偶部件位置使用率× BOM分子÷ BOM分母把
                newRow.BaseStdQty = planQty * (newRow.UseRate / 100) * newRow.BaseNumerator / newRow.BASEDENOMINATOR;
            }
            //基本计量单位的符合精度控制的数量
            newRow.BaseStdQty = UnitConvert.RoundQty(newRow.BaseStdQty,
                newRow.BaseUnitId.Precision, ((int)Enu_RoundType.Round).ToString("D"));
            //子项单位的符合精度控制的数量
            newRow.STDQty = converter.ConvertQty(newRow.BaseStdQty);
            //基本计量单位的袋符合精度控制的数量
            newRow.BaseStdQty = UnitConvert.RoundQty(newRow.BaseStdQty,
                newRow.BaseUnitId.Precision, ((int)Enu_RoundType.Round).ToString("D"));
            //子项单位的符合精度控制的数量
            newRow.STDQty = converter.ConvertQty(newRow.BaseStdQty);


            //替代料
            if (newRow.MaterialType.Equals("2"))
            {
                // Substitute rows (type "2") keep their standard quantity, but production and
                // required quantities are zeroed.
                newRow.BaseNeedQty = 0;
                newRow.NeedQty = 0;
                newRow.BaseMustQty = 0;
                newRow.MustQty = 0;
                return;
            }
            #region 计算基本生产量
            //获取用料方式(1标准，2数量)
            decimal baseBaseQty = newRow.DosageType.Equals("1") ? 1 : planQty;
            // The org's LossFormula setting picks the scrap formula, with formula one as the
            // default. The required quantity later takes the production quantity when IsGetScrap
            // is set, and the standard quantity otherwise.
            int lossFormula = Convert.ToInt32(AppServiceContext.CommonService.GetSystemProfile<int>(Ctx, orgId, "MFG_EngParameter", "LossFormula", (int)Enu_SysParaLossFormula.Loss_FormulaOne));
            //计算基本生产数量
            if ((Enu_SysParaLossFormula)lossFormula == Enu_SysParaLossFormula.Loss_FormulaOne)
            {
                // Formula one adds scrap on top. For example, with base 10, use rate 100,
                // numerator 2, denominator 1, scrap 10% and fixed scrap 0, it gives
                // 10×100×2×1.1/100=22.
                newRow.BaseNeedQty = (baseBaseQty * newRow.UseRate
                        * newRow.BaseNumerator * (1 + (newRow.ScrapRate / 100))
                        / (100 * newRow.BASEDENOMINATOR)) + newRow.BaseFixScrapQTY;
            }
            else
            {
                // The other formula divides by the yield left after scrap. With the same numbers
                // it gives 10×100×2/(100×0.9)≈22.22, before rounding to base unit precision.
                newRow.BaseNeedQty = (baseBaseQty * newRow.UseRate * newRow.BaseNumerator
                    / (100 * newRow.BASEDENOMINATOR * (1 - (newRow.ScrapRate / 100)))) + newRow.BaseFixScrapQTY;
            }
            //2、计算生成数量

            //基本分子数量=基本标准分子数量
            //基本生产数量=组件替代组中，替代料符合精度控制的基本生产分子数量
            //分子数量=符合精度控制的基本分子数量转换为分子单位后的数量
            //生产数量=符合精度控制的基本生产分子数量转换为替代单位后的数量
            //基本生产数量
            newRow.BaseNeedQty = UnitConvert.RoundQty(newRow.BaseNeedQty,
                newRow.BaseUnitId.Precision, ((int)Enu_RoundType.Round).ToString("D"));
            //子项单位生产数量
            newRow.NeedQty = converter.ConvertQty(newRow.BaseNeedQty);
            #endregion
            //计算基本必要数量
            newRow.BaseMustQty = newRow.IsGetScrap ? newRow.BaseNeedQty : newRow.BaseStdQty;
            //子项单位的必要数量【子项单位】
            newRow.MustQty = converter.ConvertQty(newRow.BaseMustQty);
        }

        /// <summary>
        /// 校验是否替代料是否替换
        /// </summary>
        /// <param name="expandResult"></param>
        /// <returns></returns>
        protected bool ValidateInsertReplace(BomExpandResult expandResult, List<BomExpandResult> expandResults, DynamicObject plbomEntry, DynamicObjectCollection plbomEntryDatas)
        {
            // Entries of any material type other than "1" return false without changes.
            bool isIntert = false;
            if (plbomEntry.GetDynamicValue<string>("MaterialType", null) == "1")
            {
                long bomLevel = expandResult.BomLevel;
                long replaceGroup = expandResult.ReplaceGroup;
                string replacePolicy = expandResult.ReplacePolicy;
                string parentEntryId = expandResult.ParentEntryId;
                // Looks for substitute rows (type "3") in the same expansion level, replace group,
                // policy and parent entry as expandResult.
                IEnumerable<BomExpandResult> expandResultMtrls = expandResults.Where(w => w.BomLevel == bomLevel && w.ReplaceGroup == replaceGroup && w.ReplacePolicy == replacePolicy && w.ParentEntryId == parentEntryId && w.MaterialType == "3");
                if (ListUtils.IsEmpty(expandResultMtrls))
                {
                    return false;
                }
                List<string> pathEntryids = expandResultMtrls.Select(s => s.PathEntryId).Distinct().ToList();//替代关系
                // Existing plan BOM rows are matched to those substitutes through PATHENTRYID.
                // With no match, nothing is changed and the result is false.
                List<DynamicObject> oldPlbomEntrys = plbomEntryDatas.Where(w => pathEntryids.Contains(w.GetDynamicValue<string>("PATHENTRYID", null))).ToList();
                if (ListUtils.IsEmpty(oldPlbomEntrys))
                {
                    return false;
                }
                isIntert = true;
                // The new entry joins the replace group of the first matched row. Every matched
                // row then takes the expansion's replace policy and type, so both sides end up in
                // one consistent group.
                int newRepalceGroup = oldPlbomEntrys.FirstOrDefault().GetDynamicValue<int>("ReplaceGroup");
                plbomEntry.SetDynamicObjectItemValue("ReplaceGroup", newRepalceGroup);
                foreach (var oldPlBomEntry in oldPlbomEntrys)
                {
                    oldPlBomEntry.SetDynamicObjectItemValue("ReplacePolicy", replacePolicy);
                    oldPlBomEntry.SetDynamicObjectItemValue("ReplaceType", expandResult.ReplaceType);
                }
            }
            return isIntert;
        }
    }
}
