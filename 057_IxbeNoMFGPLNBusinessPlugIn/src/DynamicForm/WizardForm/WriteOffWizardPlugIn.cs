/*
 * Drives a three-step write-off wizard: step one collects dates and a policy, step two shows
 * sales-order and production-order scope grids, and step three shows the result rows. Button
 * clicks and step changes go through three case-insensitive dictionaries of handlers filled in
 * OnInitialize, with step handlers keyed as container key, underscore, direction. Entering step
 * two rebuilds the shared _writeOffOption and fills the scope grids. The Next click on step two
 * then runs WriteOffServiceHelper.DoWriteOff on a background task, while OnQueryProgressValue
 * polls progress with the same option. The run stores its rows in _lstResultData, which are copied
 * into FEntityResult when step three is entered.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args.WizardForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel;
using Kingdee.BOS.Core.DynamicForm.PlugIn.WizardForm;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG.EnumConst;
using IxbeNo.Core.MFG.PLN.ParamOption;
using IxbeNo.Core.MFG.Utils;
using IxbeNo.MFG.ServiceHelper;
using IxbeNo.MFG.ServiceHelper.PLN;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.EntityElement;
using IxbeNo.Core.MFG.Common;
using static IxbeNo.MFG.Common.BusinessEntity.PLN.WriteOffWizardView;
using Kingdee.BOS.Core.Metadata.FormElement;
using IxbeNo.MFG.BusinessCommon;

namespace IxbeNo.MFG.PLN.Business.PlugIn.DynamicForm.WizardForm
{
    /// <summary>
    /// 计划运算向导表单插件
    /// </summary>
    [Description("计划运算向导表单插件")]
    public class WriteOffWizardPlugIn : AbstractWizardFormPlugIn
    {
        #region 变量
        /// <summary>
        /// 冲销运算参数
        /// </summary>
        private WriteOffOption _writeOffOption;
        /// <summary>
        /// Result rows of the last run. RunWriteOff replaces them on the background task and
        /// ShowWriteOffResult copies them into the FEntityResult grid. The list starts empty, so
        /// entering step three before any run leaves that grid unchanged.
        /// </summary>
        private List<EntityResult> _lstResultData = new List<EntityResult>();

        #region 事件句柄
        /// <summary>
        /// 向导界面步骤切换前事件字典{步骤Key_方向, 方法句柄}
        /// (IgnoreCaseStringComparer：忽略大小写字符串比较)
        /// </summary>
        private ConcurrentDictionary<string, Action<WizardStepChangingEventArgs>> _stepChangingEventHandler
            = new ConcurrentDictionary<string, Action<WizardStepChangingEventArgs>>(new IgnoreCaseStringComparer());

        /// <summary>
        /// 向导界面步骤切换后事件字典{步骤Key_方向, 方法句柄}
        /// (IgnoreCaseStringComparer：忽略大小写字符串比较)
        /// </summary>
        private ConcurrentDictionary<string, Action<WizardStepChangedEventArgs>> _stepChangedEventHandler
            = new ConcurrentDictionary<string, Action<WizardStepChangedEventArgs>>(new IgnoreCaseStringComparer());

        /// <summary>
        /// 按钮点击事件字典{标示, 方法句柄}
        /// (IgnoreCaseStringComparer：忽略大小写字符串比较)
        /// </summary>
        private ConcurrentDictionary<string, Action<ButtonClickEventArgs>> _buttonClickEventHandlers
            = new ConcurrentDictionary<string, Action<ButtonClickEventArgs>>(new IgnoreCaseStringComparer());
        #endregion
        #endregion 变量

        #region 事件
        #region 按钮点击
        /// <summary>
        /// 下一步点击
        /// </summary>
        /// <param name="e"></param>
        protected void ButtonClick_FNext(ButtonClickEventArgs e)
        {
            // A query-only user is refused before any step logic: the click is cancelled and
            // nothing else runs.
            if (MFGCommonUtil.IsOnlyQueryUser(this.Context))
            {
                this.View.ShowErrMessage(String.Format(ResManager.LoadKDString("用户“{0}”为仅查询许可用户，不能执行 “下一步” 操作，请联系系统管理员！", "015098000016623", SubSystemType.MFG), this.Context.UserName));
                e.Cancel = true;
                return;
            }
            // Only the Next click on FPanelStep2 while FComputeStatus is not 3 starts a run. On
            // any other step, or once a run has set status 3, the method returns without
            // cancelling, so the wizard's normal step change goes ahead. On step two that later
            // click is the one that leads to step three and ShowWriteOffResult.
            if (View.CurrentWizardStep.ContainerKey != "FPanelStep2" 
                || MFGBillUtil.GetValue<int>(View.Model, "FComputeStatus") == 3)
            {
                return;
            }
            // Cancelling keeps the wizard on step two while the run proceeds in the background.
            e.Cancel = true;
            // Each run gets a new TmpProgressComputeId on the shared option, the same object that
            // OnQueryProgressValue hands to GetProgressRate.
            _writeOffOption.TmpProgressComputeId = Guid.NewGuid().ToString();

            // Status 2 marks a run in progress. The finally block below sets 3, which lets the
            // next Next click through the check above.
            Model.SetValue("FComputeStatus", "2");
            View.GetControl<Panel>("FPanelBar").Visible = true;
            View.GetControl<ProgressBar>("FProgressBar").Start(1);

            // The work runs in a task started with Task.Factory.StartNew, so this click handler
            // returns at once while progress is read through OnQueryProgressValue.
            Task.Factory.StartNew(() => 
            {
                try
                {
                    // The task's thread takes its language from the user's locale first, so
                    // resource strings loaded during the run follow that language.
                    CultureInfoUtils.SetCurrentLanguage(Context, Context.UserLocale.LCID);
                    RunWriteOff();
                }
                catch (Exception ex)
                {
                    // Any exception is caught here and shown with its message appended; without
                    // this the failure would stay inside the task unseen.
                    View.ShowErrMessage(ResManager.LoadKDString("冲销过程遇到未知错误：", "015098000002969", SubSystemType.MFG) + ex.Message);
                }
                finally
                {
                    // Runs on success and on failure alike, so status 3 is reached either way and
                    // the Next button loses the "冲销" caption that StepChanging_FPanelStep1To2 gave
                    // it.
                    Model.SetValue("FComputeStatus", "3");
                    View.GetControl<Button>("FNext").Text = ResManager.LoadKDString("下一步", "015098000002964", SubSystemType.MFG);
                }
            });
        }

        /// <summary>
        /// 直接冲销
        /// </summary>
        /// <param name="e"></param>
        protected void ButtonClick_FBtnDireCalc(ButtonClickEventArgs e)
        {
            if (MFGCommonUtil.IsOnlyQueryUser(this.Context))
            {
                View.ShowErrMessage(String.Format(ResManager.LoadKDString("用户“{0}”为仅查询许可用户，不能执行 “直接冲销” 操作，请联系系统管理员！", "015098000016627", SubSystemType.MFG), this.Context.UserName));
                e.Cancel = true;
                return;
            }
            // Sets FisDirectWriteOff so that GetAllOrderInScope skips refilling the scope grids.
            // It then simulates two Next clicks through the view service, each passing through
            // ButtonClick and ButtonClick_FNext. The first leaves step one, which runs the date
            // checks and builds the option on entering step two. The second, when the wizard is on
            // FPanelStep2, starts the run.
            View.Model.SetValue("FisDirectWriteOff", true);
            (View as IDynamicFormViewService).ButtonClick("FNext", "");
            (View as IDynamicFormViewService).ButtonClick("FNext", "");
        }
        #endregion

        #region 菜单重载
        /// <summary>
        /// 运算——方法
        /// </summary>
        private void RunWriteOff()
        {
            // Both lists stay null when a grid has no data collection or no rows, and that null is
            // passed to DoWriteOff as is.
            List<DynamicObject> lstSoEntity = null;
            List<DynamicObject> lstFoEntity = null;
            //获取销售订单范围数据
            Entity curEntityObj = View.BusinessInfo.GetEntryEntity("FSoEntity");
            DynamicObjectCollection curEntityData = this.View.Model.GetEntityDataObject(curEntityObj);

            if (curEntityData != null && curEntityData.Count > 0)
            {
                // Only rows whose IsSelectSo flag is true are sent; a grid with rows but none
                // ticked yields an empty list rather than null.
                var lstBillObj = curEntityData.Where(c => (bool)c["IsSelectSo"]);
                lstSoEntity = lstBillObj.ToList();
            }

            //获取生产订单范围数据
            curEntityObj = View.BusinessInfo.GetEntryEntity("FFoEntity");
            curEntityData = this.View.Model.GetEntityDataObject(curEntityObj);

            if (curEntityData != null && curEntityData.Count > 0)
            {
                // Same filter for production orders, using IsSelectFo.
                var lstBillObj = curEntityData.Where(c => (bool)c["IsSelectFo"]);
                lstFoEntity = lstBillObj.ToList();
            }
            // Called on the background task; _writeOffOption is the object InitialOption built
            // when step two was entered.
            var optResult = WriteOffServiceHelper.DoWriteOff(this.Context, _writeOffOption, lstSoEntity, lstFoEntity);

            // FuncResult is cast directly. A null stays null, so ShowWriteOffResult then changes
            // nothing, and any other type throws, which the catch in ButtonClick_FNext reports.
            _lstResultData = (List<EntityResult>)optResult.FuncResult;
        }

        /// <summary>
        /// 获取新的订单追溯组织（需要重写）
        /// </summary>
        /// <returns></returns>
        public virtual List<long> GetOrgs()
        {
            // The base returns an empty list, which InitialOption stores as Orgs; a derived class
            // can override it to supply organisation ids.
            return new List<long>();
        }
        #endregion 菜单重载

        #region 事件帮助类
        #region 公共方法

        /// <summary>
        /// 初始化计算参数对象
        /// </summary>
        private void InitialOption()
        {
            // The option is rebuilt from scratch each time step two is entered, with a new id and
            // the form metadata of PLN_WriteOff and PLN_WriteOffResult.
            Kingdee.BOS.Core.Metadata.FormMetadata pLPFormMetadata = MetaDataServiceHelper.GetFormMetaData(this.Context, "PLN_WriteOff");
            Kingdee.BOS.Core.Metadata.FormMetadata pLSUModelMetadata = MetaDataServiceHelper.GetFormMetaData(this.Context, "PLN_WriteOffResult");
            _writeOffOption = new WriteOffOption(pLPFormMetadata, pLSUModelMetadata, Guid.NewGuid().ToString());
            _writeOffOption.StartDate = MFGBillUtil.GetValue<DateTime>(View.Model, "FStartDay");

            _writeOffOption.EndData = MFGBillUtil.GetValue<DateTime>(View.Model, "FEndDay");
            _writeOffOption.IsCalcUnApprove = MFGBillUtil.GetValue<bool>(View.Model, "FIsCalcUnApprove");
            _writeOffOption.IsCloseCalc = MFGBillUtil.GetValue<bool>(View.Model, "FIsCloseCalc");
            // This policy value decides which day fields are read below.
            _writeOffOption.WriteOffPolicy = MFGBillUtil.GetValue<int>(View.Model, "FWriteOffPolicy");

            _writeOffOption.Orgs = GetOrgs();
            // Worked cases: policy 1 reads only FFDayF into ForwardDays, and policy 2 reads only
            // FBDayB into BackwardDays. Policy 3 with FFDayFB = 5 and FBDayFB = 2 gives
            // ForwardDays 5 and BackwardDays 2, and policy 4 reads FBDayBF and FFDayBF. Any other
            // value sets neither field, leaving both at the new option's defaults.
            switch (_writeOffOption.WriteOffPolicy)
            {
                case 1:
                    _writeOffOption.ForwardDays = MFGBillUtil.GetValue<int>(View.Model, "FFDayF");
                    break;
                case 2:
                    _writeOffOption.BackwardDays = MFGBillUtil.GetValue<int>(View.Model, "FBDayB");
                    break;
                case 3:
                    _writeOffOption.ForwardDays = MFGBillUtil.GetValue<int>(View.Model, "FFDayFB");
                    _writeOffOption.BackwardDays = MFGBillUtil.GetValue<int>(View.Model, "FBDayFB");
                    break;
                case 4:
                    _writeOffOption.BackwardDays = MFGBillUtil.GetValue<int>(View.Model, "FBDayBF");
                    _writeOffOption.ForwardDays = MFGBillUtil.GetValue<int>(View.Model, "FFDayBF");
                    break;
                default:
                    break;
            }
        }
        #endregion

        #region override事件
        /// <summary>
        /// 界面打开前事件，检查是否已启用多组织冲销
        /// </summary>
        /// <param name="e"></param>
        public override void PreOpenForm(PreOpenFormEventArgs e)
        {
            // The stored profile is an int turned into a bool, so any non-zero value counts as
            // enabled and cancels the opening with the message below.
            bool isMulOrgWriteOff = Convert.ToBoolean(MFGServiceHelper.GetSystemProfile<int>
                (e.Context, 0, "MFG_PLNParam", "IsEnableMultiOrgWriteOff"));
            if (isMulOrgWriteOff)
            {
                e.Cancel = true;
                e.CancelMessage = ResManager.LoadKDString("已经启用多组织冲销，请使用多组织预测冲销功能！", "015098000019690", SubSystemType.MFG);
            }

            // Called whether or not the opening was cancelled above.
            MFGLicenseVerifier.CheckViewOnlyOperation(e.Context);
        }

        /// <summary>
        /// 界面创建事件
        /// </summary>
        /// <param name="e"></param>
        public override void OnInitialize(InitializeEventArgs e)
        {
            // Registration runs here so the dictionaries are filled before ButtonClick and the
            // step events look handlers up in them.
            base.OnInitialize(e);

            AddFieldDataChangedHandler();
            AddStepChangingEventHandler();
            AddStepChangedEventHandler();
            AddButtonClickEventHandler();
        }
       
        public override void BeforeBindData(EventArgs e)
        {
            base.BeforeBindData(e);
            // Initial button state for step one. StepChanging_FPanelStep1To2 flips it, and
            // StepChanging_FPanelStep2To1 restores it when going back.
            View.GetControl<Button>("FBtnDiretCalc").Visible = true;
            View.GetControl<Button>("FFinish").Visible = false;
            View.GetControl<Panel>("FPanelBar").Visible = false;
        }

        /// <summary>
        /// 进度条值修改
        /// </summary>
        /// <param name="e"></param>
        public override void OnQueryProgressValue(QueryProgressValueEventArgs e)
        {
            base.OnQueryProgressValue(e);
            // Before step two has been entered there is no option to query, so a zero value and a
            // waiting caption are returned.
            if (_writeOffOption == null) 
            {
                e.Value = 0;
                e.Caption = ResManager.LoadKDString("正在初始环境……请稍候", "015098000002968", SubSystemType.MFG);
                return;
            }

            var optResult = WriteOffServiceHelper.GetProgressRate(this.Context, _writeOffOption);
            var progress = optResult.FuncResult as TaskProgressItem;
            // If the service result is not a TaskProgressItem, e keeps whatever the base call left
            // in it.
            if (progress != null)
            {
                e.Value = progress.ProgressValue;
                e.Caption = progress.Message;
            }
        }

        /// <summary>
        /// 按钮事件
        /// </summary>
        /// <param name="e"></param>
        public override void ButtonClick(ButtonClickEventArgs e)
        {
            base.ButtonClick(e);
            Action<ButtonClickEventArgs> handleMethod;
            // Keys are matched ignoring case; a key with no registered handler is passed over
            // after the base handling.
            if (_buttonClickEventHandlers.TryGetValue(e.Key, out handleMethod) && handleMethod != null)
            {
                handleMethod(e);
            }
        }

        /// <summary>
        /// 向导界面步骤切换前事件
        /// </summary>
        /// <param name="e"></param>
        public override void WizardStepChanging(WizardStepChangingEventArgs e)
        {
            base.WizardStepChanging(e);
            // 防止初次显示界面时不能向首步切换
            if (e.OldWizardStep == null)
            {
                return;
            }

            Action<WizardStepChangingEventArgs> handleMethod;
            // Handlers are looked up by the step being left plus e.UpDownEnum, which is why the
            // step-one date checks are registered under FPanelStep1.
            string sKey = string.Format("{0}_{1}", e.OldWizardStep.ContainerKey, e.UpDownEnum);
            if (_stepChangingEventHandler.TryGetValue(sKey, out handleMethod) && handleMethod != null)
            {
                handleMethod(e);
            }
        }

        /// <summary>
        /// 向导界面步骤切换后事件
        /// </summary>
        /// <param name="e"></param>
        public override void WizardStepChanged(WizardStepChangedEventArgs e)
        {
            base.WizardStepChanged(e);

            Action<WizardStepChangedEventArgs> handleMethod;
            // Unlike the changing event, the key uses the step just entered. That is why the scope
            // loader is registered under FPanelStep2 and the result display under FPanelStep3.
            string sKey = string.Format("{0}_{1}", e.WizardStep.ContainerKey, e.UpDownEnum);
            if (_stepChangedEventHandler.TryGetValue(sKey, out handleMethod) && handleMethod != null)
            {
                handleMethod(e);
            }
        }
        #endregion override事件
        #endregion 事件帮助类

        #region 事件注册
        /// <summary>
        /// 注册值更改事件委托（主要用于结构性的改变：如全选、是否关联数据源）
        /// </summary>
        private void AddFieldDataChangedHandler()
        {
        }

        #region 步骤切换前需要进行的各种操作
        /// <summary>
        /// 注册步骤切换前事件委托
        /// </summary>
        private void AddStepChangingEventHandler()
        {
            // Two entries share FPanelStep2 and differ only by direction, 1 for forward and 2 for
            // back.
            AddStepChangingEventHandler("FPanelStep1", StepChanging_FPanelStep1To2, 1);  //第一步附加数据
            AddStepChangingEventHandler("FPanelStep2", StepChanging_FPanelStep2To3, 1);  //第二步去运算方案
            AddStepChangingEventHandler("FPanelStep2", StepChanging_FPanelStep2To1, 2);  //第二步返回第一步
        }

        /// <summary>
        /// 注册步骤切换前事件委托（供外部插件类扩展）
        /// </summary>
        /// <param name="stepKey">步骤Key</param>
        /// <param name="func">方法委托：向导界面步骤切换前事件</param>
        /// <param name="stepDirection">切换方向：1-向下切换（默认），2-向上切换</param>
        private void AddStepChangingEventHandler(string stepKey, Action<WizardStepChangingEventArgs> func, int stepDirection = 1)
        {
            // The update factory returns the existing value, so registering the same step and
            // direction twice keeps the first handler and drops the new one.
            _stepChangingEventHandler.AddOrUpdate(string.Format("{0}_{1}", stepKey, stepDirection),
                func, (key, instance) => { return instance; });
        }
        #endregion 步骤切换前需要进行的各种操作

        #region 步骤切换后需要进行的各种操作
        /// <summary>
        /// 注册步骤切换后事件委托
        /// </summary>
        private void AddStepChangedEventHandler()
        {
            AddStepChangedEventHandler("FPanelStep2", StepChanged_FPanelStep1_UpTo2, 1);  //第一步附加数据
            AddStepChangedEventHandler("FPanelStep3", StepChanged_FPanelStep2_UpTo3, 1);  //第二步去运算方案
        }

        /// <summary>
        /// 注册步骤切换后事件委托（供外部插件类扩展）
        /// </summary>
        /// <param name="stepKey">步骤Key</param>
        /// <param name="func">方法委托：向导界面步骤切换后事件</param>
        /// <param name="stepDirection">切换方向：1-向下切换（默认），2-向上切换</param>
        private void AddStepChangedEventHandler(string stepKey, Action<WizardStepChangedEventArgs> func, int stepDirection = 1)
        {
            // Same first-wins rule as the changing registration.
            _stepChangedEventHandler.AddOrUpdate(string.Format("{0}_{1}", stepKey, stepDirection),
                func, (key, instance) => { return instance; });
        }
        #endregion 步骤切换后需要进行的各种操作

        #region 按钮点击事件
        /// <summary>
        /// 注册按钮点击事件委托
        /// </summary>
        private void AddButtonClickEventHandler()
        {
            // Keys are the button keys seen in ButtonClick's e.Key; a duplicate key keeps the
            // first handler.
            _buttonClickEventHandlers.AddOrUpdate("FBtnDiretCalc", ButtonClick_FBtnDireCalc, (key, instance) => { return instance; });
            _buttonClickEventHandlers.AddOrUpdate("FNext", ButtonClick_FNext, (key, instance) => { return instance; });
        }
        #endregion 按钮点击事件

        #endregion 事件注册

        #region 事件实现
        #region 步骤切换后需要进行的各种操作 Event Handler Implement
        //第一步到第二步
        /// <summary>
        /// 切换步骤后第一步到第二步
        /// </summary>
        /// <param name="e"></param>
        private void StepChanged_FPanelStep1_UpTo2(WizardStepChangedEventArgs e)
        {
            //获取销售订单和生产订单数据
            GetAllOrderInScope();
        }

        //第二步到第三步
        /// <summary>
        /// 切换步骤后第二步到第三步
        /// </summary>
        /// <param name="e"></param>
        private void StepChanged_FPanelStep2_UpTo3(WizardStepChangedEventArgs e)
        {
            // Reached when the wizard has entered FPanelStep3, which happens on the Next click
            // that ButtonClick_FNext lets through once FComputeStatus is 3.
            ShowWriteOffResult();
        }

        #endregion 步骤切换后需要进行的各种操作 Event Handler Implement

        #region 公共方法
        /// <summary>
        /// 获取销售订单范围数据、生产订单范围数据
        /// </summary>
        private void GetAllOrderInScope()
        {
            //1. 初始化冲销参数对象
            InitialOption();

            // Direct write-off stops once the option is built, so the scope grids keep whatever
            // rows they had and no AfterSelectBill operation is invoked.
            if (MFGBillUtil.GetValue<bool>(View.Model, "FisDirectWriteOff"))
                return;

            //2. 获取销售订单范围数据
            Model.BeginIniti();
            IsFillSoEntity(true);
            //3. 获取生产订单范围数据
            IsFillSoEntity(false);
            Model.EndIniti();
            //4. 刷新界面上的销售订单与生产订单表格
            View.UpdateView("FSoEntity");
            View.UpdateView("FFoEntity");
            //5. 如果有单据服务步骤中执行动作AfterSelectBill，那么在此调用

            if (ListUtils.IsEmpty(View.BusinessInfo.GetForm().FormOperations))
                return;
            // The operation is matched by name ignoring case and invoked only when the form
            // defines it; a form with no operations returns just above.
            FormOperation operation = View.BusinessInfo.GetForm().FormOperations.Where(w => w.Operation.EqualsIgnoreCase("AfterSelectBill"))
                .FirstOrDefault();
            if (operation != null)
            {
                View.InvokeFormOperation("AfterSelectBill");
            }
        }

        /// <summary>
        /// 判断是否有需要填入数据的订单
        /// </summary>
        /// <param name="fillSoEntity">true：获取销售订单数据集合；false：获取生产订单数据集合</param>
        private void IsFillSoEntity(bool fillSoEntity)
        {
            string entityKey = fillSoEntity ? "FSoEntity" : "FFoEntity";
            // Sales-order scope comes from GetSoScope and production-order scope from GetFoScope,
            // both reading the freshly built _writeOffOption.
            var result = fillSoEntity ? WriteOffServiceHelper.GetSoScope(this.Context, _writeOffOption) : WriteOffServiceHelper.GetFoScope(this.Context, _writeOffOption);
            // A null FuncResult is treated the same as an empty range.
            var lstData = (List<DynamicObject>)result.FuncResult;
            Entity curEntityObj = this.Model.BillBusinessInfo.GetEntryEntity(entityKey);

            // The grid is cleared first, so a range with no rows leaves no rows of the last range.
            var curEntityData = this.Model.GetEntityDataObject(curEntityObj);
            curEntityData.Clear();
            if (lstData != null && lstData.Count > 0)
            {
                foreach (var itemData in lstData)
                {
                    // Rows from the service are added to the grid's collection as they are.
                    curEntityData.Add(itemData);
                }
                return;
            }
        }

        /// <summary>
        /// 显示冲销结果
        /// </summary>
        private void ShowWriteOffResult()
        {
            EntryEntity curParamObj = View.BillBusinessInfo.GetEntryEntity("FEntityResult");

            // An empty or null result returns before the grid is touched, so rows from an earlier
            // run stay in FEntityResult.
            if (_lstResultData == null || _lstResultData.Count < 1)
            {
                return;
            }
            Model.BeginIniti();
            //更改指定分录控件的参数对象
            DynamicObjectCollection curParamData = this.Model.GetEntityDataObject(curParamObj);
            // Otherwise the old rows are cleared first, so the grid shows only this run's results.
            curParamData.Clear();

            foreach (var item in _lstResultData)
            {
                curParamData.Add(item);
            }

            Model.EndIniti();
            View.UpdateView("FEntityResult");
        }
        #endregion 公共方法

        #region 步骤切换前需要进行的各种操作 Event Handler Implement
        //第一步到第二步
        /// <summary>
        /// 切换步骤前第一步到第二步
        /// </summary>
        /// <param name="e"></param>
        private void StepChanging_FPanelStep1To2(WizardStepChangingEventArgs e)
        {
            //1. 获取日期，检查参数合法性
            DateTime startDay = MFGBillUtil.GetValue<DateTime>(View.Model, "FStartDay");
            DateTime sysDate = MFGServiceHelper.GetSysDate(Context);
            // The system date is cut to midnight through a short-date string round trip, so a
            // start day equal to today passes. With a system time of 10:30 today, a start of today
            // is allowed and a start of yesterday is refused.
            if (startDay < Convert.ToDateTime(sysDate.ToShortDateString()))
            {
                e.Cancel = true;
                this.View.ShowErrMessage(ResManager.LoadKDString("冲销开始日期不能小于当前系统日期。", "015098000002970", SubSystemType.MFG));
                return;
            }
            // Only a start later than the end fails; equal start and end days pass.
            if (MFGBillUtil.GetValue<DateTime>(View.Model, "FStartDay") > MFGBillUtil.GetValue<DateTime>(View.Model, "FEndDay"))
            {
                e.Cancel = true;
                this.View.ShowErrMessage(ResManager.LoadKDString("冲销结束日期不能小于冲销开始日期。", "015098000002971", SubSystemType.MFG));
                return;
            }
            // Once validation passes, step two hides the direct button, shows Finish and gives
            // Next the "冲销" caption, which the finally block in ButtonClick_FNext later resets.
            View.GetControl<Button>("FBtnDiretCalc").Visible = false;
            View.GetControl<Button>("FFinish").Visible = true;
            View.GetControl<Button>("FNext").Text = ResManager.LoadKDString("冲销", "015098000002972", SubSystemType.MFG);
        }

        //第二步到第三步
        /// <summary>
        /// 切换步骤前第二步到第三步
        /// </summary>
        /// <param name="e"></param>
        private void StepChanging_FPanelStep2To3(WizardStepChangingEventArgs e)
        {
            //显示结果已挪到step_changed事件
        }

        //第二步到第一步
        /// <summary>
        /// 切换步骤前第二步到第一步
        /// </summary>
        /// <param name="e"></param>
        private void StepChanging_FPanelStep2To1(WizardStepChangingEventArgs e)
        {
            // Going back restores the button state set in BeforeBindData and the normal Next
            // caption.
            View.GetControl<Button>("FBtnDiretCalc").Visible = true;
            View.GetControl<Button>("FFinish").Visible = false;
            View.GetControl<Button>("FNext").Text = ResManager.LoadKDString("下一步", "015098000002964", SubSystemType.MFG);
        }

        #endregion 步骤切换前需要进行的各种操作 Event Handler Implement
        #endregion 事件实现
        #endregion

        /// <summary>
        /// 忽略大小写字符串比较
        /// </summary>
        internal class IgnoreCaseStringComparer : IEqualityComparer<string>
        {
            public bool Equals(string x, string y)
            {
                // Two nulls are equal and a single null is not, before the case-insensitive
                // compare.
                if (x == null && y == null)
                {
                    return true;
                }
                if (x == null || y == null)
                {
                    return false;
                }
                return x.EqualsIgnoreCase(y);
            }

            public int GetHashCode(string obj)
            {
                // Hashing the lower-cased text gives keys that differ only in case the same hash,
                // matching Equals.
                return obj.ToLower().GetHashCode();
            }
        }
    }
}
