/*
 * Drives a form whose tree entry of linked bills can be cascade-adjusted and whose second entry
 * lists the resulting adjustments per related bill. Reserve-link data is held in one
 * CascadeDataManage instance that the update helper, the selection classes and the child material
 * adjustment form all receive. Tree rows come from a selector chosen by bill type or from a
 * refresh, and edits to quantity and date are checked before they are accepted. The cascade
 * calculation runs as a task behind a loading form, and its result is written back into both
 * entries' dates. Deleting a tree row also removes its descendants and their adjustment rows.
 */
using Kingdee.BOS;
using Kingdee.BOS.Core.Bill;
using Kingdee.BOS.Core.BusinessFlow.ReserveLogic;
using Kingdee.BOS.Core.DependencyRules;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Validation;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG;
using IxbeNo.Core.MFG.Common;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.Core.MFG.Utils;
using IxbeNo.MFG.BusinessCommon.BillPlugIn;
using IxbeNo.MFG.Common.BusinessEntity.PLN;
using IxbeNo.MFG.PLN.Business.PlugIn.Bill.CascadeAdjust.SelBill;
using IxbeNo.MFG.ServiceHelper;
using IxbeNo.MFG.ServiceHelper.PLN;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace IxbeNo.MFG.PLN.Business.PlugIn.Bill.CascadeAdjust
{
    /// <summary>
    /// 级联调整： 级联变更表单表插件
    /// </summary>
    [Description("级联调整表单插件")]
    public class CascadeAdjustEdit : AbstractMFGBillPlugIn
    {
        /// <summary>
        /// Composite key used to match adjustment rows to returned material lists, e.g.
        /// "PRD_MO||100||5" for form PRD_MO, inter id 100, entry id 5.
        /// </summary>
        string keyFormt = "{0}||{1}||{2}";
        /// <summary>
        /// Form ids whose tree rows may open the material adjustment form and whose rows are
        /// grouped as parent rows.
        /// </summary>
        List<string> lstParentBillKey = new List<string>() { "PRD_MO", "SUB_SUBREQORDER", "PLN_PLANORDER" };
        /// <summary>
        /// Maps each demand form id to the form id of its linked supply rows. The keys select
        /// demand rows in the adjustment entry and the values select supply rows. PLN_PLANORDER
        /// maps to itself, so such rows can appear in both sets.
        /// </summary>
        Dictionary<string, string> dicPPbomMap = new Dictionary<string, string>()
        {
            //计划员保存级联调整时，返写源单关联的PPbom
            {"PLN_PLANORDER","PLN_PLANORDER"},
            { "PRD_MO","PRD_PPBOM"},
            { "SUB_SUBREQORDER","SUB_PPBOM"}
        };

        /// <summary>
        /// Starts as the local clock and is replaced in OnInitialize by the date from
        /// MFGServiceHelper. It is the lower bound for adjusted dates and is passed on to the
        /// selection classes.
        /// </summary>
        private DateTime sysDate = DateTime.Now;

        /// <summary>
        /// 数据管理
        /// </summary>
        private CascadeDataManage dataMange;

        /// <summary>
        /// 缓存更新操作类
        /// </summary>
        private CascadeUpdateBill cacadeUpdaetAction;

        /// <summary>
        /// True while a material adjustment form opened from this view is still open; its close
        /// callback resets it, so only one can be opened at a time.
        /// </summary>
        private bool isShowPPBomBill = false;

        #region 表单事件

        /// <summary>
        /// 表单初始化事件
        /// </summary>
        /// <param name="e"></param>
        public override void OnInitialize(InitializeEventArgs e)
        {
            base.OnInitialize(e);
            // The data manager must exist before SetBillLinkCache hands it to the update helper,
            // which shares the same cache.
            this.dataMange = new CascadeDataManage(this.View.Context);
            this.cacadeUpdaetAction = new CascadeUpdateBill(this.View);
            this.cacadeUpdaetAction.SetBillLinkCache(this.dataMange);
            sysDate = MFGServiceHelper.GetSysDate(this.View.Context);

            //添加计算公式：调整字段更新
            this.View.RuleContainer.AddPluginRule("FTreeEntity", RaiseEventType.UpdateValue, CascadeUpdateAdjustFildValue, new string[] { "FAdjust" });
        }

        /// <summary>
        /// 表单加载数据事件
        /// </summary>
        /// <param name="e"></param>
        public override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            if (this.View.OpenParameter.Status == OperationStatus.VIEW)
            {
                // A bill opened for viewing has no reserve links cached yet, so they are loaded
                // from its top-level rows.
                this.ReloadData();
            }
        }

        /// <summary>
        /// 将备料单、领料单调整字段锁死
        /// </summary>
        /// <param name="e"></param>
        public override void AfterBindData(EventArgs e)
        {
            base.AfterBindData(e);
            this.cacadeUpdaetAction.LockAdjustFieldAfterBindData();
        }


        /// <summary>
        /// 值改变之前事件：校验调整数量不能小于已完成数量
        /// </summary>
        /// <param name="e"></param>
        public override void BeforeUpdateValue(BeforeUpdateValueEventArgs e)
        {
            base.BeforeUpdateValue(e);
            switch (e.Key)
            {
                case "FDsAdjDate":
                    // Only the date parts are compared. If the system date is the 10th, the 9th is
                    // rejected and the 10th is accepted. A null value converts to
                    // DateTime.MinValue and is therefore rejected too.
                    DateTime adjDate = Convert.ToDateTime(e.Value);
                    if (adjDate.Date < this.sysDate.Date)
                    {
                        this.View.ShowErrMessage(ResManager.LoadKDString("调整后日是期不能早于当前日期", "015098000037236", SubSystemType.MFG));
                        e.Cancel = true;
                        return;
                    }
                    break;
                case "FAdjustQty":
                    this.ValidationUpdateQty(e);
                    break;

            }
        }

        /// <summary>
        /// 字段变动之后
        /// </summary>
        public override void DataChanged(DataChangedEventArgs e)
        {
            base.DataChanged(e);
            switch (e.Field.Key)
            {
                case "FBillTypeID":
                    // The bill type decides which selector the pull button uses, so rows built
                    // under the old type are cleared from both entries.
                    this.CleanEntryData();
                    break;
            }
        }

        /// <summary>
        /// 工具栏按钮
        /// </summary>
        /// <param name="e"></param>
        public override void BarItemClick(BarItemClickEventArgs e)
        {
            base.BarItemClick(e);
            string barItemKey = e.BarItemKey;
            switch (barItemKey)
            {
                case "tbPull":  //下拉
                    this.ShowSelList();
                    break;
                case "tbCascadeCal": //执行级联调整
                    this.CascalCalCreateAdjustData();
                    break;
            }
        }

        /// <summary>
        /// 工具栏扩展菜单按钮单击事件
        /// </summary>
        /// <param name="e"></param>
        public override void EntryBarItemClick(BarItemClickEventArgs e)
        {
            base.EntryBarItemClick(e);
            string barItemKey = e.BarItemKey;
            switch (barItemKey)
            {
                case "tbExpand": // 扩展
                    this.ExpandTree();
                    break;
                case "tbEntryRefresh": //刷新
                    this.Refresh();
                    break;
            }
        }

        /// <summary>
        /// 在新增分录之后
        /// </summary>
        /// <param name="e"></param>
        public override void AfterCreateNewEntryRow(CreateNewEntryEventArgs e)
        {
            base.AfterCreateNewEntryRow(e);
            if (StringUtils.EqualsIgnoreCase(e.Entity.Key, "FTreeEntity")) //树形分录行唯一索引RowID
            {
                // RowId is the key that child rows point to through ParentRowId and that
                // adjustment rows point to through CascadeRowID, so each new tree row gets a fresh
                // sequential GUID.
                this.Model.SetValue("FRowId", SequentialGuid.NewGuid().ToString(), e.Row);
            }
        }

        /// <summary>
        /// 操作执行之前事件
        /// </summary>
        /// <param name="e"></param>
        public override void BeforeDoOperation(BeforeDoOperationEventArgs e)
        {
            base.BeforeDoOperation(e);
            switch (e.Operation.FormOperation.Operation.ToUpperInvariant())
            {
                case "AUDIT":
                    // Approval is first passed to MFGBillUtil.IsViewOnlyUser together with the
                    // event args.
                    MFGBillUtil.IsViewOnlyUser(this.View, e);
                    break;
            }
        }

        public override void AfterDoOperation(AfterDoOperationEventArgs e)
        {
            base.AfterDoOperation(e);
            switch (e.Operation.Operation)
            {
                case nameof(FormOperationEnum.Audit):
                    if (e.OperationResult.IsSuccess)
                    {
                        // After a successful approval the cached reserve links are dropped; a
                        // refresh or a reload then fetches them again.
                        this.dataMange.CleanCache();
                    }
                    break;
            }
        }

        /// <summary>
        /// 删除行记录
        /// </summary>
        /// <param name="e"></param>
        public override void BeforeDeleteRow(BeforeDeleteRowEventArgs e)
        {
            base.BeforeDeleteRow(e);
            if (StringUtils.EqualsIgnoreCase(e.EntityKey, "FTreeEntity"))
            {
                // The default single-row delete is cancelled so that DelTreeData can remove the
                // row together with its whole subtree and the linked adjustment rows.
                e.Cancel = true;
                DelTreeData(e.Row);
            }
        }

        /// <summary>
        /// 单据链接按钮事件
        /// </summary>
        /// <param name="e"></param>
        public override void EntryButtonCellClick(EntryButtonCellClickEventArgs e)
        {
            base.EntryButtonCellClick(e);
            if (StringUtils.EqualsIgnoreCase(e.FieldKey, "FAdjBillInfo"))
            {
                // The adjustment bill button lives in the adjustment entry, so the row is read
                // from AdjEntity. The opened bill is the one stored in ChangeFormId/ChangeBillId,
                // and nothing opens when the form id is blank.
                DynamicObjectCollection adjEntity = Model.DataObject["AdjEntity"] as DynamicObjectCollection;
                DynamicObject rowData = adjEntity[e.Row];
                string formId = rowData.GetDynamicValue<string>("ChangeFormId_Id");
                if (string.IsNullOrWhiteSpace(formId))
                {
                    return;
                }
                var pkValue = rowData["ChangeBillId"];
                ShowBizBill(formId, pkValue);
            }
            else if (StringUtils.EqualsIgnoreCase(e.FieldKey, "FRelationBillNo"))
            {
                // The related bill number lives in the tree entry. Both the form id and the inter
                // id must be present before the bill is opened.
                DynamicObject rowData = this.Model.GetEntityDataObject(this.View.BusinessInfo.GetEntity("FTreeEntity"), e.Row);
                string formId = rowData.GetDynamicValue<string>("RelationFormId_Id");
                string interId = rowData.GetDynamicValue<string>("RelationInterId");
                if (string.IsNullOrWhiteSpace(formId) || string.IsNullOrWhiteSpace(interId))
                {
                    return;
                }
                ShowBizBill(formId, interId);
            }
        }

        /// <summary>
        /// 表格双击展开PPBomAdjust
        /// </summary>
        public override void EntityRowDoubleClick(EntityRowClickEventArgs e)
        {
            base.EntityRowDoubleClick(e);
            if (StringUtils.EqualsIgnoreCase(e.Key, "FTreeEntity"))
            {
                ShowPPBomAdjBill(e.Row);
            }
        }
        #endregion

        #region 单据转弹界面
        /// <summary>
        /// Opens the given bill read-only in a new main tab under this page. The optional callback
        /// receives the form's result when it closes.
        /// </summary>
        protected void ShowBizBill(string formId, object pkValue, Action<FormResult> action = null)
        {
            BillShowParameter param = new BillShowParameter();
            param.FormId = formId;
            param.OpenStyle.ShowType = ShowType.MainNewTabPage;
            param.Status = OperationStatus.VIEW;
            param.ParentPageId = this.View.PageId;
            param.PKey = pkValue.ToString();
            this.View.ShowForm(param, action);
        }

        /// <summary>
        /// 双击展开编辑界面
        /// </summary>
        /// <param name="rowIndex"></param>
        protected void ShowPPBomAdjBill(int rowIndex)
        {
            // The guard clauses run in order. Nothing opens while a previous adjustment form is
            // open or the bill is in edit status, when the tree is empty, when the row has no
            // related inter id, when its form id is not one of lstParentBillKey, when FAdjust is
            // off, or when the row's material has ErpClsID "1".
            if (isShowPPBomBill || this.View.OpenParameter.Status == OperationStatus.EDIT)
            {
                return ;
            }
            DynamicObjectCollection orderEntryData = this.View.Model.DataObject["TreeEntity"] as DynamicObjectCollection;
            if (ListUtils.IsEmpty(orderEntryData))
            {
                return ;
            }
            string interId = MFGBillUtil.GetValue<string>(this.View.Model, "FRelationInterId", rowIndex, null);
            if (string.IsNullOrWhiteSpace(interId))
            {
                 return ;
            }
            string formId = MFGBillUtil.GetValue<string>(this.View.Model, "FRelationFormId", rowIndex, null);
            if (!lstParentBillKey.Contains(formId) )
            {
                return ;
            }
            bool isAdjust = MFGBillUtil.GetValue<bool>(this.View.Model, "FAdjust", rowIndex, false);//是否级联调整行
            if (!isAdjust)
            {
                return ;
            }

            DynamicObject materialData = orderEntryData[rowIndex]["MaterialId"] as DynamicObject;
            // Takes the first MaterialBase record of the row's material to read ErpClsID.
            DynamicObject materielBase = (materialData["MaterialBase"] as DynamicObjectCollection).FirstOrDefault();
            string erpclsid = materielBase.GetDynamicValue<string>("ErpClsID");
            if (erpclsid.Equals("1"))
            {
                return ;
            }

            // 获取所有父单据的行
            Dictionary<string, IGrouping<string, DynamicObject>> dicParentRowInfo = (from p in orderEntryData
                                                                                     where lstParentBillKey.Contains(p.GetDynamicValue<string>("RelationFormId_Id"))
                                                                                     group p by p.GetDynamicValue<string>("RelationFormId_Id")
                                                                                     + "_" + p.GetDynamicValue<string>("RelationInterId")
                                                                                     + "_" + p.GetDynamicValue<string>("RelationEntryId").Trim()
                                                                                     into d
                                                                                     select d).ToDictionary(d => d.Key, d => d);
            // Every parent row is grouped under "FormId_InterId_EntryId", with the entry id
            // trimmed, e.g. "PRD_MO_100_5". Rows of the same source entry therefore share one
            // group, which GetPPBomEditXml and SetPPBomEditXml look up with the same key format.
            string entryId = MFGBillUtil.GetValue<string>(this.View.Model, "FRelationEntryId", rowIndex, null);
            OriBillInfo parentBillInfo = new OriBillInfo(formId, interId, entryId);
            // The form receives the stored XML of this source entry, the source bill identity and
            // the shared data manager.
            string xmlData = GetPPBomEditXml(parentBillInfo, dicParentRowInfo);
            DynamicFormShowParameter showPara = new DynamicFormShowParameter();
            showPara.CustomComplexParams.Add("ParentBillInfo", parentBillInfo);
            showPara.CustomComplexParams.Add("PPBomAdjXmlData", xmlData);
            showPara.CustomComplexParams.Add("CASDATAMANAGE", this.dataMange);
            showPara.FormId = "PLN_PPBOMADJUST";
            showPara.OpenStyle.ShowType = ShowType.MainNewTabPage;
            showPara.ParentPageId = this.View.PageId;
            // On close the flag is cleared first, so a cancelled form still allows a new one. A
            // returned value is stored on this row, and the other rows of the same group are
            // blanked.
            Action<FormResult> action = p =>
            {
                this.isShowPPBomBill = false;
                if (p?.ReturnData == null)
                {
                    return;
                }
                string returnData = p.ReturnData.ToString();
                 SetPPBomEditXml(parentBillInfo, orderEntryData[rowIndex], returnData, dicParentRowInfo);
                 return;
            };
            this.View.ShowForm(showPara, action);
            // The flag is set after ShowForm; any double-click in between is ignored by the guard
            // at the top.
            isShowPPBomBill = true;
        }
        #endregion

        #region 统一更新缓存
        /// <summary>
        /// 执行级联调整及转有关单据
        /// </summary>
        public void CascalCalCreateAdjustData()
        {
           DynamicObjectCollection orderEntryData = this.View.Model.DataObject["TreeEntity"] as DynamicObjectCollection;
           if (ListUtils.IsEmpty(orderEntryData))
           {
                return;
           }
            // The current reserve links are first checked against the bill through the service
            // helper. Item1 tells whether they still match, and Item2 lists the row numbers whose
            // links are gone, which are joined into the error text.
            List<DynamicObject> AllLinks = this.dataMange.AllReserveLinks.Select(d => d.DataEntity).ToList();
            var validaResult = CascadeAdjustServiceHelper.GetValidatorCascadeReserveMatch(this.View.Context, this.View.Model.DataObject, AllLinks);
            if (!validaResult.Item1)
            {
                var billNo = MFGBillUtil.GetValue<string>(this.View.Model, "FBillNo");
                var lstIndex = validaResult.Item2;
                string msg = $"单据编号为{billNo}的第{string.Join(",", lstIndex)}行分录构建级联调整的预留关系己不存在，无法进行级联变更，请刷新！";
                this.View.ShowErrMessage(msg);
                return;
            }
            // The task id and the link list travel in the operate option, so the calculation
            // receives the same links that were just checked.
            OperateOption ExecOption = OperateOption.Create();
            TaskProxyItem item = new TaskProxyItem();
            ExecOption.SetVariableValue("__TASKID__", item.TaskId);
            ExecOption.SetVariableValue("AllLinks", AllLinks);

            List<object> lstPara = new List<object>();
            lstPara.Add(this.View.Context);
            lstPara.Add(this.View.Model.DataObject);
            lstPara.Add(ExecOption);
            item.Parameters = lstPara.ToArray();
            // Names the class and method that the loading form runs as a task, called with
            // context, bill data and option in that order.
            item.ClassName = "IxbeNo.MFG.PLN.App.Core.CascadeAdjustService,IxbeNo.MFG.PLN.App.Core";
            item.MethodName = "CascadeAdjustCalculate";
            // The callback only acts when a result came back without validation errors and the
            // view still exists. Any exception from the date update is shown as a message. The
            // finally block still refreshes the tree fields and the adjustment entry, so partial
            // changes become visible.
            FormUtils.ShowLoadingForm(this.View, item, (IEnumerable<string>)null, true, result => {
                if (result != null && ListUtils.IsEmpty(result.ValidationErrors) && this.View != null)
                {
                    try
                    {
                        this.Model.DataChanged = true;
                        CascadeUpdateDate(this.View.Model.DataObject, result);
                    }
                    catch (Exception ex)
                    {
                        this.View.ShowErrMessage(ex.Message);
                    }
                    finally
                    {
                        UpdateTreeEntryRow();
                        this.View.UpdateView("FAdjEntity");
                    }
                }
            });

        }

        /// <summary>
        /// Propagates changed dates in two stages. Top-level tree rows (no ParentRowId, Level 0)
        /// whose DsAdjDate differs from DsDate go to CascadeUpdateBillDate, and without any such
        /// row nothing else runs. Then, when the calculation returned a list of material records,
        /// supply rows in the adjustment entry take the planned start date of their matching demand
        /// row.
        /// </summary>
        public void CascadeUpdateDate(DynamicObject billData, IOperationResult calUpdateResult)
        {
            DynamicObjectCollection bomeEntity = billData["TreeEntity"] as DynamicObjectCollection;
          List<DynamicObject> lstAdjEntry  =  bomeEntity
                .Where(p => string.IsNullOrWhiteSpace(p.GetDynamicValue<string>("ParentRowId"))
                && p.GetDynamicValue<long>("Level") == 0
                && p.GetDynamicValue<DateTime>("DsDate") != p.GetDynamicValue<DateTime>("DsAdjDate")).ToList();
            if (ListUtils.IsEmpty(lstAdjEntry))
            {
                return;
            }
            cacadeUpdaetAction.CascadeUpdateBillDate(lstAdjEntry);

            if (calUpdateResult.FuncResult == null)
            {
                return;
            }
            DynamicObjectCollection adjEntity = billData["AdjEntity"] as DynamicObjectCollection;
            // Demand rows are adjustment rows of a form id in the map's keys whose ADsAdjDate
            // differs from ADate. Supply rows are those whose form id is among the map's values.
            List<DynamicObject> lstDemand = adjEntity
                .Where(p => dicPPbomMap.Keys.Contains(p.GetDynamicValue<string>("ARelationFormId_Id")) && p.GetDynamicValue<DateTime>("ADate") != p.GetDynamicValue<DateTime>("ADsAdjDate"))
                .ToList();
            if (ListUtils.IsEmpty(lstDemand))
            {
                return;
            }
            List<DynamicObject> lstSupply = adjEntity.Where(p => dicPPbomMap.Values.Contains(p.GetDynamicValue<string>("ARelationFormId_Id"))).ToList();
            if (ListUtils.IsEmpty(lstSupply))
            {
                return;
            }
            // 取源单的行
            Dictionary<string, IGrouping<string, DynamicObject>> dicParentRowInfo = (from p in lstSupply
                                                                                     group p by p.GetDynamicValue<string>("CascadeRowID")
                                                                                     into d
                                                                                     select d).ToDictionary(d => d.Key, d => d);
            //当前表单下推的分录行 与级联调整的 行号
            Dictionary<string, DynamicObject> dicBillRelation = lstDemand.ToDictionary(d =>
               string.Format(keyFormt, d.GetDynamicValue<string>("ARelationFormId_Id"),
                   d.GetDynamicValue<string>("ARelationInterId"),
                   d.GetDynamicValue<string>("ARelationEntryId").StringNullTrim()));

            List<DynamicObject> lstPPBom = calUpdateResult.FuncResult as List<DynamicObject>;
            if (ListUtils.IsEmpty(lstPPBom))
            {
                return;
            }
            foreach (var ppbom in lstPPBom)
            {
                // The returned record's MOFormId_Id, MoId and trimmed MOEntryID build the same key
                // format. Records that do not belong to a changed demand row are skipped.
                string parentKey = string.Format(keyFormt, ppbom.GetDynamicValue<string>("MOFormId_Id"),
                    ppbom.GetDynamicValue<string>("MoId"),
                    ppbom.GetDynamicValue<string>("MOEntryID").StringNullTrim());
                if (!dicBillRelation.Keys.Contains(parentKey))
                {
                    continue;
                }
                DynamicObjectCollection rows = ppbom["PPBomEntry"] as DynamicObjectCollection;
                foreach (DynamicObject row in rows)
                {
                    string rowId = row.GetDynamicValue<string>("RowId");
                    IGrouping<string, DynamicObject> lstRow = null;
                    if (!dicParentRowInfo.TryGetValue(rowId, out lstRow))
                    {
                        continue;
                    }
                    // Example: if demand row "PRD_MO||100||5" has APlanStartDate the 20th, every
                    // supply row whose CascadeRowID equals a RowId in that record's PPBomEntry
                    // gets ADsAdjDate the 20th.
                    DynamicObject adjustRow = dicBillRelation[parentKey];
                    foreach (DynamicObject item in lstRow)
                    {
                        //级联调整行，更新为T+提前/T+延后
                        item["ADsAdjDate"] = adjustRow.GetDynamicValue<DateTime>("APlanStartDate");
                    }
                }
            }
        }

        /// <summary>
        /// Redraws the five fields the calculation can change on every tree row, without rebuilding
        /// the grid.
        /// </summary>
        private void UpdateTreeEntryRow()
        {
            DynamicObjectCollection treeEntity = this.View.Model.DataObject["TreeEntity"] as DynamicObjectCollection;
            foreach (var row in treeEntity)
            {
                this.View.UpdateView("FAdjustQty", treeEntity.IndexOf(row));
                this.View.UpdateView("FAdjBizQty", treeEntity.IndexOf(row));
                this.View.UpdateView("FDsAdjDate", treeEntity.IndexOf(row));
                this.View.UpdateView("FNEWBASEYIELDQTY", treeEntity.IndexOf(row));
                this.View.UpdateView("FNEWYIELDQTY", treeEntity.IndexOf(row));
            }
        }

        /// <summary>
        /// 获取源单关联的第一个物料需求单返写BOM的XML信息
        /// </summary>
        /// <param name="parentBillInfo"></param>
        /// <param name="dicParentRowInfo">同一单据的所有行集合</param>
        /// <returns></returns>
        public string GetPPBomEditXml(OriBillInfo parentBillInfo, Dictionary<string, IGrouping<string, DynamicObject>> dicParentRowInfo)
        {
            // Returns the first non-blank PPBomAdjustObj among the rows of the same source entry.
            // If there is no group or all values are blank, the result is an empty string.
            string key = $"{parentBillInfo.FormID}_{parentBillInfo.InterID}_{parentBillInfo.EntryID}";
            string strRet = string.Empty;
            IGrouping<string, DynamicObject> lstDemandRow = null;
            if (dicParentRowInfo.TryGetValue(key, out lstDemandRow))
            {
                foreach (var item in lstDemandRow)
                {
                    string xmlString= item.GetDynamicValue<string>("PPBomAdjustObj");
                    if (!string.IsNullOrWhiteSpace(xmlString))
                    {
                        strRet = xmlString;  //把第一个调整的值，返回给新打开的界面
                        break;
                    }
                }
            }
            return strRet;
        }

        /// <summary>
        ///  设置源单关联的需求单的PPBom调整的XML数据
        /// </summary>
        /// <param name="parentBillInfo"></param>
        /// <param name="rowData">本行数据</param>
        /// <param name="xmlDataString">XML数据</param>
        /// <param name="dicParentRowInfo">同一单据的所有行集合</param>
        public void SetPPBomEditXml(OriBillInfo parentBillInfo, DynamicObject rowData, string xmlDataString, Dictionary<string, IGrouping<string, DynamicObject>> dicParentRowInfo)
        {
            // The returned XML is kept only on the row that opened the form. Other rows of the
            // same group are blanked, so GetPPBomEditXml later finds this value first.
            rowData["PPBomAdjustObj"] = xmlDataString; //将本行数据记录下来

            string key = $"{parentBillInfo.FormID}_{parentBillInfo.InterID}_{parentBillInfo.EntryID}";
            IGrouping<string, DynamicObject> lstDemandRow = null;
            if (dicParentRowInfo.TryGetValue(key, out lstDemandRow))
            {
                foreach (var item in lstDemandRow)
                {
                    if (!item.Equals(rowData))
                    {
                        item["PPBomAdjustObj"] = string.Empty; //清除其他的缓存值，以最新的数据为准
                    }
                }
            }
        }
        #endregion
        /// <summary>
        /// 加载数据
        /// </summary>
        public void ReloadData()
        {
            // Unlike Refresh, this keeps any links already cached and leaves both entries
            // untouched.
            List<OriBillInfo> rootBillInfo = this.GetRootBillInfo();
            if (ListUtils.IsEmpty(rootBillInfo))
            {
                return;
            }
            if (!dataMange.IsExistsReserveLinkData())
                this.dataMange.GetReserveLinkByBillInfo(rootBillInfo);
        }

        /// <summary>
        /// 刷新按钮事件
        /// </summary>
        public virtual void Refresh()
        {
            // The root bills must be read before the entries are deleted, because GetRootBillInfo
            // reads the tree entry. The cache is then cleared and refilled before
            // CascadeReserveTree rebuilds both entries from the same data manager.
            List<OriBillInfo> rootBillInfo = this.GetRootBillInfo();
            if (ListUtils.IsEmpty(rootBillInfo))
            {
                return;
            }
            this.dataMange.CleanCache();
            this.dataMange.GetReserveLinkByBillInfo(rootBillInfo);
            this.View.Model.DeleteEntryData("FAdjEntity");
            this.View.Model.DeleteEntryData("FTreeEntity");
            CascadeReserveTree cascadeTree = new CascadeReserveTree(this.View, this.dataMange);
            cascadeTree.FillCascadeEntry(rootBillInfo);
        }
        /// <summary>
        /// Rule callback for FAdjust; it hands the changed row to the update helper.
        /// </summary>
        protected void CascadeUpdateAdjustFildValue(DynamicObject dynamicObject, object dynamic)
        {
            this.cacadeUpdaetAction.CascadeUpdateAdjustFildValue(dynamicObject);
        }

        #region 私有方法
        /// <summary>
        /// Collects one OriBillInfo per Level 0 tree row from its related form, inter id and entry
        /// id. An empty tree gives an empty list, which callers treat as nothing to load.
        /// </summary>
        private List<OriBillInfo> GetRootBillInfo()
        {
            List<OriBillInfo> rootBillInfo = new List<OriBillInfo>();
            DynamicObjectCollection tranBill = this.View.Model.DataObject["TreeEntity"] as DynamicObjectCollection;
            foreach (var item in tranBill)
            {
                int level = item.GetDynamicValue<int>("Level");
                if (level == 0)
                {
                    string formId = item.GetDynamicValue<string>("RelationFormId_Id");
                    string tranInterId = item.GetDynamicValue<string>("RelationInterId");
                    string rootRowId = item.GetDynamicValue<string>("RelationEntryId");
                    OriBillInfo billInfo = new OriBillInfo(formId, tranInterId, rootRowId);
                    rootBillInfo.Add(billInfo);
                }
            }
            return rootBillInfo;
        }

        public virtual void ShowSelList()
        {
            // The selector receives the shared link cache and the system date before Execute, so
            // the rows it adds use the same data as the rest of the form.
            var selBillOject = this.GetSelBillObject();
            selBillOject.SetDicBillLinkCache(this.dataMange);
            selBillOject.SetSysDate(this.sysDate);
            selBillOject.Execute();
        }

        /// <summary>
        /// 根据单据类型获取下推单据是实体类
        /// </summary>
        /// <returns></returns>
        private AbstractCascadeSelBillBase GetSelBillObject()
        {
            // SelSoByCascade is the default. Three bill type ids, compared case-insensitively,
            // choose a different selector, and any other value keeps the default.
            AbstractCascadeSelBillBase selObject = new SelSoByCascade(this.View);
            string BillTypeid = this.View.Model.DataObject.GetDynamicValue<string>("FBillTypeID_Id");
            if (StringUtils.EqualsIgnoreCase(BillTypeid, "59f7e8a19956ce"))
            {
                selObject = new SelFoByascade(this.View);
            }
            else if (StringUtils.EqualsIgnoreCase(BillTypeid, "6046eadde4f054"))
            {
                selObject = new SelBill.SelMoByCascade(this.View);
            }
            else if (StringUtils.EqualsIgnoreCase(BillTypeid, "6046eaf7e4f0f4"))
            {
                selObject = new SelSubReqOrderByCascade(this.View);
            }
            return selObject;
        }

        private void DelTreeData(int rowIndex)
        {
            List<DynamicObject> lstAllTreeData = new List<DynamicObject>();
            // A negative index collects nothing, so the method returns without change.
            GetAllTreeData(rowIndex, ref lstAllTreeData);
            if (ListUtils.IsEmpty(lstAllTreeData))
            {
                return;
            }
            List<string> lstRowid = new List<string>();

            var treeEntry = this.View.Model.DataObject["TreeEntity"] as DynamicObjectCollection;
            // RowIds are recorded before removal so that adjustment rows pointing at any removed
            // row can be found afterwards. Seq is then renumbered so the grid shows no gaps.
            foreach (DynamicObject row in lstAllTreeData)
            {
                lstRowid.Add(row.GetDynamicValue<string>("RowId"));
                treeEntry.Remove(row);
            }
            this.RebuildIndex(treeEntry);
            this.View.UpdateView("FTreeEntity");
            //删除下面的的调整列，根据调整列中的RowId来判断
            this.DelAdjRowByTreeRowId(lstRowid);
        }

        //根据树行的RowId删除调整界面
        private void DelAdjRowByTreeRowId(List<string> lstRowid)
        {
            if (ListUtils.IsEmpty(lstRowid))
            {
                return;
            }
            DynamicObjectCollection adjEntity = this.View.Model.DataObject["AdjEntity"] as DynamicObjectCollection;
            if (ListUtils.IsEmpty(adjEntity))
            {
                return;
            }
            // Matches are gathered first and removed in a second pass, because removing from the
            // collection while enumerating it would throw.
            List<DynamicObject> lstDelRow = new List<DynamicObject>();
            foreach (var row in adjEntity)
            {
               string rowId = row.GetDynamicValue<string>("CascadeRowID");
                if (lstRowid.Contains(rowId))
                {
                    lstDelRow.Add(row);
                }
            }
            if (!ListUtils.IsEmpty(lstDelRow))
            {
                foreach (var row in lstDelRow)
                {
                    adjEntity.Remove(row);
                }
                RebuildIndex(adjEntity);
                this.View.UpdateView("FAdjEntity");
            }
        }

        /// <summary>
        /// 获取当前行数据与子行数据
        /// </summary>
        /// <param name="rowIndex"></param>
        /// <returns></returns>
        private void GetAllTreeData(int rowIndex, ref List<DynamicObject> lstAllTreeData)
        {
            // The list is shared by ref across the recursion. The current row is added once, even
            // when it was reached as a child.
            if (rowIndex < 0)
            {
                return;
            }
            DynamicObjectCollection treeEntry = this.View.Model.DataObject["TreeEntity"] as DynamicObjectCollection;
            DynamicObject currentRowData = treeEntry[rowIndex];
            if (!lstAllTreeData.Contains(currentRowData))
            {
                lstAllTreeData.Add(currentRowData);
            }            
           string rowId = currentRowData.GetDynamicValue<string>("RowId");
            string parentRowId = currentRowData.GetDynamicValue<string>("ParentRowId");
            foreach (var item in treeEntry)
            {
                if (lstAllTreeData.Contains(item))
                {
                    continue;
                }
                var itemRowId = item.GetDynamicValue<string>("RowId");
                var itemParentRowid = item.GetDynamicValue<string>("ParentRowId");
                // Collects the current row and its descendants only: a row is added if it is the
                // current row's child, and recursion follows downward. Rows already collected are
                // skipped, which stops cycles.
                if (itemParentRowid == rowId)
                {
                    lstAllTreeData.Add(item);
                    GetAllTreeData(treeEntry.IndexOf(item), ref lstAllTreeData);
                }
            }
        }

        private void ExpandTree()
        {
            TreeEntryGrid entryGrid = this.View.GetControl<TreeEntryGrid>("FTreeEntity");
            int rowCount = this.Model.GetEntryRowCount("FTreeEntity");
            // Each row is expanded one by one; with one row or none nothing is expanded.
            if (rowCount > 1)
            {
                for (int i = 0; i < rowCount; i++)
                {
                    entryGrid.ExpandedRow(i);
                }
            }

        }
        /// <summary>
        /// 清空分录数据
        /// </summary>
        private void CleanEntryData()
        {
            this.View.Model.DeleteEntryData("FAdjEntity");
            this.View.Model.DeleteEntryData("FTreeEntity");
        }

        /// <summary>
        /// 重新生成行号
        /// </summary>
        /// <param name="entryData"></param>
        private void RebuildIndex(IEnumerable<DynamicObject> entryData)
        {
            // Numbers rows from 1 in their current order; three remaining rows get Seq 1, 2 and 3.
            int i = 1;
            foreach (var item in entryData)
            {
                item["Seq"] = i;
                i++;
            }
        }

        /// <summary>
        /// Rejects a quantity below FinishQty: with 40 finished, 30 is refused and 40 is accepted.
        /// Rows below the top level are also refused when their parent's AdjustQty is 0. Top-level
        /// rows, and rows whose parent cannot be found, skip the parent check.
        /// </summary>
        private void ValidationUpdateQty(BeforeUpdateValueEventArgs e)
        {
            DynamicObjectCollection treeEntity = this.View.Model.DataObject["TreeEntity"] as DynamicObjectCollection;
            DynamicObject currRowData = treeEntity[e.Row];
            //调整后的数量
            decimal adjustQty = Convert.ToDecimal(e.Value);
            decimal finishQty = currRowData.GetDynamicValue<decimal>("FinishQty", 0);
            if (adjustQty < finishQty)
            {
                this.View.ShowErrMessage(ResManager.LoadKDString("调整后数量不能小于完成数量", "015098000037237", SubSystemType.MFG));
                e.Cancel = true;
                return;
            }

            int levle = currRowData.GetDynamicValue<int>("Level", default(int));
            //写上级的预留数量
            if (levle == 0) //当前层次级别为zerp
            {
                return;
            }
            string parentRowId = currRowData.GetDynamicValue<string>("ParentRowId");
            // The parent is found by matching ParentRowId to RowId in the tree entry.
            var parentRowInTree = treeEntity.FirstOrDefault(p => parentRowId.Equals(p.GetDynamicValue<string>("RowId")));
            if (parentRowInTree == null)
            {
                return;
            }
            decimal parentAdjustQty = parentRowInTree.GetDynamicValue<decimal>("AdjustQty", 0);
            if (parentAdjustQty == 0)
            {
                this.View.ShowErrMessage(ResManager.LoadKDString("上级单据的预留数量为0，不允许修改", "015098000037239", SubSystemType.MFG));
                e.Cancel = true;
                return;
            }

        }
        #endregion
    }
}
