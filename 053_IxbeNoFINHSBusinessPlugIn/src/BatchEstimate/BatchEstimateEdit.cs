/*
 * Maintains a batch estimate bill whose header holds an accounting system, an accounting
 * organization and an accounting policy, and whose material entry (FEntity) gives each row expense
 * sub-rows (FSubEntity). New bills take their header IDs from the parent form's custom parameters,
 * with fallbacks. Base-data lookups on the bill are limited by filters from GetFilter. Toolbar
 * buttons run background service methods that append materials to the entry, and a modal form
 * picks bill types that BeforeDoOperation passes to the BatchModifyByBillType operation through
 * BillTypes. HideTab sets IsHideTab from the policy, and BeforeSave reads it to decide whether
 * each row's price must equal the sum of its expense prices.
 */
using Kingdee.BOS;
using Kingdee.BOS.Core.Bill.PlugIn;
using Kingdee.BOS.Core.Bill.PlugIn.Args;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.List.PlugIn.Args;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using IxbeNo.Core.MFG.Common;
using IxbeNo.Core.MFG.Utils;
using IxbeNo.FIN.Core;
using IxbeNo.FIN.Core.Util;
using IxbeNo.FIN.HS.Common.BusinessEntity;
using IxbeNo.FIN.HS.Common.Core.ExchangeQuerier;
using IxbeNo.FIN.ServiceHelper;
using IxbeNo.FIN.ServiceHelper.RptManagement;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text;

namespace IxbeNo.FIN.HS.Business.PlugIn.BatchEstimate
{
    // 批量暂估单表单插件
    [Description("零成本批量维护表单插件")]
    public class BatchEstimateEdit : AbstractBillPlugIn
    {
        /// <summary>
        /// Cache behind DefMaterExpenseID, where 0 means not loaded yet; if the service itself
        /// returns 0, every later read queries the service again.
        /// </summary>
        private long defMaterExpenseID = 0;

        /// <summary>
        /// Written only by HideTab and read by BeforeSave; it stays false, so the price check runs,
        /// until HideTab finds the policy does not cost by expense item.
        /// </summary>
        private bool IsHideTab { get; set; }

        /// <summary>
        /// Reads and writes the header field directly, so every get reflects the current model
        /// value rather than a cached copy.
        /// </summary>
        protected long AcctgSystemID
        {
            get
            {
                return this.View.Model.GetBaseDataID("FACCTGSYSTEMID");
            }
            private set
            {
                this.View.Model.SetValue("FACCTGSYSTEMID", value);
            }
        }

        protected long AcctgOrgID
        {
            get
            {
                return this.View.Model.GetBaseDataID("FACCTGORGID");
            }
            private set
            {
                this.View.Model.SetValue("FACCTGORGID", value);
            }
        }

        protected long AcctPolicyID
        {
            get
            {
                return this.View.Model.GetBaseDataID("FACCTPOLICYID");
            }
            private set
            {
                this.View.Model.SetValue("FACCTPOLICYID", value);
            }
        }

        /// <summary>
        /// Holds the ReturnData of the bill-type form opened by BatchUpdateByBillType, and is
        /// handed to the BatchModifyByBillType operation in BeforeDoOperation.
        /// </summary>
        protected object BillTypes
        {
            get; set;
        }

        protected long CurrencyID
        {
            get
            {
                long baseDataID = this.View.Model.GetBaseDataID("FCURRENCYID");
                return baseDataID;
            }
        }

        /// <summary>
        /// Set by CopyData so BeforeBindData leaves a copied bill's header values alone.
        /// </summary>
        protected bool IsCopyBill { get; private set; }
        /// <summary>
        /// 默认物料费用ID
        /// </summary>
        protected long DefMaterExpenseID
        {
            get
            {
                // Zero is the not-loaded marker, so the lookup runs on first use and only the
                // first nonzero result is kept.
                if (defMaterExpenseID == 0)
                {
                    defMaterExpenseID = CommonServiceHelper.GetDefaultMaterialExpenseID(this.Context);
                }
                return defMaterExpenseID;
            }
        }

