/*
 * Runs a low-level code (lowest BOM code) calculation, a BOM integrity check, a material validity
 * check and an accumulated lead time update from one planning form, and shows their results in
 * entry grids. OnInitialize builds the option package from form metadata, AfterBindData hides tabs
 * and may start a run or check from the parent form's session flags, and button clicks send the
 * user to each operation. The low-level code run is queued on a background worker and its progress
 * is polled through currentLBTaskId, with isBomCodeRun and _catchThreadException shared between
 * worker and poll. The integrity and material checks read an option from the parent session, and
 * UpdateBomCheckOption expands selected bills' BOMs to fill in material, BOM and row ids.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Kingdee.BOS;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.Bill;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args; 
using Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel;
using Kingdee.BOS.Core.Permission;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.Log;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Util;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Resource;
using Kingdee.BOS.ServiceHelper;
using IxbeNo.Core.MFG.Common;
using IxbeNo.Core.MFG.ENG.BomExpand;
using IxbeNo.Core.MFG.ENG.ParamOption;
using IxbeNo.Core.MFG.EntityHelper;
using static IxbeNo.Core.MFG.EnumConst.Enums;
using static IxbeNo.Core.MFG.EnumConst.Enums.BomExpand;
using IxbeNo.Core.MFG.PLN.ParamOption;
using IxbeNo.Core.MFG.Utils;
using IxbeNo.MFG.BusinessCommon;
using IxbeNo.MFG.ServiceHelper;
using IxbeNo.MFG.ServiceHelper.ENG;
using IxbeNo.MFG.ServiceHelper.PLN;
using IxbeNo.MFG.ServiceHelper.PRD;

namespace IxbeNo.MFG.PLN.Business.PlugIn.DynamicForm
{
    /// <summary>
    /// 物料最低原阶码运算插件
    /// </summary>
    public class LowestBomCode : AbstractDynamicFormPlugIn
    {
        /// <summary>
        /// 低位码运算参数包
        /// </summary>
        protected LowestBomCodeOption lowestBomCodeOption;

        ///   <summary>
        ///   是否从MRP参数设置界面进来的 
        ///   </summary>
        private Boolean _isFromMrpLog = false;
        /// <summary>
        /// 低位码运算是否在运算状态
        /// </summary>
        private Boolean isBomCodeRun = false;

        /// <summary>
        /// 在多线程过程中处理异常的先用
        /// </summary>
        private Boolean _catchThreadException = false;

        /// <summary>
        /// 导出的分录序号（1：嵌套结果，2：完整性检查结果）
        /// </summary>
        private int EntitySeq;

        public override void PreOpenForm(PreOpenFormEventArgs e)
        {
            // The base handler runs first and the license check follows on the pre-open context,
            // so it happens before OnInitialize builds anything.
            base.PreOpenForm(e);
            MFGLicenseVerifier.CheckViewOnlyOperation(e.Context);
        }

        public override void OnInitialize(InitializeEventArgs e)
        {
            // Reset on every initialization; only AfterBindData sets it again, when the parent
            // session carries the IsFromMrpLog flag.
            this._isFromMrpLog = false;
            // The option package is built from the "PLN_MAINTAINLLC" form metadata and must exist
            // before AfterBindData reads IsFromMrpCalc from it.
            FormMetadata webMetaForm = MetaDataServiceHelper.GetFormMetaData(this.Context, "PLN_MAINTAINLLC");
            this.lowestBomCodeOption = new LowestBomCodeOption(webMetaForm);

            base.OnInitialize(e);
        }

        public override void EntityRowDoubleClick(EntityRowClickEventArgs e)
        {
            base.EntityRowDoubleClick(e);
            // Column keys are upper-cased on both sides, so the match ignores case. Both the BOM
            // column and the substitute BOM column open the BOM by the id held in that row.
            if (e.ColKey.ToUpper() == "FBomId".ToUpper())
            {
                long bomId = MFGBillUtil.GetValue<long>(this.View.Model, "FBomId", e.Row);
                ShowBomEdit(bomId);
            }
            //替代BOM
            else if (e.ColKey.ToUpper() == "FSubsId".ToUpper())
            {
                long subsBomId = MFGBillUtil.GetValue<long>(this.View.Model, "FSubsId", e.Row);
                ShowBomEdit(subsBomId);
            }
            // This is a separate if rather than an else-if, but the keys differ, so one
            // double-click triggers at most one branch.
            if (e.ColKey.ToUpper() == "FMaterialIdInt".ToUpper())
            {
                // The material column can either open the row's existing BOM or open a new BOM
                // form for that material and organization.
                ShowBomForMaterial(e);
            }
        }

        public override void AfterBindData(EventArgs e)
        {
            base.AfterBindData(e);

            // The progress panel starts hidden; SetLwBomcodeUnEnable shows it when a run starts,
            // and the poll shows it when a run fails.
            this.View.GetControl<Panel>("FPBarPanel").Visible = false;//都先隐藏进度条

            if (this.lowestBomCodeOption.IsFromMrpCalc)
            {
                this.View.GetControl("FPanel").Visible = false;
                // The calculation is called directly here, not through RunLowestBomcode, so it
                // runs on the current thread without the background worker, the progress bar start
                // or the isBomCodeRun guard.
                this.GernerateLowestBomCode();
            }
            //根据父页面的session隐藏控件
            if (this.View.ParentFormView != null)
            {
                var sessions = this.View.ParentFormView.Session;

                object isFromMrpLog = null;
                // TryGetValue leaves the out value null when a key is absent, and the null checks
                // below rely on that. Stored values are cast straight to Boolean, so they must be
                // booleans.
                sessions.TryGetValue("IsFromMrpLog", out isFromMrpLog);
                object isFromMtrlList = null;
                sessions.TryGetValue("IsFromMtrlList", out isFromMtrlList);
                object isFromBOM = null;
                sessions.TryGetValue("isFromBOM", out isFromBOM);
                //判断是否有管理列表跳过来的过来的，从管理列表进来则只调出完整性检查
                if (isFromMrpLog != null && (Boolean)isFromMrpLog)
                {
                    // This must be set before IntegrityCheck runs, because IntegrityCheck reads it
                    // to suppress the "errors generated" notice.
                    _isFromMrpLog = true;
                    this.View.GetControl<Container>("FTab_P2").Visible = false;
                    this.View.GetControl<Panel>("FPanel1").Visible = false;
                    this.View.GetControl<Container>("FTab_Cal").Visible = false;
                    this.View.GetControl<Container>("FTab_MtrlChk").Visible = false;
                    this.IntegrityCheck(true);
                }
                else if (isFromMtrlList != null && (Boolean)isFromMtrlList)
                {
                    this.View.GetControl<Container>("FTab_P2").Visible = false;
                    this.View.GetControl<Container>("FTab_Cal").Visible = false;
                }
                // Checked independently of the two flags above, so a parent that sets both
                // IsFromMrpLog and isFromBOM runs the integrity check twice; the second run uses
                // the normal option path.
                if (isFromBOM != null && (Boolean)isFromBOM)
                {
                    this.View.GetControl<Container>("FTab_P2").Visible = false;
                    this.View.GetControl<Container>("FTab_Cal").Visible = false;
                    this.View.GetControl<Container>("FTab_MtrlChk").Visible = false;
                    this.IntegrityCheck();
                }
                // Runs after the integrity checks above, so it sees the FEntityIntegrity rows they
                // produced. It is reached only when a parent view exists.
                CheckFromCalBomIntCtrlLevel();
            }
        }

        public override void ButtonClick(Kingdee.BOS.Core.DynamicForm.PlugIn.Args.ButtonClickEventArgs e)
        {
            base.ButtonClick(e);
            // The key is upper-cased and compared with upper-case constants, so button keys match
            // regardless of case. Unknown keys do nothing beyond the base handler.
            switch (e.Key.ToUpper())
            {
                case "FNESTINGCHECKBUTTON":
                    this.RunLowestBomcode();
                    break;
                case "FBTNBOMINTEGRITYCHECK":
                    this.IntegrityCheck();
                    break;
                case "FBTNCALACCULEADTIME":
                    this.CalMtrlAccuLeadTime();
                    break;
                case "FBTNMATERIALSTATUSCHECK":  // 物料合法性校验
                    this.MaterialStatusCheck();
                    break;
            }
        }

        public override void EntryBarItemClick(BarItemClickEventArgs e)
        {
            base.EntryBarItemClick(e);
            if (StringUtils.EqualsIgnoreCase(e.BarItemKey, "tbEntryExport"))
            {
                // The export items only record which grid to export. BeforeEntityExport reads
                // EntitySeq to choose the data source.
                this.EntitySeq = 1;
                return;
            }

            if (StringUtils.EqualsIgnoreCase(e.BarItemKey, "tbExport"))
            {
                this.EntitySeq = 2;
                return;
            }

            if (StringUtils.EqualsIgnoreCase(e.BarItemKey, "tbChainNesting"))
            {
                // Opens the substitute-loop analysis for the nesting group of the selected nesting
                // row.
                this.ShowChainSubsNesting();
            }
        }

        public override void BeforeEntityExport(BeforeEntityExportArgs e)
        {
            base.BeforeEntityExport(e);
            Dictionary<string, List<DynamicObject>> exportEntitys = new Dictionary<string, List<DynamicObject>>();
            // EntitySeq 1 exports the nesting grid and 2 the integrity grid. Any other value,
            // including the initial 0, leaves the export arguments untouched.
            if (this.EntitySeq == 1)
            {
                Entity entryEntity = this.View.BusinessInfo.GetEntity("FEntity");
                DynamicObjectCollection entryColl = this.Model.GetEntityDataObject(entryEntity);
                List<DynamicObject> exportList = new List<DynamicObject>();
                if (!ListUtils.IsEmpty(entryColl))
                {
                    // The rows are copied into a new list. An empty grid still exports the entity
                    // key with an empty list.
                    foreach (DynamicObject obj in entryColl)
                    {
                        exportList.Add(obj);
                    }
                }
                exportEntitys.Add("FEntity", exportList);
                e.DataSource = exportEntitys;
                e.ExportEntityKeyList = new List<string> { "FEntity"};
            }
            // Each branch sets ExportEntityKeyList to its single entity, so one export covers only
            // one grid.
            if (this.EntitySeq == 2)
            {
                Entity checkResEntity = this.View.BusinessInfo.GetEntity("FEntityIntegrity");
                DynamicObjectCollection checkColl = this.Model.GetEntityDataObject(checkResEntity);
                List<DynamicObject> exportList = new List<DynamicObject>();
                if (!ListUtils.IsEmpty(checkColl))
                {
                    foreach (DynamicObject obj in checkColl)
                    {
                        exportList.Add(obj);
                    }
                }
                exportEntitys.Add("FEntityIntegrity", exportList);
                e.DataSource = exportEntitys;
                e.ExportEntityKeyList = new List<string> { "FEntityIntegrity" };
            }
        }

        /// <summary>
        /// 进度条事件
        /// </summary>
        public override void OnQueryProgressValue(QueryProgressValueEventArgs e)
        {
            base.OnQueryProgressValue(e);
            // Polling acts only while a task id is set. GernerateLowestBomCode sets the id, and a
            // finished or failed run clears it here.
            if (!string.IsNullOrWhiteSpace(currentLBTaskId))
            {
                // The worker's catch block sets this flag. The poll then shows the error caption
                // at 100, clears both run flags, re-enables the controls, deregisters the task and
                // empties the id, so the next poll does nothing.
                if (_catchThreadException)
                {
                    e.Caption = ResManager.LoadKDString("低位码运算出错，可查看后台日志...", "015098000017266", SubSystemType.MFG);
                    e.Value = 100;
                    this.isBomCodeRun = false;
                    _catchThreadException = false;
                    this.SetLwBomcodeEnable();
                    this.View.GetControl<Panel>("FPBarPanel").Visible = true;
                    TaskProxyServiceHelper.DeregisterTaskProgress(this.View.Context, currentLBTaskId);
                    currentLBTaskId = string.Empty;
                }

                // When the service has no progress for the id, the event arguments are left
                // unchanged for this poll.
                var progress = TaskProxyServiceHelper.GetTaskProgress(this.View.Context, currentLBTaskId);
                if (progress != null)
                {
                    e.Caption = progress.Message;
                    // A reported value of 98 or more counts as finished. For example, 98 is shown
                    // as 100, the task is deregistered and the controls come back, while 45 is
                    // passed through as 45.
                    if (progress.ProgressValue >= 98)
                    {   // 结束了
                        e.Value = 100;
                        //clear task
                        TaskProxyServiceHelper.DeregisterTaskProgress(this.View.Context, currentLBTaskId);
                        currentLBTaskId = string.Empty;
                        // restore button
                        this.SetLwBomcodeEnable();

                        return;
                    }

                    e.Value = progress.ProgressValue;
                }
            }
        }
        /// <summary>
        /// Id of the low-level code task that is currently registered for progress, or empty when
        /// there is none. It is the link between the worker run and the progress poll.
        /// </summary>
        private string currentLBTaskId = string.Empty;

        private void SetLwBomcodeEnable()
        {
            // Re-enables the calculation button and the two option fields (include substitutes,
            // show detail) so a new run can be set up. Subclasses re-enable their own controls
            // through the virtual hook.
            this.View.GetControl<Button>("FNestingCheckButton").Enabled = true;
            this.View.StyleManager.SetEnabled("FIsIncludeSubs", "SubsSet", true);
            this.View.StyleManager.SetEnabled("FIsShowDetail", "detailSet", true);

            this.SetOtherControlEnable();
        }
        private void SetLwBomcodeUnEnable()
        {
            // The mirror of SetLwBomcodeEnable. It also shows the progress panel, so the user sees
            // progress while the inputs are locked.
            this.View.GetControl<Panel>("FPBarPanel").Visible = true;
            this.View.GetControl<Button>("FNestingCheckButton").Enabled = false;
            this.View.StyleManager.SetEnabled("FIsIncludeSubs", "SubsSet", false);
            this.View.StyleManager.SetEnabled("FIsShowDetail", "detailSet", false);
            this.SetOtherControlUnEnable();
        }

        /// <summary>
        /// 运算结束后，其他控件设为可用状态
        /// </summary>
        public virtual void SetOtherControlEnable()
        {

        }

        /// <summary>
        /// 运算还在进行中，其他控件设为不可用状态
        /// </summary>
        public virtual void SetOtherControlUnEnable()
        {

        }

        ///   <summary> 
        ///   执行低位码运算 
        ///   </summary> 
        private void RunLowestBomcode()
        {
            // Blocks a second run while one is still in progress. The flag is cleared by
            // GernerateLowestBomCode on success or failure, or by the progress poll after an
            // error.
            if (this.isBomCodeRun)
            {
                return;
            }

            this.isBomCodeRun = true;
            // Controls are locked before the task is queued, so the user cannot change the detail
            // or substitute options while the worker reads them.
            this.SetLwBomcodeUnEnable();

            #region 开始进度条
            // 开始进度条
            this.View.GetControl<ProgressBar>("FProgressBar").Start(1);

            // The calculation runs on a background worker. The second lambda is the completion
            // callback and receives the worker's result.
            Kingdee.BOS.KDThread.MainWorker.QuequeTask(this.View.Context, () =>
            {
                this.GernerateLowestBomCode();
            }, result =>
            {
                // Only an unsuccessful result that carries an exception is logged. Exceptions
                // caught inside GernerateLowestBomCode never reach this callback.
                if (!result.Success && result.Exception != null)
                {
                    LoggerWithContext.Error(Context, "PLN", "IxbeNo.MFG.PLN.Business.PlugIn.DynamicForm.LowestBomCode,Call Method (RunLowestBomcode)", result.Exception);

                    ResManager.LoadKDString("计算出现错误,请查看日志...", "015098000002952", SubSystemType.MFG);
                    if (result.Exception.InnerException != null && result.Exception.InnerException.InnerException != null)
                    {
                        var msg = result.Exception.InnerException.InnerException.Message;
                    }
                }
            }
           );
            #endregion
        }

        /// <summary>
        /// 运算间接物料清单锥体的低最码
        /// </summary>
        protected virtual void GernerateLowestBomCode()
        {
            // Both options are read from the form at the start of every run, so each run uses the
            // current checkbox values.
            this.lowestBomCodeOption.IsShowDetail = MFGBillUtil.GetValue<bool>(this.Model, "FIsShowDetail");  // 是否显示明细 
            this.lowestBomCodeOption.IncludeSubstitute = MFGBillUtil.GetValue<bool>(this.Model, "FIsIncludeSubs"); // 是否包含替代
            //这个唯一标识一个低位码运算，用于查询运算进度
            //没有运算前先准备好标识 要不然调取不到进度条数据
            this.lowestBomCodeOption.LBomCoudeTaskId = Guid.NewGuid().ToString();
            currentLBTaskId = this.lowestBomCodeOption.LBomCoudeTaskId;
            // A virtual hook that lets a subclass copy its own form parameters into the option
            // package before the service reads it.
            SetLowestBomCodeOption(this.lowestBomCodeOption);
            TaskProxyServiceHelper.RegisterTaskProgress(this.View.Context, lowestBomCodeOption.LBomCoudeTaskId);

            try
            {
                // FuncResult is cast to a list of nesting records. A non-empty list means the
                // calculation found nested BOMs and failed; null or empty means it succeeded.
                IOperationResult result = BomCheckServiceHelper.GenerateLowestBomCode(this.Context, this.lowestBomCodeOption);
                List<DynamicObject> lowestBomCodes = (List<DynamicObject>)result.FuncResult;

                #region 运算完成后显示低位码运算错误信息
                // The view is checked because this can run on the worker after the form has been
                // closed.
                if (this.View != null)
                {
                    Entity entryEntity = this.Model.BillBusinessInfo.GetEntryEntity("FEntity");
                    if (lowestBomCodes != null && lowestBomCodes.Count > 0)
                    {
                        List<KeyValuePair<int, string>> rows = new List<KeyValuePair<int, string>>();
                        // BeginIniti/EndIniti wrap the direct edits to the entry collection.
                        // UpdateView then refreshes the grid once.
                        this.Model.BeginIniti();
                        this.View.ShowMessage(ResManager.LoadKDString("低位码运算失败,嵌套记录已生成.", "015098000002914", SubSystemType.MFG), MessageBoxType.Notice);

                        DynamicObjectCollection entitys = this.Model.GetEntityDataObject(entryEntity);

                        // Results from any earlier run are cleared, so the grid shows only this
                        // run's nesting records.
                        entitys.Clear();

                        int rowIndex = 0;
                        foreach (DynamicObject obj in lowestBomCodes)
                        {
                            entitys.Add(obj);
                            rows.Add(new KeyValuePair<int, string>(rowIndex++, "#0000FF"));

                        }
                        this.Model.EndIniti();

                        this.View.UpdateView("FEntity");
                        this.View.SetEntityFocusRow("FEntity", 0);
                        this.View.GetControl<EntryGrid>("FEntity").SimplizationAllColumns();
                    }
                    else
                    {
                        // On success, stale nesting rows from an earlier failed run are removed
                        // before the success notice.
                        this.View.Model.DeleteEntryData("FEntity");
                        this.View.ShowMessage(ResManager.LoadKDString("低位码运算成功.", "015098000002915", SubSystemType.MFG), MessageBoxType.Notice);
                    }
                }
                #endregion

                // Clearing the flag lets the next button click start a run. The progress poll
                // separately restores the controls once the task reports 98 or more.
                this.isBomCodeRun = false;
            }
            catch (Exception ex)
            {
                // The exception is swallowed here, so the user learns of it only through the
                // progress poll. The flag makes the poll show the error caption and release the
                // controls.
                this._catchThreadException = true;
                this.isBomCodeRun = false;
                LoggerWithContext.Error(this.Context, "PLN", "IxbeNo.MFG.PLN.Business.PlugIn.DynamicForm.LowestBomCode,Call Method (GernerateLowestBomCode)", ex);
            }
        }

        /// <summary>
        /// 把表单参数包赋值给低位码包 由外部应用使用
        /// </summary>
        /// <param name="lowestOption"></param>
        public virtual void SetLowestBomCodeOption(LowestBomCodeOption lowestOption)
        {

        }

        /// <summary> 
        /// 替代环路分析
        /// </summary> 
        protected virtual void ShowChainSubsNesting()
        {
            // The selected row index of the FEntity grid is used to index this collection, so both
            // must hold the same rows in the same order.
            DynamicObjectCollection coll = this.Model.DataObject["NestingResult"] as DynamicObjectCollection;

            if (ListUtils.IsEmpty(coll))  // 判断嵌套时记录在当前界面是否存在
            {
                this.View.ShowMessage(ResManager.LoadKDString("不存在嵌套数据，请先运行嵌套检查!", "015098000020931", SubSystemType.MFG), MessageBoxType.Notice);
                return;
            }

            // A negative index is treated as no selection.
            int focusIndex = this.View.GetControl<EntryGrid>("FEntity").GetSelectedRows().FirstOrDefault();
            if (focusIndex < 0)
            {
                this.View.ShowMessage(ResManager.LoadKDString("请选中一行需要分析的数据!", "015098030041076", SubSystemType.MFG), MessageBoxType.Notice);
                return;
            }

            // 获取参数组
            DynamicObject fobj = coll[focusIndex];
            // GroupNo ties together the nesting rows that belong to one loop, and 0 is the default
            // when it is missing. Every row in the focused row's group is sent to the analysis.
            long groupNo = fobj.GetDynamicValue<long>("GroupNo", 0);


            List<DynamicObject> chainData = coll.Where(p => p.GetDynamicValue<long>("GroupNo", 0) == groupNo).ToList(); // 该组所有数据

            // A group counts as having chained substitution when some row's trimmed SubsId ends
            // with "(Relation)". Without such a row, the analysis form is not opened.
            if (!chainData.Any(p => p.GetDynamicValue<string>("SubsId", null).StringNullTrim().EndsWith("(Relation)")))  // 判断该组中是否存在替代数据
            {
                this.View.ShowMessage(string.Format(ResManager.LoadKDString("第【0】组嵌套数据不存在链式替代，不需要替代环路分析!", "015098000020933", SubSystemType.MFG), groupNo), MessageBoxType.Notice);
                return;
            }

            //显示替代环路分析
            Kingdee.BOS.Core.DynamicForm.DynamicFormShowParameter formShowParameter = new DynamicFormShowParameter();
            formShowParameter.ParentPageId = this.View.PageId;
            formShowParameter.MultiSelect = false;
            formShowParameter.FormId = "PLN_CHAINNESTINGSHOW";
            // The group rows travel to the child form through this view's session under
            // FormInputParam. The close callback removes the key, and it checks for a null view
            // because the form may already be gone.
            this.View.Session["FormInputParam"] = chainData;
            this.View.ShowForm(formShowParameter, result =>
            {
                if (this.View != null)
                {
                    this.View.Session.Remove("FormInputParam");
                }
            });
        }

        /// <summary> 
        /// 完整性检查
        /// </summary>
        /// <param name="isFromMrpLog">更换IsFromMrpLog为TRUE前先调1次IntegrityCheck</param>
        protected virtual void IntegrityCheck(bool isFromMrpLog = false)
        {
            IOperationResult response = null;
            // The check reads the parent view's session, so a parent form view must exist whenever
            // this runs.
            var sessions = this.View.ParentFormView.Session;
            if (isFromMrpLog)
            {
                string materialIds = string.Empty;
                object ids = null;
                // In MRP mode the material ids come as one value under BomIntegrityCheck_Mrp and
                // are passed on as a string. When the key is missing, an empty string is sent.
                sessions.TryGetValue("BomIntegrityCheck_Mrp", out ids);
                if (ids != null)
                {
                    materialIds = ids.ToString();
                }
                response = BomCheckServiceHelper.BomIntegrityCheck(this.Context, materialIds);
            }
            else
            {
                object option = null;
                sessions.TryGetValue("MaterialIdsForIntegrityCheck", out option);
                // With no option in the session, an empty option is passed to the check service.
                OperateOption tempBomCheckOption = OperateOption.Create();
                if (option != null)
                {
                    // 以下与界面选择单据相关 
                    tempBomCheckOption = this.UpdateBomCheckOption((OperateOption)option);
                    // UpdateBomCheckOption returns null after showing an error when BOM expansion
                    // yields nothing. The check then stops and leaves the grid as it was.
                    if (tempBomCheckOption.IsNullOrEmpty())
                    {
                        return;
                    }
                }
                response = BomCheckServiceHelper.BomIntegrityCheck(this.Context, tempBomCheckOption);

            }
            // Results are shown only when FuncResult is a non-empty sequence of rows. Anything
            // else clears the grid and reports no errors.
            var rows = response.FuncResult as IEnumerable<DynamicObject>;
            if (response.FuncResult != null && !rows.IsEmpty())
            {
                #region 记录错误信息
                this.Model.BeginIniti();

                Entity entryEntity = this.Model.BillBusinessInfo.GetEntryEntity("FEntityIntegrity");

                // 由统一检查服务，再进行 更新 
                List<KeyValuePair<int, string>> errRows = new List<KeyValuePair<int, string>>();

                // In MRP-log mode the "errors generated" notice is suppressed, but the rows are
                // still filled in.
                if (!this._isFromMrpLog)
                {
                    this.View.ShowMessage(ResManager.LoadKDString("BOM完整性检查完成,错误信息已生成.", "015098000003532", SubSystemType.MFG), MessageBoxType.Notice);
                }

                DynamicObjectCollection entitys = this.Model.GetEntityDataObject(entryEntity);
                // Earlier results are cleared first, so the grid holds only this check's rows.
                entitys.Clear();
                var rowIndex = 0;
                foreach (DynamicObject obj in rows)
                {
                    entitys.Add(obj);
                    // 添加 错误样式
                    errRows.Add(new KeyValuePair<int, string>(rowIndex++, "#0000FF"));
                }

                this.Model.EndIniti();

                this.View.UpdateView("FEntityIntegrity");
                this.View.SetEntityFocusRow("FEntityIntegrity", 0);
                // Every result row gets the same blue foreground on its material cell, indexed by
                // row position: rows 0, 1 and 2 each get "#0000FF".
                this.View.GetControl<EntryGrid>("FEntityIntegrity").SetCellsForecolor("FMaterialIdInt", errRows);

                #endregion

            }
            else
            {
                // This branch always shows the no-error notice, including in MRP-log mode.
                this.View.Model.DeleteEntryData("FEntityIntegrity");
                this.View.ShowMessage(ResManager.LoadKDString("BOM完整性检查完成,无错误情况.", "015098000003533", SubSystemType.MFG), MessageBoxType.Notice);
            }
        }

        private void CheckFromCalBomIntCtrlLevel()
        {
            var customParams = this.View.OpenParameter.GetCustomParameters();
            if (ListUtils.IsEmpty(customParams) == false)
            {
                object val;
                // The check acts only when the opener passes FromCalBomIntCtrlLevel as true.
                // Otherwise the form stays open as an ordinary check result.
                if (customParams.TryGetValue("FromCalBomIntCtrlLevel", out val))
                {
                    var ctrlLevel = Convert.ToBoolean(val);
                    if (!ctrlLevel)
                    {
                        return;
                    }
                    Entity entryEntity = this.Model.BillBusinessInfo.GetEntryEntity("FEntityIntegrity");
                    DynamicObjectCollection entitys = this.View.Model.GetEntityDataObject(entryEntity);
                    // With no integrity errors, a positive result is returned to the parent and
                    // the form closes without asking the user.
                    if (ListUtils.IsEmpty(entitys))
                    {
                        // 无错误不继续提示
                        this.View.ReturnToParentWindow(new FormResult(true));
                        this.View.Close();
                        return;
                    }

                    // IsFullCal decides which system profile sets the control level. A missing
                    // parameter means a selection-based run.
                    bool isFullCal = false;   // 是否是全局运算
                    object val1;
                    if (customParams.TryGetValue("IsFullCal", out val1))
                    {
                        isFullCal = Convert.ToBoolean(val1);
                    }
                    if (isFullCal)
                    {
                        // Level "2" asks the user. Yes returns a positive result and closes the
                        // form, while No leaves it open with no result. Level "3" shows an error
                        // and leaves the form open, and "1" (the default) or any other value does
                        // nothing further.
                        var showLevel = MFGServiceHelper.GetSystemProfile<string>(this.Context, 0, "MFG_PLNParam", "FullCalBomIntCtrlLevel", "1");
                        if (showLevel == "2")
                        {
                            var msg = ResManager.LoadKDString("全局运算获取物料范围检测到物料无有效BOM时警告，是否继续？", "0151515153522000029606", SubSystemType.MFG);
                            this.View.ShowWarnningMessage(msg, "", MessageBoxOptions.YesNo, YesOrNo =>
                            {
                                if (YesOrNo == MessageBoxResult.Yes)
                                {
                                    var result = new FormResult(true);
                                    this.View.ReturnToParentWindow(result);
                                    this.View.Close();
                                }
                            });
                        }
                        else if (showLevel == "3")
                        {
                            var msg = ResManager.LoadKDString("全局运算获取物料范围检测到物料无有效BOM时严格控制，不允许继续！", "0151515153522000029607", SubSystemType.MFG);
                            this.View.ShowErrMessage(msg);
                        }
                    }
                    else
                    {
                        // Same control levels as above, but read from the profile for
                        // selection-based runs.
                        var showLevel = MFGServiceHelper.GetSystemProfile<string>(this.Context, 0, "MFG_PLNParam", "SelCalBomIntCtrlLevel", "1");
                        if (showLevel == "2")
                        {
                            var msg = ResManager.LoadKDString("选单运算获取物料范围检测到物料无有效BOM时警告，是否继续？", "0151515153522000029608", SubSystemType.MFG);
                            this.View.ShowWarnningMessage(msg, "", MessageBoxOptions.YesNo, YesOrNo =>
                            {
                                if (YesOrNo == MessageBoxResult.Yes)
                                {
                                    var result = new FormResult(true);
                                    this.View.ReturnToParentWindow(result);
                                    this.View.Close();
                                }
                            });
                        }
                        else if (showLevel == "3")
                        {
                            var msg = ResManager.LoadKDString("选单运算获取物料范围检测到物料无有效BOM时严格控制，不允许继续！", "0151515153522000029609", SubSystemType.MFG);
                            this.View.ShowErrMessage(msg);
                        }
                    }
                }
            }
        }

        #region 物料合法性校验
        /// <summary>
        /// 物料合法性检查
        /// </summary>
        private void MaterialStatusCheck()
        {
            var sessions = this.View.ParentFormView.Session;
            object ids = null;
            // Uses the same session key as the integrity check, so both checks see the same
            // selection option.
            sessions.TryGetValue("MaterialIdsForIntegrityCheck", out ids);

            List<long> choosedMtrlIds = new List<long>();
            List<long> choosedMasterIds = new List<long>();
            if (ids != null)
            {
                OperateOption tempBomCheckOption = OperateOption.Create();
                // The selection is processed the same way as in IntegrityCheck. A null result
                // means BOM expansion found nothing and the check stops.
                tempBomCheckOption = this.UpdateBomCheckOption((OperateOption)ids);
                if (tempBomCheckOption.IsNullOrEmpty())
                {
                    return;
                }
                // These variables exist only when UpdateBomCheckOption found selected bill rows.
                // It writes them as materialIds and mtrlMastIds.
                tempBomCheckOption.TryGetVariableValue("materialIds", out choosedMtrlIds);
                tempBomCheckOption.TryGetVariableValue("mtrlMastIds", out choosedMasterIds);
            }
            List<long> checkMaterialIds = new List<long>();
            // 判断是否选单
            if (choosedMtrlIds.IsEmpty())
            {
                checkMaterialIds = this.GetChkMaterialIds(choosedMtrlIds, "FMATERIALID", true);
            }
            else
            {
                // 选单过来
                checkMaterialIds = this.GetChkMaterialIds(choosedMtrlIds, "FMATERIALID");
                checkMaterialIds.AddRange(GetChkMaterialIds(choosedMasterIds, "FMASTERID", true));
            }

            // Every id returned by GetChkMaterialIds is a material that fails the status filter,
            // so any id at all means errors to list.
            if (!ListUtils.IsEmpty(checkMaterialIds))
            {
                #region 记录错误信息
                Entity checkInfoEntity = this.Model.BillBusinessInfo.GetEntryEntity("FMtrlChkEntity");
                if (!this._isFromMrpLog)
                {
                    this.View.ShowMessage(ResManager.LoadKDString("物料合法性检查完成，错误信息已生成。", "015098000016613", SubSystemType.MFG), MessageBoxType.Notice);
                }
                this.Model.BeginIniti();
                DynamicObjectCollection invalidColl = this.Model.GetEntityDataObject(checkInfoEntity);
                invalidColl.Clear();
                // The two queries can return the same material, so ids are made distinct before
                // rows are built. For example, [11, 12, 11] becomes [11, 12].
                checkMaterialIds = checkMaterialIds.Distinct().ToList();
                foreach (long id in checkMaterialIds)
                {
                    DynamicObject noStatusColl = new DynamicObject(checkInfoEntity.DynamicObjectType);
                    // Only the material reference id is set. LoadReferenceObject then loads the
                    // referenced material data, so the grid can show more than the bare id.
                    noStatusColl["MCMaterialId_Id"] = id;
                    invalidColl.Add(noStatusColl);
                }
                this.Model.EndIniti();
                Kingdee.BOS.ServiceHelper.DBServiceHelper.LoadReferenceObject(this.Context, invalidColl.ToArray(), checkInfoEntity.DynamicObjectType, false);

                this.View.UpdateView("FMtrlChkEntity");
                this.View.SetEntityFocusRow("FMtrlChkEntity", 0);
                #endregion
            }
            else
            {
                this.View.Model.DeleteEntryData("FMtrlChkEntity");
                this.View.ShowMessage(ResManager.LoadKDString("物料合法性检查完成，无错误情况。", "015098000016614", SubSystemType.MFG), MessageBoxType.Notice);
            }
        }

        /// <param name="chkMaterialIds">检查物料列表</param>
        /// <param name="sourceKey">连接键</param>
        /// <param name="isGetOrg">是否获取组织标识</param>
        /// <returns></returns>
        private List<long> GetChkMaterialIds(List<long> chkMaterialIds, string sourceKey, bool isGetOrg = false)
        {
            // Returns distinct ids of materials that match the status filter and the optional id
            // and organization limits.
            List<long> validMaterialIds = new List<long>();
            List<long> orgs = new List<long>();

            if (isGetOrg)
            {
                // When organizations are requested, the current organization is always included,
                // together with the use, demand and supply organizations of the parent's plan
                // scheme.
                orgs.Add(this.Context.CurrentOrganizationInfo.ID);               // 当前组织
                orgs.AddRange(GetPlanSchemeOrgIds());        // 方案中选择的组织                
            }

            // The filter keeps material rows whose document status is not 'C' or whose forbid
            // status is not 'A', and only where the planning strategy is '0' or '1'.
            string FilterCLause = string.Format(" (FDocumentStatus<>'C' OR FForbidStatus<>'A') " +
                "AND FPlanningStrategy IN('0','1') ");

            if (!orgs.IsEmpty())
            {
                // Organization ids are made distinct and joined into an IN list. For example, a
                // current organization of 100 and scheme organizations 100 and 200 give "IN
                // (100,200)".
                FilterCLause += string.Format(" AND FUSEORGID IN ({0}) ", string.Join(",", orgs.Distinct()));
            };


            QueryBuilderParemeter query = new QueryBuilderParemeter
            {
                FormId = "BD_MATERIAL",
                SelectItems = SelectorItemInfo.CreateItems("FMATERIALID"),
                FilterClauseWihtKey = FilterCLause,
            };
            DynamicObjectCollection coll;
            // With ids given, the material table is joined to a table-valued parameter on the
            // sourceKey column, so only those materials or masters are checked. Without ids, every
            // material that passes the filter is returned.
            if (!chkMaterialIds.IsEmpty())
            {
                long[] chkMatrials = chkMaterialIds.Distinct().ToArray();
                // Builds the table expression for the parameter with the number of ids as its
                // cardinality. The name must match the SqlParam added below.
                string joinTable = StringUtils.GetSqlWithCardinality(chkMatrials.Length, "@MaterialIds");
                query.ExtJoinTables.Add(new ExtJoinTableDescription
                {
                    FieldName = "FID",
                    ScourceKey = sourceKey,
                    TableName = joinTable,
                    TableNameAs = "TT"
                });

                List<SqlParam> parmsList = new List<Kingdee.BOS.SqlParam>();
                parmsList.Add(new SqlParam("@MaterialIds", Kingdee.BOS.KDDbType.udt_inttable, chkMatrials));
                coll = QueryServiceHelper.GetDynamicObjectCollection(this.Context, query, parmsList);
            }

            else
            {
                coll = QueryServiceHelper.GetDynamicObjectCollection(this.Context, query);
            }

            validMaterialIds = coll.Select(s => s.GetDynamicValue<long>("FMATERIALID", 0)).Distinct().ToList();

            return validMaterialIds;
        }

        /// <summary>
        /// 获取方案中选择的组织
        /// </summary>
        /// <returns></returns>
        private List<long> GetPlanSchemeOrgIds()
        {
            // Returns an empty list when there is no parent view, no parent data or no positive
            // scheme id.
            List<long> orgIds = new List<long>();
            // 获取页面规划方案的组织
            if (this.View.ParentFormView != null)
            {
                var data = this.View.ParentFormView.Model.DataObject;
                if (!data.IsNullOrEmpty())
                {
                    // The plan scheme id is read from the parent form's data object, so this only
                    // works for parents that carry FSchemaId_Id.
                    long planSchemeId = data.GetDynamicObjectItemValue<long>("FSchemaId_Id", 0);
                    if (planSchemeId > 0)
                    {
                        QueryBuilderParemeter query = new QueryBuilderParemeter
                        {
                            FormId = "PLN_PLANSCHEME",
                            SelectItems = SelectorItemInfo.CreateItems("FUseOrgId,FDemandOrgId,FSupplyOrgId"),
                            FilterClauseWihtKey = string.Format(" FID={0} ", planSchemeId)
                        };
                        DynamicObjectCollection objs = QueryServiceHelper.GetDynamicObjectCollection(this.Context, query);
                        // Each scheme row adds its use, demand and supply organization. Missing
                        // values add 0, and duplicates are removed on return: 1, 1 and 2 give [1,
                        // 2].
                        foreach (var obj in objs)
                        {
                            long orgId = obj.GetDynamicValue<long>("FUseOrgId", 0);  // 使用组织
                            orgIds.Add(orgId);
                            orgId = obj.GetDynamicValue<long>("FDemandOrgId", 0);  // 需求组织
                            orgIds.Add(orgId);
                            orgId = obj.GetDynamicValue<long>("FSupplyOrgId", 0);  // 供应组织
                            orgIds.Add(orgId);
                        }
                    }
                }
            }
            return orgIds.Distinct().ToList();
        }
        #endregion

        /// <summary> 显示BOM维护界面 </summary>
        /// <param name="e">分录行双击参数</param>
        private void ShowBomForMaterial(EntityRowClickEventArgs e)
        {
            //物料内码
            long materialId = MFGBillUtil.GetValue<long>(this.View.Model, "FMaterialIdInt", e.Row);
            //BOM内码
            var bomId = MFGBillUtil.GetValue<long>(this.View.Model, "FIntBomId", e.Row);
            //组织内码
            var orgId = MFGBillUtil.GetValue<long>(this.View.Model, "FMaterialOrgId", e.Row);
            // When the integrity row already names a BOM, that BOM opens read-only through
            // ShowBomEdit, which does its own permission check.
            if (bomId != 0)
            {
                this.ShowBomEdit(bomId);
                return;
            }
            // 判断 BOM功能权限
            PermissionAuthResult permRslt = PermissionServiceHelper.FuncPermissionAuth(Context, new BusinessObject() { Id = "ENG_BOM" }, "6e44119a58cb4a8e86f6c385e14a17ad");  // 查看
            // The view permission on the BOM object is checked before a new BOM form is offered
            // for a material that has none.
            if (!permRslt.Passed)
            {
                this.View.ShowWarnningMessage(ResManager.LoadKDString("当前用户没有物料清单的查看权限！", "015098000002919", SubSystemType.MFG));
                return;
            }
            LowestBomCodeOption.T_NewBomFromIntegrityCheckParam foctmaterial = new LowestBomCodeOption.T_NewBomFromIntegrityCheckParam();
            foctmaterial.OrgId = orgId;
            foctmaterial.MaterialId = materialId;
            // 1、运算结果
            foctmaterial.SourceCaller = 1;

            // The close callback is empty, so nothing on this form is refreshed after the BOM form
            // closes.
            MFGBillUtil.ShowForm(this.View, "ENG_BOM", foctmaterial, result =>
             {
             });
        }

        /// <summary>  
        /// 显示BOM维护界面
        /// </summary>
        /// <param name="bomId">BOM内码</param>
        private void ShowBomEdit(long bomId)
        {
            //判断功能权限            
            PermissionAuthResult permRslt = PermissionServiceHelper.FuncPermissionAuth(Context, new BusinessObject() { Id = "ENG_BOM" }, "6e44119a58cb4a8e86f6c385e14a17ad");  // 查看
            // Permission is checked before the id, so a user without view rights gets the warning
            // even when the id is 0.
            if (!permRslt.Passed)
            {
                this.View.ShowWarnningMessage(ResManager.LoadKDString("当前用户没有物料清单的查看权限！", "015098000002919", SubSystemType.MFG));
                return;
            }
            // A zero id means no BOM on the row, and nothing opens.
            if (bomId == 0)
            {
                return;
            }

            BillShowParameter showParameter = new BillShowParameter();
            showParameter.FormId = "ENG_BOM";
            showParameter.ParentPageId = this.View.PageId;
            showParameter.MultiSelect = false;
            // The BOM opens in view status with its id as the primary key, as a child of this
            // page.
            showParameter.Status = OperationStatus.VIEW;
            showParameter.PKey = bomId.ToString();

            this.View.ShowForm(showParameter);
        }

        /// <summary>
        /// 计算物料累计提前期，并更新到物料中
        /// </summary>
        public void CalMtrlAccuLeadTime()
        {
            // Runs synchronously, and the success notice is shown after the helper returns.
            BOGaldeRoHelper.CalMtrlAccuLeadTime(this.Context);
            this.View.ShowMessage(ResManager.LoadKDString("更新物料的累计提前期成功", "015098000021831", SubSystemType.MFG), MessageBoxType.Notice);
        }

        /// <summary>
        /// 更新完整性检查参数，以防选单勾选不同物料/BOM组合/或未选物料
        /// </summary>
        /// <param name="bomCheckOption"></param>
        protected virtual OperateOption UpdateBomCheckOption(OperateOption bomCheckOption)
        {
            IEnumerable<DynamicObject> selBillDatas;
            // The option is changed only when it carries a non-empty MrpWizardSelBillDatas
            // selection. Otherwise it is returned unchanged. The same option object is mutated and
            // returned, and callers treat a null return as a signal to stop.
            if (bomCheckOption.TryGetVariableValue<IEnumerable<DynamicObject>>("MrpWizardSelBillDatas", out selBillDatas)
                && !ListUtils.IsEmpty(selBillDatas))
            {
                // key 物料ID  Value 辅助属性组合
                Dictionary<long, HashSet<long>> mtrlBomAuxGroups = new Dictionary<long, HashSet<long>>();
                // Builds one expansion source per distinct master, BOM and auxiliary property, and
                // records the selected rows' auxiliary properties per material in
                // mtrlBomAuxGroups.
                List<DynamicObject> bomExpandSources = this.BuildBomExpandSource(selBillDatas, mtrlBomAuxGroups);

                MemBomExpandOption expandOption = this.CreateMemBomExpandOption();
                // The selected rows are expanded forward in memory with the options from
                // CreateMemBomExpandOption. The expanded rows drive every id list set below.
                DynamicObject bomExpandResult = BomExpandServiceHelper.ExpandBomForwardMen(this.View.Context, bomExpandSources, expandOption);
                DynamicObjectCollection aimResult = bomExpandResult["BomExpandResult"] as DynamicObjectCollection;

                List<long> orgMaterialIds = new List<long>();
                // Master ids of every expanded material. They are used to find the same material
                // in each organization.
                long[] mtrlMastIds = aimResult.Select(s => s.GetDynamicValue<DynamicObject>("MaterialId", null).GetDynamicValue<long>("MsterId", 0)).Distinct().ToArray();
                // No masters means the expansion produced no rows. An error is shown and null is
                // returned, so the calling check stops.
                if (mtrlMastIds.Length == 0)
                {
                    string strError = string.Format("{0}", ResManager.LoadKDString("BOM展开结果为空！可能原因：物料计划策略为无。", "015098000019759", SubSystemType.MFG));
                    this.View.ShowErrMessage(strError);
                    return null;
                }
                string joinTable = StringUtils.GetSqlWithCardinality(mtrlMastIds.Length, "@FMtrlMastID");
                QueryBuilderParemeter query = new QueryBuilderParemeter
                {
                    FormId = "BD_MATERIAL",
                    SelectItems = SelectorItemInfo.CreateItems("FMATERIALID,FMASTERID,FUSEORGID"),
                };
                query.ExtJoinTables.Add(new ExtJoinTableDescription()
                {
                    FieldName = "FID",
                    ScourceKey = "FMASTERID",
                    TableName = joinTable,
                    TableNameAs = "TT"
                });
                List<SqlParam> parmsList = new List<Kingdee.BOS.SqlParam>();
                parmsList.Add(new SqlParam("@FMtrlMastID", Kingdee.BOS.KDDbType.udt_inttable, mtrlMastIds));
                DynamicObjectCollection orgMtrlInfos = QueryServiceHelper.GetDynamicObjectCollection(this.Context, query, parmsList);
                // Groups the organization-specific material rows by master for lookup per expanded
                // row.
                var orgMtrlInfosGroup = orgMtrlInfos.GroupBy(g => g.GetDynamicValue<long>("FMASTERID", 0)).ToDictionary(d => d.Key);
                
                foreach (DynamicObject obj in aimResult)
                {
                    DynamicObject bomObj = obj.GetDynamicValue<DynamicObject>("BomId", null);
                    long supplyOrgId = obj.GetDynamicValue<long>("SupplyOrgId_Id");
                    // The material id for the row is chosen in this order: the material of the
                    // row's BOM, then the material of the same master in the row's supply
                    // organization, then the row's own material. For example, master 10 with rows
                    // 11 in organization 1 and 12 in organization 2, no BOM and supply
                    // organization 2 gives 12.
                    long materialId = obj.GetDynamicValue<long>("MaterialId_Id", 0);  // 默认取编码
                    DynamicObject materialObj = obj.GetDynamicValue<DynamicObject>("MaterialId");
                    long msterId = materialObj == null ? materialId : materialObj.GetDynamicValue<long>("MsterId", 0);
                    if (bomObj != null)
                    {
                        //当前主物料的已存BOM顶阶物料ID
                        materialId = bomObj.GetDynamicValue<long>("MaterialId_Id", 0);
                    }
                    else if (supplyOrgId > 0 && orgMtrlInfosGroup.TryGetValue(msterId, out var mtutlInfos))
                    {
                        var supOrgMtrl = mtutlInfos.Where(w => w.GetDynamicValue<long>("FUSEORGID") == supplyOrgId).FirstOrDefault();
                        if (supOrgMtrl != null)
                        {
                            materialId = supOrgMtrl.GetDynamicValue<long>("FMATERIALID");
                        }
                    }
                    orgMaterialIds.Add(materialId);

                    // Auxiliary properties from the expanded rows are added to the same
                    // per-material sets that BuildBomExpandSource started, keyed by the chosen
                    // material id.
                    var aimAuxID = obj.GetDynamicValue<long>("AuxPropId_Id", 0);
                    if (aimAuxID > 0)
                    {
                        if (mtrlBomAuxGroups.Keys.Contains(materialId))
                        {
                            mtrlBomAuxGroups[materialId].Add(aimAuxID);
                        }
                        else
                        {
                            mtrlBomAuxGroups[materialId] = new HashSet<long>() { aimAuxID };
                        }
                    }
                }
                // These variables are what the integrity service and MaterialStatusCheck read:
                // distinct material ids, master ids, optional auxiliary groups, and a flag that
                // the check came from selected bills.
                bomCheckOption.SetVariableValue("materialIds", orgMaterialIds.Distinct().ToList());
                bomCheckOption.SetVariableValue("mtrlMastIds", mtrlMastIds.ToList());
                if (!ListUtils.IsEmpty(mtrlBomAuxGroups))
                {
                    bomCheckOption.SetVariableValue("MtrlBomAuxGroups", mtrlBomAuxGroups);
                }
                bomCheckOption.SetVariableValue("IsSelectedBill", true);
                // 整理单据行主键
                var soEIds = selBillDatas.Where(w => StringUtils.EqualsIgnoreCase(w.GetDynamicValue<string>("RelationFormId_Id"), "SAL_SaleOrder")).Select(s => s.GetDynamicValue<long>("RelationEntryId", 0)).Distinct().ToList();
                if (!soEIds.IsEmpty())
                {
                    bomCheckOption.SetVariableValue("soEIds", soEIds);
                }
                var roIds = selBillDatas.Where(w => StringUtils.EqualsIgnoreCase(w.GetDynamicValue<string>("RelationFormId_Id"), "PLN_REQUIREMENTORDER")).Select(s => s.GetDynamicValue<long>("RelationInterId", 0)).Distinct().ToList();
                if (!roIds.IsEmpty())
                {
                    bomCheckOption.SetVariableValue("roIds", roIds);
                }
                var fcEIds = selBillDatas.Where(w => StringUtils.EqualsIgnoreCase(w.GetDynamicValue<string>("RelationFormId_Id"), "PLN_FORECAST")).Select(s => s.GetDynamicValue<long>("RelationEntryId", 0)).Distinct().ToList();
                if (!fcEIds.IsEmpty())
                {
                    bomCheckOption.SetVariableValue("fcEIds", fcEIds);
                }
                var moEIds = selBillDatas.Where(w => StringUtils.EqualsIgnoreCase(w.GetDynamicValue<string>("RelationFormId_Id"), "PRD_MO")).Select(s => s.GetDynamicValue<long>("RelationEntryId", 0)).Distinct().ToList();
                if (!moEIds.IsEmpty())
                {
                    // Production order entry ids are converted into the entry ids of their
                    // production material lists, and the converted list is set only when it is
                    // non-empty.
                    var ppbEIds = PPBOGaldeRoHelper.GetPPBOMEntryIdesByMOEntryID(Context, moEIds, true);                    
                    if (!ppbEIds.IsEmpty())
                    {
                        bomCheckOption.SetVariableValue("ppbEIds", ppbEIds);
                    }                    
                }
                var ponIds = selBillDatas.Where(w => StringUtils.EqualsIgnoreCase(w.GetDynamicValue<string>("RelationFormId_Id"), "PLN_PLANORDER")).Select(s => s.GetDynamicValue<long>("RelationInterId", 0)).Distinct().ToList();
                if (!ponIds.IsEmpty())
                {
                    FormMetadata planOrderMeta = Kingdee.BOS.ServiceHelper.MetaDataServiceHelper.Load(this.Context, "PLN_PLANORDER") as FormMetadata;
                    // Only FID and the child material field are loaded from the plan orders, which
                    // is enough to read their BOM entry rows.
                    BusinessInfo tempPlanOrderInfo = planOrderMeta.BusinessInfo.GetSubBusinessInfo(new List<string>() { "FID","FMaterialIdChild" });
                    var planOrderDatas = Kingdee.BOS.ServiceHelper.BusinessDataServiceHelper.Load(this.Context, ponIds.Select(s => (object)s).Distinct().ToArray(), tempPlanOrderInfo.GetDynamicObjectType());
                    if (!ListUtils.IsEmpty(planOrderDatas))
                    {
                        List<long> plbEIds = new List<long>();
                        foreach (var planOrderData in planOrderDatas)
                        {
                            // Every entry row id of every loaded plan order goes into plbEIds.
                            DynamicObjectCollection plbColls = planOrderData.GetDynamicValue<DynamicObjectCollection>("PLBOMENTRY");
                            foreach (var plbColl in plbColls)
                            {
                                var tempId = plbColl.GetDynamicValue<long>("Id");
                                plbEIds.Add(tempId);
                            }
                        }
                        bomCheckOption.SetVariableValue("plbEIds", plbEIds);
                    }
                }                
                var bomids = new List<long>();
                foreach (var obj in aimResult)
                {
                    // The BOM id comes from BomId_Id. When that is 0, it falls back to the Id of
                    // the BomId object. Only positive ids are kept, and they are made distinct
                    // before being set.
                    long bomId = obj.GetDynamicValue<long>("BomId_Id", 0);
                    if (bomId == 0)
                    {
                        var tempBom = obj.GetDynamicValue<DynamicObject>("BomId", null);
                        if (!tempBom.IsNullOrEmpty())
                        {
                            bomId = tempBom.GetDynamicValue<long>("Id");
                        }
                    }

                    if (bomId > 0)
                    {
                        bomids.Add(bomId);
                    }
                }

                if (!bomids.IsEmpty())
                {
                    bomCheckOption.SetVariableValue("bomIds", bomids.Distinct().ToList());
                }
            }
            return bomCheckOption;
        }

        /// <summary>
        /// 构建 Bom 展开源数据
        /// </summary>
        /// <param name="selEntrys">选择单据</param>
        /// <returns></returns>
        private List<DynamicObject> BuildBomExpandSource(IEnumerable<DynamicObject> selEntrys, Dictionary<long, HashSet<long>> mtrlBomAuxGroups)
        {
            List<DynamicObject> targets = new List<DynamicObject>();

            // Keys of the form "material|supply organization" map to the material id to use in
            // that supply organization; the service fills in the values.
            Dictionary<string, long> canUsedMaterialOrgs = new Dictionary<string, long>();

            #region 获取物料的可使用组织
            foreach (DynamicObject selEntry in selEntrys)
            {
                var demadnOrgId = selEntry.GetDynamicValue<long>("DemandOrgId_Id", 0);
                var supOrgId = selEntry.GetDynamicValue<long>("SupplyOrgId_Id", 0);
                var materialId = selEntry.GetDynamicValue<long>("MaterialId_Id", 0);
                var auxid = selEntry.GetDynamicValue<long>("AuxPropId_Id");
                // Auxiliary properties of the selected rows are collected per material as they are
                // read, in the set the caller later extends.
                if (auxid > 0)
                {
                    if (mtrlBomAuxGroups.Keys.Contains(materialId))
                    {
                        mtrlBomAuxGroups[materialId].Add(auxid);
                    }
                    else
                    {
                        mtrlBomAuxGroups[materialId] = new HashSet<long>() { auxid };
                    }
                }
                // Only rows whose supply organization is set and differs from the demand
                // organization need a supply-organization material. For example, material 5 with
                // supply organization 2 and demand organization 1 gives the key "5|2".
                if (supOrgId != demadnOrgId && supOrgId != 0)
                {
                    string orgmaterialKey = string.Format("{0}|{1}", materialId, supOrgId);
                    canUsedMaterialOrgs[orgmaterialKey] = 0;
                }
            }
            // The service replaces the dictionary with resolved material ids per key. The second
            // pass looks keys up in the returned dictionary.
            canUsedMaterialOrgs = BomCheckServiceHelper.GetSupplyOrgMaterialIds(this.Context, canUsedMaterialOrgs);
            #endregion


            HashSet<string> selData = new HashSet<string>();
            foreach (DynamicObject selEntry in selEntrys)
            {
                var demadnOrgId = selEntry.GetDynamicValue<long>("DemandOrgId_Id", 0);
                var supOrgId = selEntry.GetDynamicValue<long>("SupplyOrgId_Id", 0);
                var materialId = selEntry.GetDynamicValue<long>("MaterialId_Id", 0);
                var bomId = selEntry.GetDynamicValue<long>("BomId_Id", 0);
                var auxId = selEntry.GetDynamicValue<long>("AuxPropID_Id", 0);

                // BOM lookup uses the supply organization. When that is 0, it falls back to the
                // material's use organization.
                long expandOrgId = supOrgId;
                long msterId = 0;  // 当前物料的主表标识
                DynamicObject materialObj = selEntry.GetDynamicValue<DynamicObject>("MaterialId");
                if (!materialObj.IsNullOrEmpty())
                {
                    if (expandOrgId == 0)
                    { 
                        expandOrgId = materialObj.GetDynamicValue<long>("UseOrgId_Id", 0);
                    }
                    msterId = materialObj.GetDynamicValue<long>("MsterID", 0);
                }

                BomForwardSourceDynamicRow source = (BomForwardSourceDynamicRow)BomForwardSourceDynamicRow.CreateInstance();
                // 销售订单在Apbom界面选择的编码，展开时编码不一样会导致物料Null值异常
                source.BomId_Id = bomId;
                string orgmaterialKey = string.Format("{0}|{1}", materialId, supOrgId);
                long aimMaterialID = 0;
                // 存在使用组织且可使用
                if (supOrgId != 0 && supOrgId != demadnOrgId && (canUsedMaterialOrgs.TryGetValue(orgmaterialKey, out aimMaterialID)))
                {
                    source.MaterialId_Id = aimMaterialID;
                }
                else
                {
                    source.MaterialId_Id = materialId;
                }
                source.UnitId_Id = selEntry.GetDynamicValue<long>("UnitID_Id", 0);
                source.DemandOrgId_Id = demadnOrgId;

                // Without a BOM and with a known master, the highest-version BOM for that master,
                // organization and auxiliary property is used.
                if (source.BomId_Id == 0 && msterId > 0)
                {
                    // 获取最高版本的BOM
                    source.BomId_Id = BOGaldeRoHelper.GetHightVersionBomKey(this.Context, msterId, expandOrgId, auxId);
                }

                // Sources are unique by master, BOM and auxiliary property. For example, two sales
                // order rows with master 10, BOM 500 and auxiliary property 0 produce one source.
                var repeatedChkStr = string.Format("{0}|{1}|{2}", msterId, source.BomId_Id, auxId);
                if (!selData.Contains(repeatedChkStr))
                {
                    selData.Add(repeatedChkStr);
                    targets.Add(source.DataEntity);
                }
            }
            return targets;
        }

        /// <summary>
        /// 创建低位码运算时的展开选项
        /// </summary>
        /// <returns></returns>
        private MemBomExpandOption CreateMemBomExpandOption()
        {
            OperateOption option = OperateOption.Create();  // 参数选项

            // The expansion converts unit quantities from unit to demand and takes its validity
            // date from the server system date.
            MemBomExpandOption expandOption = new MemBomExpandOption
            {
                BomExpandId = "A774E94F-ADC8-4F51-9626-A98C48E66434",
                SysDate = MFGServiceHelper.GetSysDate(this.View.Context),
                IsConvertUnitQty = true,
                BomExpandCalType = Enu_BomExpandCalType.UnitToDemand
            };
            // The MRP initialization flag is written into a fresh option, which is merged into the
            // expansion's existing option rather than replacing it.
            OperateOptionExtUtil.SetBomOptionInitByMrpFlag(option, true);
            expandOption.Option = expandOption.Option.Merge(option);
            expandOption.Mode = Enu_BomExpandMode.SmallLargeQty;
            // Substitutes and planning strategy are considered. Virtual materials are kept and
            // expanded, forbidden materials are not expanded, and skip rows and expired materials
            // are kept.
            expandOption.CsdSubstitution = true;
            expandOption.DeleteVirtualMaterial = false;
            expandOption.ExpandLevelTo = 0;
            expandOption.CsdMtrlPlanStrategy = true;
            expandOption.DeleteSkipRow = false;
            expandOption.DeleteExpireMaterial = false;
            expandOption.ExpandVirtualMaterial = true;
            expandOption.IsExpandForbidden = false;
            expandOption.ValidDate = expandOption.SysDate;

            return expandOption;
        }
    }

}
