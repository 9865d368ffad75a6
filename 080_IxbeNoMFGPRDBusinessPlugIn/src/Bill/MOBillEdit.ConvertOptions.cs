/*
 * Part of the production order form plug-in that fills in defaults on order rows and reshapes the
 * convert (push) menu. SetRoutingId asks the routing service for a default routing on each product
 * row that has none, and SetMtrlIsInspect copies each material's pre-production inspection flag
 * onto the rows. OnShowConvertOpForm merges the production BOM's push targets into the order's
 * list, drops and reorders some entries, and registers replace relations. Through these relations,
 * targets such as picking, returns or stock-in link to BOM entries, stock-in entries or report
 * records instead of directly to the order rows. OnChangeConvertRuleEnumList then hides one
 * conversion rule from the rule choices.
 */
using Kingdee.BOS;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.Bill.PlugIn;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.Enums;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.List.PlugIn.Args;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.ConvertElement;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Permission;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.Core.Validation;
using Kingdee.BOS.KDThread;
using Kingdee.BOS.Log;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.Core.MFG.Utils;
using IxbeNo.MFG.ServiceHelper;
using IxbeNo.MFG.ServiceHelper.ENG;
using IxbeNo.MFG.ServiceHelper.PRD;
using IxbeNo.MFG.ServiceHelper.SFC;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Transactions;


namespace IxbeNo.MFG.PRD.Business.PlugIn.Bill
{
	public partial class MOBillEdit : BaseControlEdit
	{
        #region 方法
        /// <summary>
        /// 设置工艺路线
        /// </summary>
        private void SetRoutingId()
        {
            // Row index -1 reads the header field rather than an entry row; 0 is returned when no
            // organization is set.
            long orgId = MFGBillUtil.GetValue<long>(this.Model, "FPrdOrgId", -1, 0L, null);                                                              //生产组织
            // Produce type passed to the routing lookup: "C" by default, switched to "F" below
            // only when the bill type's parameters enable flexible production.
            string docConfigProduceType = "C";
            string mobillType = MFGBillUtil.GetValue<string>(base.View.Model, "FBillType", -1, null, null);                                  //任务单单据类型

            //根据任务单单据类型，判断是否使用了灵活排产
            DynamicObject moBillTypePara = BusinessDataServiceHelper.LoadBillTypePara(base.Context, "MoBillTypeParaSetting", mobillType, true);
            // When no parameter record is loaded for this bill type, the type stays "C".
            if (moBillTypePara != null && moBillTypePara.GetDynamicValue<bool>("FlexibleProduce", false))
            {
                docConfigProduceType = "F";
            }

            // Routing is resolved per row of the tree entry, so a bill with no rows needs no
            // lookup.
            DynamicObjectCollection entryDataEntities = this.Model.DataObject["TreeEntity"] as DynamicObjectCollection;

            if (ListUtils.IsEmpty(entryDataEntities))
            {
                return;
            }
            for (int i = 0; i < entryDataEntities.Count; i++)
            {
                DynamicObject entryDataEntity = entryDataEntities[i];
                long routingId = entryDataEntity.GetDynamicObjectItemValue<long>("RoutingId_Id", 0L);
                // Rows that already carry a routing (chosen by hand or set earlier) are left
                // alone, so calling this again only fills the gaps.
                if (routingId > 0L)  //已有工艺路线的不再带出
                {
                    continue;
                }
                int productType = entryDataEntity.GetDynamicObjectItemValue<int>("ProductType", 0);  //品种类型
                // Only rows with product type 1 receive a routing; every other type is skipped.
                if (productType != 1)  //只有产品需要带出工艺路线
                {
                    continue;
                }
                long workshopid = entryDataEntity.GetDynamicObjectItemValue<long>("WorkShopID_Id", 0L);  //车间Id
                long materialid = entryDataEntity.GetDynamicObjectItemValue<long>("MaterialId_Id", 0L);  //材料Id
                decimal qty = entryDataEntity.GetDynamicObjectItemValue<decimal>("Qty", 0);  //数量
                DateTime beginTime = entryDataEntity.GetDynamicObjectItemValue<DateTime>("PlanStartDate", default(DateTime));  //计划开始时间
                long bomid = entryDataEntity.GetDynamicValue<long>("BomId_Id", 0L);
                long auxpropId = entryDataEntity.GetDynamicValue<long>("AuxPropId_Id", 0L);
                long unit = entryDataEntity.GetDynamicObjectItemValue<long>("UnitId_Id", 0L);

                // The default routing depends on organization, workshop, material, BOM, auxiliary
                // property, quantity, planned start, produce type, bill type and unit, so changing
                // any of these can change the result.
                routingId = RouteServiceHelper.GetDefaultRoutingId(base.Context, orgId, workshopid, materialid,
                    bomid, auxpropId, qty, beginTime, docConfigProduceType, mobillType, unit);

                // The loop index i is the row position in the same TreeEntity collection, so the
                // value lands on the row it was computed for.
                this.Model.SetValue("FRoutingId", routingId, i);
            }
        }


