/*
 * Fills four grids on a planning form with material issue lines for production orders or
 * subcontract requisitions, plus their shortage information, shortage detail and shortage summary
 * rows. FillPPBOMEntrys picks the query helpers by formId and loads the issue lines. It queries
 * shortage info and detail for the distinct entry ids of those lines and groups both by issue
 * entry id. It then clears all four grids, appends each issue line followed by its grouped rows
 * with running Seq counters, and builds the summary from the detail rows. Last, it loads custom
 * properties, refreshes the views and applies field control. SetInComDatas and SetShorDatas format
 * the grouped rows before they are added.
 */
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Kingdee.BOS;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.Bill;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.Operation;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.Enums;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.List.PlugIn;
using Kingdee.BOS.Core.List.PlugIn.Args;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Validation;
using Kingdee.BOS.Log;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using IxbeNo.BD.ServiceHelper;
using IxbeNo.Core.MFG;
using IxbeNo.Core.MFG.EnumConst.PCPlatForm;
using IxbeNo.Core.MFG.EnumConst.PCPlatForm.ParamOption;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.Core.SCM;
using IxbeNo.MFG.ServiceHelper;
using IxbeNo.MFG.ServiceHelper.PLN;

namespace IxbeNo.MFG.PLN.Business.PlugIn.DynamicForm.PCPlatForm
{
    public partial class PCPlatForm : AbstractDynamicFormPlugIn
    {
        /// <summary>
        /// 填充备料单-》投料单的单据体
        /// </summary>
        /// <param name="formId"></param>
        private void FillPPBOMEntrys(string formId)
        {
            // Stays empty when formId is neither supported value, so the grids are only cleared
            // and refreshed.
            List<DynamicObject> prdPPBOMData = new List<DynamicObject>();
            Dictionary<long, IGrouping<long, DynamicObject>> dicInComDatas = new Dictionary<long, IGrouping<long, DynamicObject>>();
            Dictionary<long, IGrouping<long, DynamicObject>> dicShorDatas = new Dictionary<long, IGrouping<long, DynamicObject>>();

            if (formId == "PRD_MO")
            {
                // The production order helper and the subcontract helper take the same query
                // option; formId decides which one supplies the rows.
                var resPrdPPBOM = PCPlatForgaldeRoHelper.GetPrdPPBOMDatas(this.Context, this.queryPPBOMOption);
                prdPPBOMData = (List<DynamicObject>)resPrdPPBOM.FuncResult;
            }
            if (formId == "SUB_SUBREQORDER")
            {
                var resSubPPBOM = PCPlatForgaldeRoHelper.GetSubPPBOMDatas(this.Context, this.queryPPBOMOption);
                prdPPBOMData = (List<DynamicObject>)resSubPPBOM.FuncResult;
            }
            if (!ListUtils.IsEmpty(prdPPBOMData))
            {
                // Distinct issue entry ids become the key list for both shortage queries below.
                var id = prdPPBOMData.Select(s => s.GetDynamicValue<long>("PPBOMENTRYID")).Distinct().ToList();
                PCPlatQueryPPBOMOption queryIMCOMOption = new PCPlatQueryPPBOMOption();
                queryIMCOMOption.prdPPBOMEntryIds = id;
                // Production shortage queries run on these ids first; for a subcontract
                // requisition both results are replaced below by the subcontract queries on the
                // same ids.
                var resIMCom = PCPlatForgaldeRoHelper.GetPRDIMCOMDatas(this.Context, queryIMCOMOption);
                var resShor = PCPlatForgaldeRoHelper.GetPrdShorDatas(this.Context, queryIMCOMOption);

                if (formId == "SUB_SUBREQORDER")
                {
                    queryIMCOMOption = new PCPlatQueryPPBOMOption();
                    queryIMCOMOption.subPPBOMEntryIds = id;
                    resIMCom = PCPlatForgaldeRoHelper.GetSUBIMCOMDatas(this.Context, queryIMCOMOption);
                    resShor = PCPlatForgaldeRoHelper.GetSubShorDatas(this.Context, queryIMCOMOption);
                }
                var inComDatas = (List<DynamicObject>)resIMCom.FuncResult;
                if (!ListUtils.IsEmpty(inComDatas))
                {
                    // ToDictionary(d => d.Key) stores each whole group as the value, so the loop
                    // below gets all shortage rows of an issue line with one lookup.
                    dicInComDatas = inComDatas.GroupBy(g => g.GetDynamicValue<long>("INCOMPPBOMENTRYID")).ToDictionary(d => d.Key);
                }
                var shorDatas = (List<DynamicObject>)resShor.FuncResult;
                if (!ListUtils.IsEmpty(shorDatas))
                {
                    dicShorDatas = shorDatas.GroupBy(g => g.GetDynamicValue<long>("SHORPPBOMENTRYID")).ToDictionary(d => d.Key);
                }
                
            }
            int seq = 1;
            Entity ppbomEntity = View.BusinessInfo.GetEntity("FPPBOMEntity");
            DynamicObjectCollection ppbomEntrys = this.View.Model.GetEntityDataObject(ppbomEntity);
            // Each grid is cleared before refill so rows from an earlier fill never remain, even
            // when the new query returns nothing.
            ppbomEntrys.Clear();
            //缺料信息单据体
            int inComSeq = 1;
            Entity inComEntity = View.BusinessInfo.GetEntity("FINCOMEntity");
            DynamicObjectCollection inComEntrys = this.View.Model.GetEntityDataObject(inComEntity);
            inComEntrys.Clear();
            //缺料明细单据体
            int shorSeq = 1;
            Entity shorEntity = View.BusinessInfo.GetEntity("FSHORTAGEEntity");
            DynamicObjectCollection shorEntrys = this.View.Model.GetEntityDataObject(shorEntity);
            shorEntrys.Clear();
            //缺料汇总
            int shorSumSeq = 1;
            Entity shorSumEntity = View.BusinessInfo.GetEntity("FSHORSUMEntity");
            DynamicObjectCollection shorSumEntrys = this.View.Model.GetEntityDataObject(shorSumEntity);
            shorSumEntrys.Clear();
            // With no issue lines, the cleared grids are refreshed and nothing else runs,
            // including custom property loading and field control.
            if (ListUtils.IsEmpty(prdPPBOMData))
            {
                View.UpdateView("FPPBOMEntity");
                View.UpdateView("FINCOMEntity");
                View.UpdateView("FSHORTAGEEntity");
                View.UpdateView("FSHORSUMEntity");
                return;
            }

            // All rows, and the summary built from them, are added between BeginIniti and
            // EndIniti.
            this.Model.BeginIniti();
            foreach (var prdPPBOM in prdPPBOMData)
            {
                var orderNumber = prdPPBOM.GetDynamicValue<string>("ORDERNUMBER");
                var seqNumber = prdPPBOM.GetDynamicValue<int>("MOORSUBSEQ");
                // Example: ORDERNUMBER "MO001" with MOORSUBSEQ 2 is rewritten in place to
                // "MO001-2"; PPBOMBILLNO is built the same way from the issue bill number and its
                // sequence.
                prdPPBOM.SetDynamicObjectItemValue("ORDERNUMBER", orderNumber + "-" + seqNumber);
                var ppbomNumber = prdPPBOM.GetDynamicValue<string>("PPBOMNUMBER");
                var ppbomSeq = prdPPBOM.GetDynamicValue<int>("PPBOMSEQ");
                prdPPBOM.SetDynamicObjectItemValue("PPBOMBILLNO", ppbomNumber + "-" + ppbomSeq);
                // The query row object itself becomes the grid row, and its Seq follows query
                // order starting at 1.
                ppbomEntrys.Add(prdPPBOM);
                prdPPBOM.SetDynamicObjectItemValue("Seq", seq);
                seq++;
                var ppbomId = prdPPBOM.GetDynamicValue<long>("PPBOMENTRYID");
                //缺料信息
                if (dicInComDatas.TryGetValue(ppbomId, out var igINComd))
                {
                    SetInComDatas(igINComd, inComEntrys, ref inComSeq);
                }
                //缺料明细
                if (dicShorDatas.TryGetValue(ppbomId, out var igShorDatas))
                {
                    SetShorDatas(igShorDatas, shorEntrys, ref shorSeq);
                }
                
            }
            // The summary reads the detail grid after filtering, so detail rows dropped for a
            // non-positive rounded quantity are left out of it.
            SetShorSumDatas(shorEntrys, shorSumEntrys, shorSumEntity, shorSumSeq);
            this.Model.EndIniti();
            //加载投料单自定义单据字段
            LoadPPBOMCustProperty();
            //加载缺料信息自定义单据字段
            LoadInComPPBOMCustProperty();
            //加载缺料体自定义单据字段
            LoadInComCustProperty();
            LoadShorPPBOMCustProperty();
            View.UpdateView("FPPBOMEntity");
            View.UpdateView("FINCOMEntity");
            View.UpdateView("FSHORTAGEEntity");
            //加载库存组织属性
            DBServiceHelper.LoadReferenceObject(this.Context, shorSumEntrys.ToArray(), shorSumEntity.DynamicObjectType, false);
            View.UpdateView("FSHORSUMEntity");
            // 刷新之后，设置单据体字段属性
            SetPPBOMFiledContrl(ppbomEntity);
        }
        /// <summary>
        /// 设置缺料信息参数
        /// </summary>
        /// <param name="igINCOMDatas"></param>
        /// <param name="incomEntrys"></param>
        /// <param name="incomSeq"></param>
        private void SetInComDatas(IGrouping<long, DynamicObject> igINCOMDatas, DynamicObjectCollection incomEntrys, ref int incomSeq)
        {
            foreach (var incomDy in igINCOMDatas)
            {
                // Example: INCOMORDERBILLNO "PO01" with INCOMORDERSEQ 3 gives INCOMORDERNUMBER
                // "PO01-3"; the issue bill number is combined the same way.
                var orderNumber = incomDy.GetDynamicValue<string>("INCOMORDERBILLNO");
                var orderSeq = incomDy.GetDynamicValue<int>("INCOMORDERSEQ");
                incomDy.SetDynamicObjectItemValue("INCOMORDERNUMBER", orderNumber + "-" + orderSeq);
                var ppbomNumber = incomDy.GetDynamicValue<string>("INCOMPPBOMBILLNO");
                var ppbomSeq = incomDy.GetDynamicValue<int>("INCOMPPBOMSEQ");
                incomDy.SetDynamicObjectItemValue("INCOMPPBOMNUMBER", ppbomNumber + "-" + ppbomSeq);
                var supplyNumber = incomDy.GetDynamicValue<string>("INCOMSUPPLYBILLNO");
                var supplySeq = incomDy.GetDynamicValue<int>("INCOMSUPPLYSEQ");
                // The supply number is written only when a supply bill number exists, so a row
                // without a supply source does not get a bare dash and sequence.
                if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(supplyNumber))
                {
                    incomDy.SetDynamicObjectItemValue("INCOMSUPPLYNUMBER", supplyNumber + "-" + supplySeq);
                }
                // Seq is set on every row of the group, with no filtering, and the shared counter
                // moves on for the next call.
                incomDy.SetDynamicObjectItemValue("Seq", incomSeq);
                incomEntrys.Add(incomDy);
                incomSeq++;
            }
        }
        /// <summary>
        /// 缺料明细单据体
        /// </summary>
        private void SetShorDatas(IGrouping<long, DynamicObject> igShorDatas, DynamicObjectCollection shorEntrys, ref int shorSeq)
        {
            foreach (var incomDy in igShorDatas)
            {
                var orderNumber = incomDy.GetDynamicValue<string>("SHORORDERBILLNO");
                var orderSeq = incomDy.GetDynamicValue<int>("SHORORDERSEQ");
                incomDy.SetDynamicObjectItemValue("SHORORDERNUMBER", orderNumber + "-" + orderSeq);
                var ppbomNumber = incomDy.GetDynamicValue<string>("SHORPPBOMBILLNO");
                var ppbomSeq = incomDy.GetDynamicValue<int>("SHORPPBOMSEQ");
                incomDy.SetDynamicObjectItemValue("SHORPPNUMBER", ppbomNumber + "-" + ppbomSeq);
                var shorQty = incomDy.GetDynamicValue<decimal>("SHORTAGEQTY");
                var unitDy = incomDy.GetDynamicValue<DynamicObject>("SHORUnitID");
                // The shortage quantity is rounded by its own unit's precision and round type
                // before the test below.
                int precision = unitDy.GetDynamicValue<int>("Precision");
                int roundType = unitDy.GetDynamicValue<int>("RoundType");
                shorQty = QtyRound(shorQty, precision, roundType);

                // Only rows whose rounded shortage is above zero enter the grid. A quantity that
                // rounds to 0 at the unit's precision is dropped.
                if (shorQty > 0)
                {
                    // Seq only counts kept rows, so the visible numbering has no gaps where rows
                    // were dropped.
                    incomDy.SetDynamicObjectItemValue("Seq", shorSeq);
                    shorEntrys.Add(incomDy);
                    shorSeq++;
                }
            }
            //刷新body行缺失的供给计划体系
            var dic = MFGServiceHelper.GetPlanDimensionString(this.View.Context, "SHORMATERIALID", "SHORAUXPROPID", "SHORBOMID", "SHORMTONO", igShorDatas.ToList());
            foreach (var kv in dic)
            {
                // Each returned row gets its SupplyPlanKey written directly on the row object, the
                // same object that was added to the grid.
                kv.Key["SupplyPlanKey"] = kv.Value;
            }
        }
    }
}