        #region 表单事件

        public override void BeforeBindData(EventArgs e)
        {
            base.BeforeBindData(e);
            // Defaults are applied only to a fresh new bill; edited, viewed and copied bills keep
            // whatever values they already carry.
            if (this.View.OpenParameter.Status == OperationStatus.ADDNEW && !IsCopyBill)
            {
                // Without a parent form none of the defaults below are set, not even the default
                // accounting system.
                if (this.View.ParentFormView == null)
                {
                    return;
                }

                // 如果是新增单据，那么取母单的默认会计核算体系、默认核算组织
                this.AcctgSystemID = this.View.ParentFormView.OpenParameter.GetCustomParameter<long>("FAcctgSystemId");
                this.AcctgOrgID = this.View.ParentFormView.OpenParameter.GetCustomParameter<long>("FAcctgOrgId");

                // A parent that passed no system (GetCustomParameter giving 0) falls back to the
                // service's default accounting system.
                if (this.AcctgSystemID == 0)
                {
                    this.AcctgSystemID = CommonServiceHelper.GetDefaultAccountSystemID(this.Context);
                }

                // 核算管理期分为：标准版（对应的账簿是统一账簿）和高级版（对应的账簿是单组织账簿）
                // 根据核算体系找账簿，但是高级版账簿账簿可以有多个（1：N），所以需要核算组织来过滤账簿

                // 只有标准版才设默认核算组织为所登录的组织
                if (AcctgOrgID == 0 && this.Context.IsStandardEdition())
                {
                    AcctgOrgID = this.Context.CurrentOrganizationInfo.ID;
                }

                // 不管标准版还是高级版，如果核算组织不为空，则取出核算组织账簿的会计政策
                // 由于单据上默认带出了会计政策，所以不需要弹出设置账簿默认信息的界面
                if (this.AcctgOrgID > 0)
                {
                    // The policy comes from the parent's parameter as given and is not checked
                    // against the chosen organization here.
                    this.AcctPolicyID = this.View.ParentFormView.OpenParameter.GetCustomParameter<long>("FacctgPolicId");
                }
            }
        }

        /// <summary>
        /// Runs when a base-data value is typed as a number; an empty filter from GetFilter means a
        /// prerequisite header value is missing (GetFilter has already shown a message), so the
        /// entry is cancelled. Example: typing a material number while the policy is 0 shows the
        /// policy message and sets e.Cancel.
        /// </summary>
        public override void BeforeSetItemValueByNumber(BeforeSetItemValueByNumberArgs e)
        {
            base.BeforeSetItemValueByNumber(e);

            // 根据编码设置辅助资料的值时，增加核算方案的过滤
            string filter = GetFilter(e.BaseDataFieldKey.ToUpperInvariant(), e.Row);
            if (string.IsNullOrEmpty(filter))
            {
                // 阻止继续执行
                e.Cancel = true;
            }
            else
            {
                e.Filter = filter;
            }

            // Applies to materials only; other fields keep the default IsShowUsed.
            if (e.BaseDataFieldKey.ToUpperInvariant() == "FMATERIALID")
            {
                // false时，物料会计属性过滤支持已禁用物料
                e.IsShowUsed = false;
            }
        }

        public override void AfterBindData(EventArgs e)
        {
            base.AfterBindData(e);
            // The tab is set only for existing bills here; on a new bill it keeps its designed
            // visibility until the policy field changes and DataChanged calls HideTab.
            if (this.View.OpenParameter.Status == OperationStatus.EDIT || this.View.OpenParameter.Status == OperationStatus.VIEW)
            {
                //按照会计政策中的设置，是否按照费用项目直接核算维护显示和隐藏Tab页
                this.HideTab();
            }
            // Passes the system and organization keys to FinUtil.FINStdLockField after every bind,
            // whatever the form status.
            FinUtil.FINStdLockField(this.View, new string[]
                {
                    "FACCTGSYSTEMID",
                    "FACCTGORGID"
                });
        }