        /// <summary>
        /// 更新基本单位未入库和未出库数量字段
        /// </summary>
        private void UpdateNoSkInQty()
        {
            // The service receives the whole bill data object, wrapped in a one-item list, rather
            // than single rows.
            MOServiceHelper.UpdateNoStockInQty(base.Context, new List<DynamicObject>
                   {
                       Model.DataObject
                   });
        }

        /// <summary>
        /// 设置物料生产前检验状态
        /// </summary>
        /// <param name="dataEntities"></param>
        private void SetMtrlIsInspect(IEnumerable<DynamicObject> dataEntities)
        {
            // 获取物料ID
            var mtrlIdList = dataEntities.Select(s => s.GetDynamicObjectItemValue<long>("MaterialId_Id", 0L)).Distinct().ToList();
            // One query against the material master fetches the inspection flag for all distinct
            // materials at once, instead of one query per row.
            var param = new QueryBuilderParemeter()
            {
                FormId = "BD_MATERIAL",
                SelectItems = SelectorItemInfo.CreateItems("FMATERIALID",
                "FCheckProduct")
            };
            // For example, materials 101 and 205 produce the filter "FMATERIALID IN(101,205)".
            param.FilterClauseWihtKey = $"FMATERIALID IN({string.Join(",", mtrlIdList)})";
            var queryResult = QueryServiceHelper.GetDynamicObjectCollection(View.Context, param, null);
            foreach (var dataEntity in dataEntities)
            {
                // 获取物料ID
                var mtrlId = dataEntity.GetDynamicObjectItemValue<long>("MaterialId_Id", 0L);
                // Each row scans the query result for its own material, so rows that share a
                // material receive the same flag.
                var queryItem = queryResult.FirstOrDefault(w => w.GetDynamicObjectItemValue<long>("FMATERIALID", 0L) == mtrlId);
                // Rows whose material is not in the result keep their current CheckProduct value.
                if (queryItem.IsNullOrEmpty())//找不到物料
                    continue;
                // The value is written straight onto the data entity, not through Model.SetValue.
                dataEntity.SetDynamicObjectItemValue("CheckProduct", queryItem.GetDynamicObjectItemValue<bool>("FCheckProduct", false));
            }
        }
        #endregion
        private bool IsCreatingLCProduct
		{
			get
			{
				return this.isCreatingLCProduct;
			}
			set
			{
				this.isCreatingLCProduct = value;
			}
		}

		private int CurrentMasterRow { get; set; }

		private PermissionAuthResult authSynsResult { get; set; }

		private PermissionAuthResult authReleaseResult { get; set; }

		/// <summary>
		/// Push operations use the form's first entity as their entry key.
		/// </summary>
		protected override string PushEnityKey
		{
			get
			{
				return base.GetFirstEntityKey();
			}
		}

