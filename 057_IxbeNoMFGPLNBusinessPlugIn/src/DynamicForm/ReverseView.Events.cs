/*
 * Drives the reservation view's lifecycle. On initialize it registers value-changed rules and
 * reads the reserve option. It then builds the operation rows and starts network control for each
 * row, closing the form if any row fails to start. On load it gathers supply orgs and runs a
 * background supply query; the result fills the will-in cache, refreshes the BOM tree row and
 * expands every tree row. Edits to the actual supply quantity are checked before they apply, tbOK
 * either returns reserveViewDataSet or saves, and closing commits the network control results.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Kingdee.BOS;
using Kingdee.BOS.Core.DependencyRules;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.Core.NetworkCtrl;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG.Common;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.Core.MFG.PLN.ParamOption;
using IxbeNo.Core.MFG.Utils;
using IxbeNo.MFG.BusinessCommon.BillPlugIn;
using IxbeNo.MFG.Common.BusinessEntity.PLN;
using static IxbeNo.MFG.Common.BusinessEntity.PLN.ReserveViewDataView;
using IxbeNo.MFG.ServiceHelper;
using IxbeNo.MFG.ServiceHelper.PLN;
namespace IxbeNo.MFG.PLN.Business.PlugIn.DynamicForm
{
    /// <summary>
    /// 列表满足条件预留
    /// </summary>
    public partial class ReverseView : AbstractMFGDynamicFormPlugIn
    {
        /// <summary>
        /// 搜索物料和组织信息
        /// </summary>
        /// <param name="lstData"></param>
        private void GetMaterialAndOrg(IEnumerable<DynamicObject> lstData)
        {
            // Each material and demand org id is kept once via Distinct, with 0 as the fallback
            // value for rows lacking the field.
            lstMaterial = lstData.Select(p => p.GetDynamicObjectItemValue<long>("MaterialId_Id", 0)).Distinct().ToList();
            lstDemandOrg = lstData.Select(p => p.GetDynamicObjectItemValue<long>("DemandOrgId_Id", 0)).Distinct().ToList();
            // The values of demandSupplyMapDic are collections of supply org ids that OnLoad
            // flattens into one list for the supply query.
            demandSupplyMapDic = ReserveViewServiceHelper.GetSupplyOrgByBizRelation(this.View.Context, lstDemandOrg);
        }

        /// <summary>
        /// 判断物料是否存在多替代
        /// </summary>
        /// <param name="bomTreeData">当前行BOM明细数据</param>
        /// <returns>不存在返回false，默认返回false</returns>
        private bool IsMulSub(DynamicObject bomTreeData)
        {
            // Only material type "3" flagged MulReplace yields true; type "1" with MulReplace true
            // still returns false, and a missing MaterialType falls back to "1".
            bool isMulSub = false;
            // 物料属性
            string materialType = bomTreeData.GetDynamicObjectItemValue<string>("MaterialType", "1");
            // 是否多替代
            bool isMulReplace = bomTreeData.GetDynamicObjectItemValue<bool>("MulReplace", false);
            if (materialType == "3")
            {
                if(isMulReplace == true)
                {
                    isMulSub = true;
                }
            }
            return isMulSub;
        }

        /// <summary>
        /// 缓存多层用料清单信息
        /// </summary>
        /// <param name="bomExpandResult"></param>
        private void CreateBomCache(DynamicObjectCollection bomExpandResult)
        {
            // 缓存物料清单信息
            var bomIds = bomExpandResult.Where(p => Convert.ToInt64(p["BomId_Id"]) > 0).Select(p => p["BomId_Id"]).ToArray();
            // When no row has a positive BomId_Id, the method returns without loading, so bomCahce
            // keeps whatever it held before.
            if (ListUtils.IsEmpty(bomIds))
            {
                return;
            }

            // The BOM business info is narrowed to the FYIELDRATE field, so the loaded BOM objects
            // carry that reduced field set.
            var bomBusinessInfo = GetBomMetaData.BusinessInfo.GetSubBusinessInfo(new List<string> { "FYIELDRATE" });
            var dyns = MFGServiceHelper.LoadWithCache(Context, bomIds, bomBusinessInfo.GetDynamicObjectType());

            // The whole cache is replaced, keyed by each loaded BOM's Id.
            this.bomCahce = dyns.ToDictionary(p => Convert.ToInt64(p["Id"]));
        }

        /// <summary>
        /// 从缓存中获取多层用料清单
        /// </summary>
        /// <param name="bomId"></param>
        /// <returns></returns>
        private DynamicObject GetBomFromCache(long bomId)
        {
            DynamicObject bom = null;
            // On a cache miss the single BOM is loaded and stored even when FirstOrDefault gives
            // null, so later lookups of that id return null without reloading.
            if (!this.bomCahce.TryGetValue(bomId, out bom))
            {
                var bomBusinessInfo = GetBomMetaData.BusinessInfo.GetSubBusinessInfo(new List<string> { "FYIELDRATE" });
                // 缓存中没有则重新加载
                bom = MFGServiceHelper.LoadWithCache(Context, new object[] { bomId }, bomBusinessInfo.GetDynamicObjectType()).FirstOrDefault();
                this.bomCahce[bomId] = bom;
            }
            return bom;
        }

        /// <summary>
        /// BOM展开结果
        /// </summary>
        private List<DynamicObject> BomExpandResult { get; set; }

        /// <summary>
        /// Filled by StartNetworkCtrl and passed to CommitNetworkCtrl in BeforeClosed; it is not
        /// assigned when no matching network control configuration exists.
        /// </summary>
        public List<NetworkCtrlResult> NetworkCtrlResults { get; set; }

        // 多层用料清单元数据
        public FormMetadata GetBomMetaData
        {
            get
            {
                // ENG_BOM metadata is loaded once per plugin instance and reused by both BOM cache
                // methods.
                if (bomMetaData == null)
                {
                    bomMetaData = (FormMetadata)MetaDataServiceHelper.Load(this.View.Context, "ENG_BOM", true);
                }
                return bomMetaData;
            }
        }

        public Entity GetDemandEntity
        {
            get
            {
                if (demandEntity == null)
                {
                    // FTopEntity holds the demand rows; the lookup is cached after the first
                    // access.
                    demandEntity = this.View.BusinessInfo.GetEntity("FTopEntity");
                }
                return demandEntity;
            }
        }

        public Entity GetSupplyEntity
        {
            get
            {
                if (supplyEntity == null)
                {
                    // FBottomSubEntity holds the supply rows edited through FChoose and
                    // FBASEACTSUPPLYQTY; the lookup is cached after the first access.
                    supplyEntity = this.View.BusinessInfo.GetEntity("FBottomSubEntity");
                }
                return supplyEntity;
            }
        }

        public Entity GetBomTreeEntity
        {
            get
            {
                if (bomEntry == null)
                {
                    // FBomEntity is the tree entry expanded by ExpandTree and clicked in
                    // EntityRowClick.
                    bomEntry = this.View.BusinessInfo.GetEntity("FBomEntity");
                }
                return bomEntry;
            }
        }

        /// <summary>
        /// 界面初始化"
        /// </summary>
        /// <param name="e">事件参数"/></param>
        public override void OnInitialize(InitializeEventArgs e)
        {
            base.OnInitialize(e);

            // 选中行的规则
            View.RuleContainer.AddPluginRule(
                "FBottomSubEntity", 
                RaiseEventType.ValueChanged, 
                new Action<DynamicObject, object>(ResetSupplyQty), 
                new string[] { "FChoose" });
            // 实发预留数量改变
            View.RuleContainer.AddPluginRule(
                "FBottomSubEntity",
                RaiseEventType.ValueChanged,
                new Action<DynamicObject, object>(SetReserveQty),
                new string[] { "FBASEACTSUPPLYQTY" });
            // Toggling FChkShowLessLink on the header runs ShowLessLinkChange.
            View.RuleContainer.AddPluginRule(
                "FBillHead",
                RaiseEventType.ValueChanged,
                new Action<DynamicObject, object>(ShowLessLinkChange),
                new string[] { "FChkShowLessLink" });
            
            // InitViewData reads reserveOption.OperationBillInfo and builds OPerationData, which
            // StartNetworkCtrl consumes below, so this sequence must be kept.
            GetReserveOption();
            this.InitViewData();

            // A value of 1 lets IsCancelUpateSupplyQty accept reductions directly; 0 rejects
            // totals above the parent demand. The default is 0 when the parameter is absent.
            this.overReservePermit = MFGServiceHelper.GetMfgCommonParamByMeta<int>(this.Context,
                "MFG_COMMONPARAMSET", "RESERVEPARAMSET", "OverReservePermit", 0);
            StartNetworkCtrl(Context, OPerationData);
            // Without network control results there is nothing to report, and the view opens
            // normally.
            if (ListUtils.IsEmpty(NetworkCtrlResults))
                return;
            // Only rows whose network control failed to start are turned into messages.
            var netWorkList = NetworkCtrlResults.Where(w => !w.StartSuccess).ToList();
            var statusResSet = new OperateResultCollection();
            foreach (var item in netWorkList)
            {
                statusResSet.Add(new OperateResult()
                {
                    Name = item.ObjectName,
                    Message = item.Message,
                    SuccessStatus = false,
                    PKValue = item.InterID,
                    MessageType = MessageType.Prompt
                });
            }
            // One failure is shown as a notice on the parent form; several are shown together as a
            // batch operation result.
            if (!ListUtils.IsEmpty(statusResSet))
            {
                // 有一行数据，弹系统提示；有多行数据，弹操作结果。
                if (statusResSet.Count == 1)
                {
                    this.View.ParentFormView.ShowMessage(statusResSet.FirstOrDefault().Message, MessageBoxType.Notice);
                }
                else
                {
                    View.ParentFormView.ShowOperateResult(statusResSet, "BOS_BatchTips");
                }
                // isConflict makes OnLoad skip all loading, because the view is being closed.
                isConflict = true;
                this.View.Close();
            }
        }

        /// <summary>
        /// 绑定数据
        /// </summary>
        /// <param name="e">事件参数"/></param>
        public override void OnLoad(EventArgs e)
        {
            if (isConflict)
            {
                return;
            }
            base.OnLoad(e);
            // Without operation rows there is nothing to fill or query.
            if (ListUtils.IsEmpty(OPerationData))
            {
                return;
            }

            FillTreeFactoryMethod();

            // 获取需求组织关系
            var lstSupplyOrgId = new List<long>();
            // Supply org ids are concatenated without Distinct, so an org shared by two demand
            // orgs appears twice.
            foreach (var item in demandSupplyMapDic)
            {
                lstSupplyOrgId.AddRange(item.Value);
            }
            // 设置展示物料列表
            this.GetSupplyData(this.lstMaterial, this.lstDemandOrg, lstSupplyOrgId);

        }

        /// <summary>
        /// 将行数据转换为即将预留计划
        /// </summary>
        /// <param name="lstWillInBillDataCache"></param>
        public void SetWillInBillDataCache(List<BottomSubEntity> lstWillInBillDataCache)
        {
            this.WillInBillDataCache = lstWillInBillDataCache;
            // The key joins form id, inter id and entry id with "|", e.g. "F|10|20"; when several
            // rows share a key, only the first is kept.
            this.dictWillInBillDataCache = lstWillInBillDataCache.GroupBy(g => $"{g.SupplyFormID_Id}|{g.SupplyInterID}|{g.SupplyEntryId}")
                                                                  .ToDictionary(d => d.Key, v => v.First());
        }

        /// <summary>
        /// 后台获取供给数据
        /// </summary>
        /// <param name="lstMaterialId"></param>
        /// <param name="lstDemandOrgId"></param>
        /// <param name="lstSupplyOrgId"></param>
        private void GetSupplyData(List<long> lstMaterialId, List<long> lstDemandOrgId, List<long> lstSupplyOrgId, int treeRowIndex = 0)
        {
            // The remote GetSupplyData call runs through a task proxy under a loading form, with
            // the proxy's TaskId placed in the option variables.
            TaskProxyItem taskProxy = new TaskProxyItem();
            GetSupplyBillListOption supplyOption = new GetSupplyBillListOption();
            supplyOption.Option.SetVariableValue("taskId", taskProxy.TaskId);
            taskProxy.Parameters = (new List<object>() { Context, lstMaterialId, lstDemandOrgId, lstSupplyOrgId, supplyOption }).ToArray();
            taskProxy.ClassName = "IxbeNo.MFG.PLN.App.Core.MrpDSDataService,IxbeNo.MFG.PLN.App.Core";
            taskProxy.MethodName = "GetSupplyData";
            // A FuncResult that is not a DynamicObject reaches SetShowItems as null, which leaves
            // the will-in cache empty.
            FormUtils.ShowLoadingForm(this.View, taskProxy, null, true, 
                (result) => { this.SetShowItems(result.FuncResult as DynamicObject, treeRowIndex); });
        }

        /// <summary>
        /// 设置需求数据并展开
        /// </summary>
        /// <param name="dynamicObject"></param>
        private void SetShowItems(DynamicObject dynamicObject, int treeRowIndex)
        {
            // Data must be filled first, because ExpandTree only expands rows that already exist
            // in FBomEntity.
            SetWillInData(dynamicObject, treeRowIndex);
            ExpandTree();

        }

        /// <summary>
        /// 设置即将预留的计划
        /// </summary>
        /// <param name="mrpCalBill"></param>
        private void SetWillInData(DynamicObject mrpCalBill, int treeRowIndex)
        {
            // 缓存起来所有的，显示在表格的数据
            this.WillInBillDataCache = new List<BottomSubEntity>();
            // With a null result the cache stays an empty list, and neither the tree row refresh
            // nor the lookup dictionary runs.
            if (mrpCalBill != null)
            {
                this.WillInBillDataCache = ConvertWillInBillToSupplyRows(mrpCalBill);

                // 先将对应的物料等信息给展示出来
                var supplyDynamicObjectList = this.WillInBillDataCache.Select(P => P.DataEntity).ToList();
                if (!ListUtils.IsEmpty(supplyDynamicObjectList))
                {
                    // Reference fields on the supply rows are loaded first, so the plan dimension
                    // can read material, auxiliary property, BOM and MTO values.
                    DBServiceHelper.LoadReferenceObject(
                        this.View.Context,
                        supplyDynamicObjectList.ToArray(),
                        this.GetSupplyEntity.DynamicObjectType,
                        false);

                    // 获取计算公式的计划维度
                    var supplyPlanKeys = MFGServiceHelper.GetPlanDimensionString(
                        this.View.Context,
                        "SupplyMaterialID",
                        "SupplyAuxproID",
                        "SupplyBomID",
                        "SupplyMtoNO",
                        supplyDynamicObjectList);
                    // Each row gets its computed plan dimension string in SupplyPlanKey.
                    foreach (var item in supplyPlanKeys)
                    {
                        item.Key["SupplyPlanKey"] = item.Value;
                    }
                }

                // The clicked-row refresh runs for the requested tree row before the keyed
                // dictionary is rebuilt from the same list.
                this.BomTreeClickRowChange(treeRowIndex);

                this.SetWillInBillDataCache(this.WillInBillDataCache);
            }
        }

        /// <summary>
        /// 展开表格
        /// </summary>
        private void ExpandTree()
        {
            TreeEntryGrid treeEntry = this.View.GetControl<TreeEntryGrid>("FBomEntity");
            int entryRowCount = this.View.Model.GetEntryRowCount("FBomEntity");
            // Every tree row index from 0 to count - 1 is expanded, so the whole BOM tree shows
            // open.
            for (int entryRowIndex = 0; entryRowIndex < entryRowCount; entryRowIndex++)
            {
                treeEntry.ExpandedRow(entryRowIndex);
            }
        }

        /// <summary>
        /// 工具栏单击
        /// </summary>
        /// <param name="e"></param>
        public override void BarItemClick(BarItemClickEventArgs e)
        {
            base.BarItemClick(e);
            switch (e.BarItemKey)
            {
                case "tbOK":
                    // isClickOk blocks a second tbOK click while one is being processed; it is
                    // reset after the branch completes.
                    if (!isClickOk)
                    {
                        this.isClickOk = true;
                        // ReturnType "0" hands reserveViewDataSet back to the parent and closes
                        // without saving.
                        if (this.reserveOption.ReturnType.Equals("0"))
                        {
                            // 预留计算返回，返回新预留集合的数据包
                            this.View.ReturnToParentWindow(reserveViewDataSet);
                            this.View.Close();
                        }
                        else
                        {
                            // The edits of the last selected tree row are written to the
                            // dictionary, and the sub and child demand quantities are cascaded
                            // before saving, so that row is not lost.
                            if (!string.IsNullOrWhiteSpace(this.lastBomTreeRowId))
                            {
                                this.SetViewDataToDic(this.lastBomTreeRowId);
                                this.CascadeUpdateSubQty(this.lastBomTreeRowId);
                                this.CascadeUpdateChildDemandQty(this.lastBomTreeRowId);
                            }
                            var dynamicData = this.View.Model.GetEntityDataObject(this.GetBomTreeEntity).ToList();
                            var result = this.SaveViewData(dynamicData, false);
                            // The view closes only when SaveViewData returns true; otherwise it
                            // stays open.
                            if (result)
                            {
                                this.View.Close();
                            }
                        }
                        this.isClickOk = false;
                    }
                    break;
                default:
                    break;
            }
        }

        public override void EntityRowClick(EntityRowClickEventArgs e)
        {
            base.EntityRowClick(e);

            // Only clicks on the BOM tree refresh the supply rows shown for the selected node.
            if (StringUtils.EqualsIgnoreCase(e.Key, "FBomEntity"))
            {
                this.BomTreeClickRowChange(e.Row);
            }
        }

        public override void BeforeUpdateValue(BeforeUpdateValueEventArgs e)
        {
            base.BeforeUpdateValue(e);
            if(StringUtils.EqualsIgnoreCase(e.Key, "FBASEACTSUPPLYQTY"))
            {
                // The edit is cancelled whenever IsCancelUpateSupplyQty returns true, so the cell
                // keeps its old value.
                e.Cancel = IsCancelUpateSupplyQty(e.Row, e.Value);
            }
        }

        public override void BeforeClosed(BeforeClosedEventArgs e)
        {
            base.BeforeClosed(e);
            // Commits the network control started in OnInitialize, passing the results list as it
            // stands.
            CommitNetworkCtrl(Context, NetworkCtrlResults);
        }

        /// <summary>
        /// 是否不允更新预留数量,不允许更新返回true
        /// </summary>
        /// <param name="rowIndex"></param>
        /// <param name="newValue"></param>
        /// <returns></returns>
        private bool IsCancelUpateSupplyQty(int rowIndex, object newValue)
        {
            decimal currentInput = Convert.ToDecimal(newValue);
            DynamicObjectCollection currentSupplyData = this.View.Model.GetEntityDataObject(this.GetSupplyEntity);
            var supplyRow = currentSupplyData[rowIndex];
            var supply = new BottomSubEntity(supplyRow);

            // Input above the row's base supply quantity is always rejected; e.g. supply 100 and
            // input 120 cancels.
            if (supply.BaseSupplyQty < currentInput)
            {
                return true;
            }

            var oldValue = supply.BaseActSupplyQty;
            // With over-reserve permitted, a reduction applies directly; e.g. old 50 and input 30
            // passes 20 with the true flag.
            if(currentInput <= oldValue & this.overReservePermit == 1)
            {
                // 如果是减少预留数量, 并且为允许过量预留不做处理
                decimal updatedSupplyRowQty = oldValue - currentInput;

                // 最终更新的订单与物料的数量,原数量也需要更新
                this.UpdateOriSupplyRowQty(supply, updatedSupplyRowQty, true);
                return false;
            }

            // 当前更新的差值应加回父级的数量进行验算
            decimal chooseChildOldQty = currentInput - oldValue;

            // 所有子级的需求
            var childList = currentSupplyData.Where(p => p.GetDynamicObjectItemValue<bool>("choose", false)).ToList();
            // 包含正在修改的子项下发量
            decimal serverChoosedQty = childList.Sum(p => p.GetDynamicObjectItemValue<decimal>("BaseActSupplyQty", 0)) + chooseChildOldQty;
            // 父级需求
            var parentDemand = supplyRow.Parent as DynamicObject;
            // The parent is the demand row that owns this supply row; e.g. a BaseQty of 70 against
            // 80 with overReservePermit 0 cancels the edit.
            decimal parentDemandQty = parentDemand.GetDynamicObjectItemValue<decimal>("BaseQty", 0);
            if (parentDemandQty < serverChoosedQty && this.overReservePermit == 0)
            {
                // 父级小于子级需求并且不允许过量,不允许更新
                return true;
            }
            // 子级总需求小于等于父级需求
            // 更新原始数据中的对应行的预留数量
            this.UpdateOriSupplyRowQty(supply, chooseChildOldQty, false);
            // The signed difference is passed with the false flag, unlike the reduction path
            // above, which passes the amount removed.
            return false;
        }

        /// <summary>
        /// 初始化传入参数
        /// </summary>
        private void InitViewData()
        {
            // Without operation bill info, OPerationData, the reserve links and the form flags are
            // not set here.
            if(ListUtils.IsEmpty(this.reserveOption.OperationBillInfo))
            {
                return;
            }
            // The keys are order forms and the values are their production BOM forms; isPPbom is
            // set when the current form matches either side.
            this.ppbomFormIds["PRD_MO"] = "PRD_PPBOM";
            this.ppbomFormIds["SUB_SUBREQORDER"] = "SUB_PPBOM";
            this.GetDemandFormId();
            this.OPerationData = GetBillDataByBillInfo(this.reserveOption.OperationBillInfo, this.reserveOption.OperationEntryKey);
            this.reserveLinkCache = this.GetReserveLink(this.reserveOption.OperationBillInfo);
            string formId = this.reserveOption.OperationBillBusinessInfo.GetForm().Id;
            if (this.ppbomFormIds.Keys.Contains(formId) || this.ppbomFormIds.Values.Contains(formId))
            {
                this.isPPbom = true;
            }

            // The match is case-insensitive, so "sal_saleorder" also sets isForecastOrSale.
            if (StringUtils.EqualsIgnoreCase(formId, "PLN_FORECAST") ||
                StringUtils.EqualsIgnoreCase(formId, "SAL_SaleOrder"))
            {
                this.isForecastOrSale = true;
            }
        }

        /// <summary>
        /// 需要预留进入网控 InterID-分录ID
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="listBillInfo"></param>
        private void StartNetworkCtrl(Context ctx, List<DynamicObject> listBillInfo)
        {
            var formId = this.reserveOption.OperationBillBusinessInfo.GetForm().Id;
            
            // The single quotes in the form id are doubled, so it stays inside the quoted literal
            // of the filter.
            var netCtrlTypeList = string.Format(" FMetaObjectID = '{0}' and FoperationID = '{1}' and ftype = {2} and FStart = '1' ",
                       (formId ?? string.Empty).Replace("'", "''"), "Reserve", 6);
            // Only the first matching network control configuration is used; when there is none,
            // the method returns and NetworkCtrlResults is left unchanged.
            var networkServers = NetworkCtrlServiceHelper.GetNetCtrlList(ctx, netCtrlTypeList).FirstOrDefault();
            if (ObjectUtils.IsNullOrEmpty(networkServers))
                return;

            Form formData = this.reserveOption.OperationBillBusinessInfo.GetForm();

            List<NetWorkRunTimeParam> netWorkRunTimeParams = new List<NetWorkRunTimeParam>();
            foreach (var b in listBillInfo)
            {
                NetWorkRunTimeParam netWorkRunTimeParam = new NetWorkRunTimeParam();
                netWorkRunTimeParam.BillName = formData.Name;
                // The lock id is "interId-entryId", e.g. "100-5", so each entry of the same bill
                // is controlled separately.
                netWorkRunTimeParam.InterID = b.GetDynamicValue<string>("RelationInterId") + "-" + b.GetDynamicValue<string>("RelationEntryId");
                // The description joins bill name, bill number, entry sequence and the localized
                // operation text with "-".
                netWorkRunTimeParam.OperationDesc = netWorkRunTimeParam.BillName + "-" + b.GetDynamicValue<string>("RelationBillNo") + "-" + b.GetDynamicValue<string>("RelationEntrySeq") + "-" + ResManager.LoadKDString("预留创建", "015098000021307", SubSystemType.MFG);
                netWorkRunTimeParam.OperationName = new LocaleValue(ResManager.LoadKDString("预留创建", "015098000021307", SubSystemType.MFG), Context.UserLocale.LCID);
                netWorkRunTimeParams.Add(netWorkRunTimeParam);
            }
            NetworkCtrlResults = NetworkCtrlServiceHelper.BatchBeginNetCtrl(ctx, networkServers, netWorkRunTimeParams, false);
        }

        /// <summary>
        /// 需要预留进入网控 提交网控
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="NetworkCtrlResults"></param>
        protected virtual void CommitNetworkCtrl(Context ctx, List<NetworkCtrlResult> NetworkCtrlResults)
        {
            // Commits every result passed in, releasing the network control started for the
            // reserved rows.
            NetworkCtrlServiceHelper.BatchCommitNetCtrl(ctx, NetworkCtrlResults);
        }
    }
}