        public override void CopyData(CopyDataEventArgs e)
        {
            base.CopyData(e);
            this.IsCopyBill = true;
        }

        /// <summary>
        /// Same filter rule as BeforeSetItemValueByNumber but for the F7 selection list: an empty
        /// filter cancels opening the list.
        /// </summary>
        public override void BeforeF7Select(BeforeF7SelectEventArgs e)
        {
            // F7选择时，增加数据过滤
            string filter = GetFilter(e.FieldKey.ToUpperInvariant(), e.Row);

            if (string.IsNullOrEmpty(filter))
            {
                e.Cancel = true;
            }
            else
            {
                e.ListFilterParameter.Filter = filter;
            }

            if (e.FieldKey.ToUpperInvariant() == "FMATERIALID")
            {
                // Material selection also gets CommonBusinessUtils.UseMutiOrg with the current
                // system and organization before used-state display is turned off.
                CommonBusinessUtils.UseMutiOrg(this.Context, this.AcctgSystemID, this.AcctgOrgID, e, e.FieldKey);
                e.IsShowUsed = false;
            }
        }

        /// <summary>
        /// 单据操作执行后
        /// </summary>
        /// <param name="e"></param>
        public override void AfterDoOperation(AfterDoOperationEventArgs e)
        {
            base.AfterDoOperation(e);
            // Operation codes are compared in upper case, so either spelling of the two batch
            // operations triggers the license check and message display.
            if (e.Operation.Operation.ToUpperInvariant() == "BATCHUPDATECOST" || e.Operation.Operation.ToUpperInvariant() == "BATCHMODIFYBYBILLTYPE")
            {
                // 授权方式为活跃用户数，服务器重启授权失效，需要加验证
                Kingdee.BOS.VerificationHelper.Verifiers.LicenseVerifier.CheckViewOnlyOperation(Context, ResManager.LoadKDString("业务操作", "003043030051321", SubSystemType.FIN));
                e.OperationResult.IsShowMessage = true;
            }
        }

        public override void BeforeDoOperation(BeforeDoOperationEventArgs e)
        {
            base.BeforeDoOperation(e);
            // BillTypes must already be set by the BatchUpdateByBillType callback; the service
            // side reads it as the "billTypes" option variable.
            if(e.Operation.FormOperation.Operation.ToUpperInvariant() == "BATCHMODIFYBYBILLTYPE")
            {
                e.Option.SetVariableValue("billTypes", this.BillTypes);
            }
        }

        /// <summary>
        /// 分录工具条菜单项被点击
        /// </summary>
        /// <param name="e"></param>
        public override void EntryBarItemClick(BarItemClickEventArgs e)
        {
            base.EntryBarItemClick(e);
            
            switch (e.BarItemKey.ToUpperInvariant())
            {
                case "TBBYINSTOCK":
                    // Each ID is 0 when unset and positive otherwise, so the product is 0 exactly
                    // when any of the three is missing. Example: system 1, organization 100,
                    // policy 0 gives 0 and only the notice is shown.
                    if (this.AcctgSystemID * this.AcctgOrgID * this.AcctPolicyID == 0)
                    {
                        this.View.ShowMessage(ResManager.LoadKDString("请先选择核算体系组织会计政策！", "003043000023665", SubSystemType.FIN), MessageBoxType.Notice);
                        return;
                    }
                    // Appends materials found by the background service; see
                    // GetZeroCostMaterialByInStock.
                    this.GetZeroCostMaterialByInStock();
                    break;
                case "TBBYOUTINSTOCKSEQ":
                    if (this.AcctgSystemID * this.AcctgOrgID * this.AcctPolicyID == 0)
                    {
                        this.View.ShowMessage(ResManager.LoadKDString("请先选择核算体系组织会计政策！", "003043000023665", SubSystemType.FIN), MessageBoxType.Notice);
                        return;
                    }
                    // Same precondition as above, but the service method also drops an empty first
                    // row; see GetZeroCostMaterialByOutInStockSeq.
                    this.GetZeroCostMaterialByOutInStockSeq();
                    break;
            }
        }