        #region 填充转换菜单的参数
        /// <summary>
        /// 在点击转换按钮后的动作
        /// </summary>
        /// <param name="e"></param>
        public override void OnShowConvertOpForm(ShowConvertOpFormEventArgs e)
        {
            // The base handler runs first, so the edits below act on the list it prepared.
            base.OnShowConvertOpForm(e);
            List<ConvertBillElement> lstConvertBills = null;
            // Only push by bill and push by entry rebuild the target list; ConvertBillEntry is
            // handled separately at the end.
            if (e.ConvertOperation == FormOperationEnum.Push
                || e.ConvertOperation == FormOperationEnum.PushByEntryId)
            {
                //领料补料合并
                lstConvertBills = e.Bills as List<ConvertBillElement>;
                if (lstConvertBills == null)
                {
                    lstConvertBills = new List<ConvertBillElement>();
                }
                // Push targets of the production BOM are added to the order's own menu, so picking
                // and feeding bills can be pushed from the order directly.
                List<ConvertBillElement> ppbomConvert = ConvertServiceHelper.GetConvertBills(this.Context,
                    e.ConvertOperation, "PRD_PPBOM", true);
                // 去掉生产用料变更单和月末调整单
                var ppbomChange = ppbomConvert
                    .Where(element => element.FormID.Equals("PRD_PPBOMChange"))
                    .ToList().FirstOrDefault();
                // The BOM change bill is taken out of the BOM targets, and the month-end transfer
                // out of the order's targets; when either is absent, its lookup gives null and
                // nothing is removed.
                ppbomConvert.Remove(ppbomChange);
                var monEndTransfer = lstConvertBills
                    .Where(element => element.FormID.Equals("PRD_MonEndTransfer"))
                    .ToList().FirstOrDefault();
                lstConvertBills.Remove(monEndTransfer);
                lstConvertBills.AddRange(ppbomConvert);
                
                // The return-stock target from the stock-in form is offered only for entry-level
                // push, matching the entry-only relation built further down.
                if (e.ConvertOperation == FormOperationEnum.PushByEntryId)
                {
                    //退料单
                    List<ConvertBillElement> mtrlConvert = ConvertServiceHelper.GetConvertBills(this.Context,
                        e.ConvertOperation, "PRD_INSTOCK", true);
                    ConvertBillElement mtrlConvertBill = mtrlConvert.Where(x => x.FormID == "PRD_RetStock").FirstOrDefault();
                    if (mtrlConvertBill != null)
                    {
                        lstConvertBills.Add(mtrlConvertBill);
                    }
                }


                //去掉一些手工的转换

                List<ConvertBillElement> removelist = lstConvertBills.Where(w => w.FormID.Equals("PRD_MOVEMTRL")).ToList();
                removelist.ForEach((element) =>
                {
                    lstConvertBills.Remove(element);
                });

                //去备料上的转换
                if (e.ConvertOperation == FormOperationEnum.Push)
                {
                    List<ConvertBillElement> removelist3 = lstConvertBills.Where(o => "PRD_PREPAREMTRL".Equals(o.FormID)).ToList();
                    removelist3.ForEach((ele) =>
                    {
                        lstConvertBills.Remove(ele);
                    });

                    if (lstConvertBills.Count > 0)
                    {
                        //添加顺序，代表该单据转换菜单的显示顺序
                        string[] menuItems = new string[] { "PRD_MOCHANGE", "PRD_FEEDMTRL", "PRD_MATCHANALYSEBILL", "STK_TRANSFERDIRECT", "PRD_ISSUEMTRNOTICE", "SFC_OPERATIONREPORT", "PRD_PICKMTRL", "PRD_MORPT", "PRD_RETURNMTRL", "PRD_INSTOCK", "QM_ReturnMtrAppQc" };
                        var distinctedMenus = new List<string>();
                        var targetList = lstConvertBills.ToList();
                        // The loop walks a copy, so removing from lstConvertBills inside it is
                        // allowed; the first element for each FormID is kept and later duplicates
                        // are dropped.
                        foreach (var item in targetList)
                        {
                            var formid = item.FormID;
                            if (!distinctedMenus.Contains(formid))
                            {
                                distinctedMenus.Add(formid);
                            }
                            else
                            {
                                lstConvertBills.Remove(item);
                            }
                        }
                        // Keys are upper-cased FormIDs, looked up below with the entries of
                        // menuItems.
                        var dic = lstConvertBills.ToDictionary(x => x.FormID.ToUpper(), y => y);
                        ConvertBillElement element1 = null;
                        lstConvertBills.Clear();
                        // For example, a list holding PRD_INSTOCK, PRD_PICKMTRL and one unlisted
                        // form is rebuilt as PRD_PICKMTRL, PRD_INSTOCK, then the unlisted form.
                        for (int i = 0; i < menuItems.Length; i++)
                        {
                            if (!string.IsNullOrWhiteSpace(menuItems[i]) && dic.TryGetValue(menuItems[i], out element1))
                            {
                                lstConvertBills.Add(element1);
                                dic.Remove(menuItems[i]);
                            }
                        }
                        // Targets not named in menuItems are appended after the ordered ones, so
                        // none is lost.
                        if (dic.Count() > 0)
                        {
                            lstConvertBills.AddRange(dic.Values);
                        }
                    }
                }
                if (ppbomConvert == null)
                {
                    return;
                }
                List<long> tragetLinkId = new List<long>();
                // The user parameter decides whether the selection is expanded to whole bills
                // rather than single rows.
                bool selectByBillId = MFGBillUtil.GetUserParam<bool>(base.View, "SelectByBillId", false);
                string entryKey = "FTreeEntity";

                // tragetLinkId receives either entry ids or bill ids; the returned flag says
                // which, and it picks FMOENTRYID or FMOID in the joins below.
                bool isSelectByEntryId = base.GetSelectRowsKeyOrBill(e.SelectedRows, entryKey, selectByBillId, out tragetLinkId);
                // 获取来源单单据体内码
                List<long> sourceLinkId = PPBOGaldeRoHelper.GetPPBOMEntryIdesByMOEntryID(base.Context, tragetLinkId, isSelectByEntryId);
                if (e.ConvertOperation == FormOperationEnum.PushByEntryId) // 只支持按单据体建立退料关系
                {
                    // 查询出退料单
                    List<long> ids = new List<long>();
                    // Stock-in entry ids are found by joining the stock-in form to the selected
                    // order ids, split from the @id list.
                    var retqueryBuider = new QueryBuilderParemeter()
                    {
                        FormId = "PRD_INSTOCK",
                        SelectItems = SelectorItemInfo.CreateItems("FEntity_FEntryId")
                    };
                    retqueryBuider.ExtJoinTables.Add(new ExtJoinTableDescription()
                    {
                        FieldName = "FID",//关联表数据源的字段名
                        ScourceKey = isSelectByEntryId ? "FMOENTRYID" : "FMOID",	//新单据关联的字段名
                        TableName = "table(fn_StrSplit(@id,',',1))",    //关联到的表
                        TableNameAs = "ts"  //关联到的表的别名
                    });
                    // Distinct ids go in as one integer-table parameter, so the join handles any
                    // number of selected rows.
                    var sqlParam = new List<SqlParam>()
                        {
                            new SqlParam("@id", KDDbType.udt_inttable, tragetLinkId.Distinct().ToArray())
                        };
                    DynamicObjectCollection treeEntrys = QueryServiceHelper.GetDynamicObjectCollection(base.Context, retqueryBuider, sqlParam);
                    if (!ListUtils.IsEmpty(treeEntrys))
                    {
                        ids.AddRange(
                            treeEntrys.Select(x => x["FEntity_FEntryId"].ConvertTo<long>(0)).ToList()
                            );
                    }

                    // Return-stock bills are linked to these stock-in entries instead of the order
                    // rows; the relation is registered even when no stock-in entry was found.
                    e.AddReplaceRelation("PRD_INSTOCK", "PRD_RetStock", ids.Select(k => k.ToString()).ToList(), tragetLinkId.Select(k => k.ToString()).ToList());

                }
                // Each BOM target gets the same relation: BOM entry ids take the place of the
                // selected order ids as its source.
                ppbomConvert.ForEach((o =>
                {
                    e.AddReplaceRelation("PRD_PPBOM", o.FormID,
                        sourceLinkId.Select(k => k.ToString()).ToList(),
                        tragetLinkId.Select(k => k.ToString()).ToList());
                }));
                if (e.ConvertOperation == FormOperationEnum.PushByEntryId)
                {
                    // 只允许按行转换
                    List<long> snIds = new List<long>();
                    // Distinct operation transfer ids are selected where a stock-in entry (alias
                    // TISE) names an operation transfer as its source, limited by the selected
                    // order ids.
                    var snqueryBuider = new QueryBuilderParemeter
                    {
                        FormId = "SFC_OperationTransfer",
                        SelectItems = SelectorItemInfo.CreateItems("FID"),
                        IsDistincted = true,
                        FilterClauseWihtKey = "TISE.FSRCBILLTYPE = 'SFC_OperationTransfer'"
                    };
                    snqueryBuider.ExtJoinTables.Add(new ExtJoinTableDescription()
                    {
                        FieldName = "FID",//关联表数据源的字段名
                        ScourceKey = isSelectByEntryId ? "FMOENTRYID" : "FMOID",	//新单据关联的字段名
                        TableName = "table(fn_StrSplit(@FID,',',1))",    //关联到的表
                        TableNameAs = "ts"  //关联到的表的别名
                    });
                    snqueryBuider.ExtJoinTables.Add(new ExtJoinTableDescription()
                    {
                        FieldName = "FSRCINTERID",
                        ScourceKey = "FID",
                        TableName = "T_PRD_INSTOCKENTRY",
                        TableNameAs = "TISE"
                    });
                    var sqlParam = new List<SqlParam>()
                        {
                            new SqlParam("@FID", KDDbType.udt_inttable, tragetLinkId.Distinct().ToArray())
                        };
                    DynamicObjectCollection treeEntrys = QueryServiceHelper.GetDynamicObjectCollection(base.Context, snqueryBuider, sqlParam);
                    // Order reports and operation reports tied to the selected order ids are
                    // fetched as candidate sources for stock-in.
                    List<long> moRptEntryIds = MoRptServiceHelper.GetMoRptEntryIdsByMoEntryId(base.Context, tragetLinkId, isSelectByEntryId);
                    List<long> optEntryIds = OperationReportServiceHelper.GetOptRptEntryIdsByMOEntryID(base.Context, tragetLinkId, isSelectByEntryId);

                    // Only one source is used for stock-in, in this priority: order reports, else
                    // operation reports, else operation transfers; with none of these found, no
                    // stock-in relation is added.
                    if (moRptEntryIds.Count() > 0)
                    {
                        e.AddReplaceRelation("PRD_MORPT", "PRD_INSTOCK", moRptEntryIds.Select(k => k.ToString()).ToList(), tragetLinkId.Select(k => k.ToString()).ToList());
                    }
                    else if (optEntryIds.Count() > 0)
                    {
                        e.AddReplaceRelation("SFC_OperationReport", "PRD_INSTOCK", optEntryIds.Select(k => k.ToString()).ToList(), tragetLinkId.Select(k => k.ToString()).ToList());
                    }
                    else if (!ListUtils.IsEmpty(treeEntrys))
                    {
                        snIds.AddRange(
                            treeEntrys.Select(x => x["FID"].ConvertTo<long>(0)).ToList()
                            );
                        e.AddReplaceRelation("SFC_OperationTransfer", "PRD_INSTOCK", snIds.Select(k => k.ToString()).ToList(), tragetLinkId.Select(k => k.ToString()).ToList());
                    }

                }

                // The reordered and filtered list is written back so the menu shows it.
                e.Bills = lstConvertBills;
            }

            if (e.ConvertOperation == FormOperationEnum.ConvertBillEntry)
            {
                lstConvertBills = e.Bills as List<ConvertBillElement>;
                if (lstConvertBills != null)
                {
                    // Only the first BOM expansion target, matched without regard to case, is
                    // taken out of the entry-conversion menu.
                    if (lstConvertBills.FirstOrDefault(o => o.FormID.EqualsIgnoreCase("ENG_BomExpandBill")) != null)
                    {
                        lstConvertBills.Remove(lstConvertBills.FirstOrDefault(o => o.FormID.EqualsIgnoreCase("ENG_BomExpandBill")));
                    }
                    e.Bills = lstConvertBills;
                }
            }
        }
        #endregion

        /// <summary>
        /// 在转换菜单显示之前的动作
        /// </summary>
        /// <param name="e"></param>
        public override void OnChangeConvertRuleEnumList(ChangeConvertRuleEnumListEventArgs e)
        {
            base.OnChangeConvertRuleEnumList(e);
            // The rule with this id, converting the production BOM to a direct transfer, is taken
            // out of the rule choices; when no rule matches, the lookup gives null and the list is
            // unchanged.
            e.ConvertRuleEnumList.Remove(e.ConvertRuleEnumList.Where(w => w.EnumId.EqualsIgnoreCase("PRD_PPBOM-STK_TransferDirect_PM")).FirstOrDefault());
        }
	}
}