        public override void AfterBarItemClick(AfterBarItemClickEventArgs e)
        {
            base.AfterBarItemClick(e);
            // Handled after the click rather than in EntryBarItemClick; it opens the bill-type
            // form rather than calling a service.
            if (e.BarItemKey.ToUpperInvariant() == "TBBATCHMODIFY")
            {
                this.BatchUpdateByBillType();
            }
        }

        public override void DataChanged(DataChangedEventArgs e)
        {
            switch (e.Field.Key.ToUpperInvariant())
            {
                case "FACCTPOLICYID":
                    // Re-evaluates whether the policy costs by expense item, which also resets
                    // IsHideTab for BeforeSave.
                    this.HideTab();
                    break;
                case "FACCTGSYSTEMID":
                    {
                        // In a multi-organization setup that is not the standard edition the
                        // organization is cleared, so the user must choose one under the new
                        // system; otherwise an empty organization falls back to the login
                        // organization.
                        if (this.Context.IsMultiOrg && !this.Context.IsStandardEdition())
                        {
                            this.AcctgOrgID = 0L;
                        }
                        else if (this.AcctgOrgID == 0L)
                        {
                            this.AcctgOrgID = this.Context.CurrentOrganizationInfo.ID;
                        }
                        break;
                    }
                case "FPRICE":
                case "FEXPENSEPRICE":
                    // Both price fields route to SetExpensePrice; its inequality checks mean a
                    // field is written only when it differs, so a write that re-enters this
                    // handler stops once the values agree.
                    this.SetExpensePrice(e);
                    break;
            }
        }

        public override void AfterCreateNewEntryRow(CreateNewEntryEventArgs e)
        {
            base.AfterCreateNewEntryRow(e);
            // Only expense sub-rows are handled; entryRowCount already includes the new row, so 1
            // means this is the row's first expense line.
            if (e.Entity.Key.ToUpperInvariant().Equals("FSUBENTITY"))
            {
                int entryRowCount = this.Model.GetEntryRowCount("FSubEntity");
                if (entryRowCount > 1)
                {
                    // Later expense lines start blank so they do not duplicate the default expense
                    // or its price.
                    this.Model.SetValue("FExpenseID", 0, e.Row);
                    this.Model.SetValue("FExpensePrice", 0, e.Row);
                }
                else
                {
                    this.Model.SetValue("FExpenseID", this.DefMaterExpenseID, e.Row);
                    // The parent material row is taken as the current FEntity row, since the
                    // expense grid shows the sub-rows of the selected material row.
                    int entryCurrentRowIndex = this.Model.GetEntryCurrentRowIndex("FEntity");
                    decimal num = Convert.ToDecimal(this.Model.GetValue("FPRICE", entryCurrentRowIndex));
                    if (num != 0)
                    {
                        this.Model.SetValue("FExpensePrice", num, e.Row);
                    }
                }
            }
        }

        public override void BeforeSave(BeforeSaveEventArgs e)
        {
            base.BeforeSave(e);
            //检查体与分录体 暂估单物料分录体与费用项目单价相等（分录体物料暂估单价等于tab页面单价）
            DynamicObjectCollection dycBatchEstimateEntry = this.Model.DataObject["BATCHESTIMATEENTRY"] as DynamicObjectCollection;

            #region 检查费用项目分录与核心单价 如不按费用项目核算 则不进行检查
            // The check runs only while the expense tab is shown, i.e. the policy costs by expense
            // item or HideTab has not run.
            if (this.IsHideTab == false)
            {
                int entryRowCount = this.Model.GetEntryRowCount("FEntity");

                decimal rowPrice = 0;
                foreach (DynamicObject dyobj in dycBatchEstimateEntry)
                {
                    rowPrice = Convert.ToDecimal(dyobj["Price"]);
                    decimal expenseNum = 0;
                    DynamicObjectCollection dycExpenseEntity = dyobj["BATCHESTIMATEEXPENSES"] as DynamicObjectCollection;
                    // All sub-rows are summed here, including ones with no expense ID, unlike
                    // SetExpensePrice, which sums only rows with an expense ID.
                    foreach (var exobj in dycExpenseEntity)
                    {
                        expenseNum += Convert.ToDecimal(exobj["ExpensePrice"]);
                    }

                    // A row with no expense sub-rows is not checked. Example: price 10 with
                    // expense prices 6 and 4 passes; 6 and 3 shows the row's Seq and cancels the
                    // save at the first failing row.
                    if (!rowPrice.Equals(expenseNum) && dycExpenseEntity.Count > 0)
                    {
                        this.View.ShowMessage(string.Format(ResManager.LoadKDString("物料分录体第{0}行成本单价与费用项目单价不相等，无法保存！", "003043000022457", SubSystemType.FIN),
                            dyobj["Seq"].ToString()), MessageBoxType.Notice);

                        e.Cancel = true;
                        return;
                    }
                }
            }

            #endregion

            #region 删除分录体物料为空，物料暂估单价为0的数据 
            {
                // Rows with neither material nor price are removed before saving; the decrement
                // keeps the index on the row that moves into the deleted slot, so consecutive
                // empty rows are all removed.
                for (int i = 0; i < dycBatchEstimateEntry.Count; i++)
                {
                    if (Convert.ToDecimal(dycBatchEstimateEntry[i]["MaterialId_ID"]) == 0 && Convert.ToDecimal(dycBatchEstimateEntry[i]["Price"]) == 0)
                    {
                        this.Model.DeleteEntryRow("FENTITY", i);
                        i--;
                    }

                }
            }
            #endregion
        }


        #endregion

        #region 自定义方法

        /// <summary>
        /// 获取入库单数据
        /// </summary>
        private void GetZeroCostMaterialByInStock()
        {
            // Builds a background task whose parameters go in this order: context, system,
            // organization, policy, then the task's own ID. The service class and method are named
            // by strings, and ShowLoadingForm runs the task and calls back with its result.
            TaskProxyItem backgroundTask = new TaskProxyItem();
            List<object> parameters = new List<object>();
            parameters.Add(this.Context);
            parameters.Add(this.AcctgSystemID);
            parameters.Add(this.AcctgOrgID);
            parameters.Add(this.AcctPolicyID);
            parameters.Add(backgroundTask.TaskId);
            backgroundTask.Parameters = parameters.ToArray();
            backgroundTask.ClassName = "IxbeNo.FIN.HS.App.Core.BatchEstimate.BatchEstimateService,IxbeNo.FIN.HS.App.Core";
            backgroundTask.MethodName = "GetZeroCostMaterialByInStock";
            FormUtils.ShowLoadingForm(this.View, backgroundTask, null, true, delegate (IOperationResult result)
            {
                if (result.IsSuccess)
                {
                    // FuncResult is expected to map a material number to a material ID; any other
                    // type is treated like an empty result.
                    Dictionary<string, long> dicMaterial = result.FuncResult as Dictionary<string, long>;
                    int number = 0;
                    if (dicMaterial != null && dicMaterial.Count > 0)
                    {
                        Entity entity = this.View.BusinessInfo.GetEntity("FEntity");
                        DynamicObjectCollection dycRptFilterEntity = this.Model.GetEntityDataObject(entity);
                        int entryRowCount = dycRptFilterEntity.Count;
                        Dictionary<string, string> dicEntryMaterial = new Dictionary<string, string>();
                        if (entryRowCount > 0)
                        {
                            // Collects the numbers of materials already in the grid; Distinct
                            // comes before ToDictionary so a material on several rows does not
                            // cause a duplicate key.
                            dicEntryMaterial = dycRptFilterEntity.Where(i => i != null && i["MaterialID"] != null).Select(i => (i["MaterialID"] as DynamicObject)["NUMBER"]).Distinct().ToDictionary(i => i.ToString(), i => i.ToString());
                        }

                        // New rows are appended after the last existing row between BeginIniti and
                        // EndIniti, and the grid is refreshed once at the end.
                        this.Model.BeginIniti();
                        foreach (var material in dicMaterial)
                        {
                            // Materials already present are skipped, and number counts only rows
                            // actually added. Example: the service returns A, B, C and the grid
                            // holds B, so two rows are added and the message reports 2.
                            if (!dicEntryMaterial.ContainsKey(material.Key))
                            {
                                this.Model.CreateNewEntryRow(entity, entryRowCount);
                                this.Model.SetValue("FMATERIALID", material.Value, entryRowCount);
                                entryRowCount++;
                                number++;

                            }
                        }

                        this.Model.EndIniti();
                        this.View.UpdateView("FEntity");
                    }

                    // Shown on every successful call, reporting 0 when nothing was returned or
                    // added.
                    this.View.ShowMessage(string.Format(ResManager.LoadKDString("获取完成，共获取{0}个物料!", "003043000023666", SubSystemType.FIN), number), MessageBoxType.Notice);
                }
                else
                {
                    this.View.ShowMessage(ResManager.LoadKDString("获取失败！", "003043000023667", SubSystemType.FIN), MessageBoxType.Notice);
                }
            });
        }

        /// <summary>
        /// Same flow as GetZeroCostMaterialByInStock, calling the service method
        /// GetZeroCostMaterialByOutInStockSeq, and it also removes a first row that has no
        /// material.
        /// </summary>
        private void GetZeroCostMaterialByOutInStockSeq()
        {
            TaskProxyItem backgroundTask = new TaskProxyItem();
            List<object> parameters = new List<object>();
            parameters.Add(this.Context);
            parameters.Add(this.AcctgSystemID);
            parameters.Add(this.AcctgOrgID);
            parameters.Add(this.AcctPolicyID);
            parameters.Add(backgroundTask.TaskId);
            backgroundTask.Parameters = parameters.ToArray();
            backgroundTask.ClassName = "IxbeNo.FIN.HS.App.Core.BatchEstimate.BatchEstimateService,IxbeNo.FIN.HS.App.Core";
            backgroundTask.MethodName = "GetZeroCostMaterialByOutInStockSeq";
            FormUtils.ShowLoadingForm(this.View, backgroundTask, null, true, delegate (IOperationResult result)
            {
                if (result.IsSuccess)
                {
                    Dictionary<string, long> dicMaterial = result.FuncResult as Dictionary<string, long>;
                    int number = 0;
                    if (dicMaterial != null && dicMaterial.Count > 0)
                    {
                        Entity entity = this.View.BusinessInfo.GetEntity("FEntity");
                        DynamicObjectCollection dycRptFilterEntity = this.Model.GetEntityDataObject(entity);
                        int entryRowCount = dycRptFilterEntity.Count;
                        Dictionary<string, string> dicEntryMaterial = new Dictionary<string, string>();
                        if (entryRowCount > 0)
                        {
                            dicEntryMaterial = dycRptFilterEntity.Where(i => i != null && i["MaterialID"] != null).Select(i => (i["MaterialID"] as DynamicObject)["NUMBER"]).Distinct().ToDictionary(i => i.ToString(), i => i.ToString());
                        }

                        this.Model.BeginIniti();
                        foreach (var material in dicMaterial)
                        {
                            if (!dicEntryMaterial.ContainsKey(material.Key))
                            {
                                this.Model.CreateNewEntryRow(entity, entryRowCount);
                                this.Model.SetValue("FMATERIALID", material.Value, entryRowCount);
                                entryRowCount++;
                                number++;

                            }
                        }
                        //如果第一行物料为空 处理数据为空
                        if (Convert.ToInt32(dycRptFilterEntity[0]["MATERIALID_Id"]) == 0)
                        {
                            dycRptFilterEntity.Remove(dycRptFilterEntity[0]);
                        }

                        this.Model.EndIniti();
                        this.View.UpdateView("FEntity");
                    }

                    this.View.ShowMessage(string.Format(ResManager.LoadKDString("获取完成，共获取{0}个物料!", "003043000023666", SubSystemType.FIN), number), MessageBoxType.Notice);
                }
                else
                {
                    this.View.ShowMessage(ResManager.LoadKDString("获取失败！", "003043000023667", SubSystemType.FIN), MessageBoxType.Notice);
                }
            });
        }

        /// <summary>
        /// 数据过滤
        /// </summary>
        private string GetFilter(string key, int iRow)
        {
            // Builds the filter for a lookup field; an empty result tells both callers to cancel
            // the lookup.
            StringBuilder sbFilter = new StringBuilder();

            switch (key.ToUpperInvariant())
            {
                case "FACCTGSYSTEMID":
                    // Accounting systems are limited to those with document status C and forbid
                    // status A.
                    sbFilter.Append("  FDOCUMENTSTATUS = 'C' AND FFORBIDSTATUS = 'A' ");
                    break;
                case "FACCTGORGID":
                    {
                        if (this.AcctgSystemID == 0)
                        {
                            // Breaking with nothing appended makes the method return an empty
                            // string, which cancels the lookup.
                            this.View.ShowMessage(ResManager.LoadKDString("请先选择核算体系！", "003043000000544", SubSystemType.FIN));
                            break;
                        }
                        // Organizations are limited to those under the chosen system.
                        sbFilter.Append(CommonBusinessUtils.GetAcctOrgFilter(this.Context, this.View, this.AcctgSystemID, false, null));
                        break;
                    }
                case "FACCTPOLICYID":
                    {
                        if (this.AcctgSystemID == 0)
                        {
                            this.View.ShowMessage(ResManager.LoadKDString("请先选择核算体系！", "003043000000544", SubSystemType.FIN));
                            break;
                        }
                        // A policy needs both the system and the organization; each missing one
                        // has its own message.
                        if (this.AcctgOrgID == 0)
                        {
                            this.View.ShowMessage(ResManager.LoadKDString("请先选择核算组织！", "003043000000589", SubSystemType.FIN));
                            break;
                        }
                        sbFilter.Append(CommonBusinessUtils.GetAcctpolicyFilter(this.AcctgSystemID, this.AcctgOrgID));
                        break;
                    }
                case "FMATERIALID":
                    {
                        // Material filtering waits for a policy, matching the toolbar precondition
                        // that all three header values are set.
                        if (this.AcctPolicyID == 0)
                        {
                            this.View.ShowMessage(ResManager.LoadKDString("请先选择会计政策", "003043000000475", SubSystemType.FIN));
                            break;
                        }
                        string materialFilter = CommonBusinessUtils.GetMaterialFilter();
                        sbFilter.Append(materialFilter);
                        break;
                    }
                case "FEXPENSEID":
                    {
                        // Passes the expense IDs already selected on the expense rows, together
                        // with the row index, to build the expense filter.
                        List<long> expenseItemId = CommonBusinessUtils.GetSelectedExpItemId(View, iRow, "FSUBENTITY", "EXPENSEID");  
                        sbFilter.Append(CommonBusinessUtils.GetExpenseItemFilter(expenseItemId));
                        break;
                    }
                default:
                    // Fields with no rule get an always-true filter, which is non-empty, so they
                    // are never cancelled.
                    sbFilter.Append(" 1 = 1");
                    break;
            }
            return sbFilter.ToString();
        }


        /// <summary>
        /// Opens the bill-type picker only when the material entry has rows.
        /// </summary>
        private void BatchUpdateByBillType()
        {
            Entity entity = this.Model.BusinessInfo.GetEntity("FEntity");
            DynamicObjectCollection dycBatchEstimateEntry = this.Model.GetEntityDataObject(entity);
            if (dycBatchEstimateEntry == null||dycBatchEstimateEntry.Count == 0)
            {
                return;
            }
            DynamicFormShowParameter openParameter = new DynamicFormShowParameter()
            {
                FormId = "HS_BatchEstimate_ByBillType"
            };
            // The three header IDs are passed as strings under upper-case keys for the modal form
            // to read.
            openParameter.CustomParams.Add("ACCTGSYSTEMID", AcctgSystemID.ToString());
            openParameter.CustomParams.Add("ACCTGORGID", AcctgOrgID.ToString());
            openParameter.CustomParams.Add("ACCTPOLICYID", AcctPolicyID.ToString());
            openParameter.OpenStyle.ShowType = ShowType.Modal;//弹出窗口
            //回调参数
            this.View.ShowForm(openParameter, delegate (FormResult result)
            {
                // ReturnData is stored and the operation invoked only on confirmation, so
                // BeforeDoOperation then reads this value from BillTypes.
                if(result.ReturnData != null)//弹出框点确认才会有值
                {
                    this.BillTypes = result.ReturnData;
                    this.View.InvokeFormOperation("BatchModifyByBillType");
                }
            });
        }

        /// <summary>
        /// 按照会计政策中的设置，是否按照费用项目直接核算维护显示和隐藏Tab页
        /// </summary>
        private void HideTab()
        {
            //这里写死tabkey
            string TapKey = "FTabExpense";
            // The policy setting decides both the expense tab's visibility and whether BeforeSave
            // compares prices.
            if (CommonServiceHelper.GetIsCalByExpenItem(base.Context, this.AcctPolicyID))
            {
                base.View.GetControl(TapKey).Visible = true;
                this.IsHideTab = false;
            }
            else
            {

                base.View.GetControl(TapKey).Visible = false;
                this.IsHideTab = true;
            }
        }

        private void SetExpensePrice(DataChangedEventArgs e)
        {
            DynamicObjectCollection dycBatchEstimateEntry = this.Model.DataObject["BATCHESTIMATEENTRY"] as DynamicObjectCollection;

            if (e.Field.Key.ToUpperInvariant().Equals("FPRICE"))
            {
                // For the material price, the edited row is e.Row; only expense sub-rows with an
                // expense ID are counted.
                decimal price = Convert.ToDecimal(this.View.Model.GetValue("FPrice", e.Row));
                DynamicObjectCollection dycExpenseEntity = dycBatchEstimateEntry[e.Row]["BATCHESTIMATEEXPENSES"] as DynamicObjectCollection;
                int rowExpenseCount = dycExpenseEntity == null ? 0 : dycExpenseEntity.Where(o => o.GetValue<long>("ExpenseID_Id") > 0).Count();
                if (rowExpenseCount == 1 && Convert.ToDecimal(dycExpenseEntity[0]["EXPENSEPRICE"]) != price)
                {
                    this.View.Model.SetValue("FExpensePrice", price, 0);
                }
            }
            else if (e.Field.Key.ToUpperInvariant().Equals("FEXPENSEPRICE"))
            {
                // For an expense price, the parent is the current material row; its price becomes
                // the sum of expense prices on rows with an expense ID. Example: 6 and 4 set the
                // material price to 10.
                int currentRow = this.View.Model.GetEntryCurrentRowIndex("FEntity");
                DynamicObjectCollection dycExpenseEntity = dycBatchEstimateEntry[currentRow]["BATCHESTIMATEEXPENSES"] as DynamicObjectCollection;
                decimal price = Convert.ToDecimal(this.View.Model.GetValue("FPrice", currentRow));
                decimal totalPrice = dycExpenseEntity.Where(o => o.GetValue<long>("ExpenseID_Id") > 0).Sum(v => Convert.ToDecimal(v["ExpensePrice"]));
                if (price != totalPrice)
                Model.SetValue("FPRICE", totalPrice, currentRow);
            }
        }

        #endregion
    }
}
