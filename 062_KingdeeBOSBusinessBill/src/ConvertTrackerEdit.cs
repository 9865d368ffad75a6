/*
 * Controls a bill edit view opened by push-down (conversion) or select. CreateNewData takes the
 * converted bill object from the parent view's session. AfterBindData shows conversion warnings,
 * hides menus on request, and opens network-control records for the source bills, which are
 * committed on a later binding or on close. Quantity fields tied to link-table write-back fields
 * are kept in step with the link rows: an edit spreads the value over the row's link entries, and
 * the F7 button opens a modal distribution form whose result is written back. For push-generated
 * bills that are unchanged, New and Close are intercepted with a save prompt, and a shared
 * isCanClose flag stops that prompt once the bill is saved or the user declines.
 */
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.Bill;
using Kingdee.BOS.Core.Bill.PlugIn;
using Kingdee.BOS.Core.Bill.PlugIn.Args;
using Kingdee.BOS.Core.BusinessFlow;
using Kingdee.BOS.Core.BusinessFlow.DistributeLogic;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.ControlElement;
using Kingdee.BOS.Core.Metadata.ConvertElement;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.Core.NetworkCtrl;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.Core.Validation;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace Kingdee.BOS.Business.Bill
{
    /// <summary>
    /// 单据编辑界面插件，用于控制下推、选单的行为
    /// </summary>
    [Description("单据编辑界面插件，用于控制下推、选单的行为")]
    public class ConvertTrackerEdit : AbstractBillPlugIn
    {
        /// <summary>
        /// Becomes false only when the open parameter "_VisibleMenu" is the string "false";
        /// AfterBindData then hides every main bar item, and the save prompts in BeforeDoOperation
        /// and BeforeClosed are skipped.
        /// </summary>
        private bool _IsVisibleMenu = true;
        /// <summary>
        /// Set when the view is opened with "FromConvertResultFormEdit" = "true"; closing is then
        /// refused and a save is reported to the parent view through custom events instead of
        /// prompting.
        /// </summary>
        private bool _IsFromConvertResultFormEdit = false;
        /// <summary>
        /// Maps each controlled decimal field to its write-back field. Write-back fields map to
        /// themselves, and quantity fields whose BaseQtyFieldKey names a write-back field map to
        /// that field. Built once in OnBillInitialize.
        /// </summary>
        private Dictionary<DecimalField, DecimalField> _dctControlFields = new Dictionary<DecimalField, DecimalField>();
        /// <summary>
        /// Holds the same fields as _dctControlFields, indexed by field key ignoring case. The
        /// value is the field itself, not its write-back field, so GetWriteBackField needs a second
        /// lookup in _dctControlFields.
        /// </summary>
        private Dictionary<string, DecimalField> _dctControlKeyFields = new Dictionary<string, DecimalField>(StringComparer.OrdinalIgnoreCase);
        /// <summary>
        /// True only when CreateNewData found a conversion session key, meaning the current data
        /// came from a push.
        /// </summary>
        private bool _IsPush = false;
        /// <summary>
        /// Guard set while this plugin writes distributed values, so the SetValue calls it makes
        /// are ignored by DataChanged and BeforeF7Select instead of starting another distribution.
        /// </summary>
        private bool _distrbuting = false;
        //是否可以关闭
        bool isCanClose = false;
        /// <summary>
        /// Network-control records created by DoBeginNetworkCtrl and still waiting to be committed;
        /// CommitNetworkCtrl submits and empties it.
        /// </summary>
        List<NetworkCtrlResult> _networkCtrlResults = new List<NetworkCtrlResult>();

        #region 初始化数据
        /// <summary>
        /// Both flags are compared as exact strings, so any other value keeps the defaults. The
        /// field maps are built here so they exist before any data event uses them.
        /// </summary>
        public override void OnBillInitialize(BillInitializeEventArgs e)
        {
            object showMenu = ((DynamicFormOpenParameter)e.Paramter).GetCustomParameter("_VisibleMenu");
            object IsFromConvertResultFormEdit = ((DynamicFormOpenParameter)e.Paramter).GetCustomParameter("FromConvertResultFormEdit");
            if (showMenu != null && showMenu.ToString() == "false")
            {
                this._IsVisibleMenu = false;
            }

            if (IsFromConvertResultFormEdit != null && IsFromConvertResultFormEdit.ToString() == "true")
            {
                this._IsFromConvertResultFormEdit = true;
            }

            this._dctControlFields = GetControlFields();
            // ToDictionary throws on duplicate keys, so the controlled fields must have keys that
            // are unique ignoring case.
            this._dctControlKeyFields = this._dctControlFields.Keys.ToDictionary(f => f.Key, StringComparer.OrdinalIgnoreCase);
        }

        /// <summary>
        /// 生成下一步单据的出口，这里需要获取中间传入的新对象
        /// </summary>
        /// <param name="e"></param>
        public override void CreateNewData(BizDataEventArgs e)
        {
            // Reset on every new-data creation so that a bill created by New after a push does not
            // keep the push state.
            _IsPush = false;
            //前置页面为空，非下推操作
            if (this.View == null || this.View.ParentFormView == null || this.View.OpenParameter == null)
            {
                return;
            }
            // The cast assumes the open parameter is a BillOpenParameter whenever a parent view
            // exists.
            BillOpenParameter billOpenParameter = (BillOpenParameter)this.View.OpenParameter;
            if (billOpenParameter.GetCustomParameter("_ConvertSessionKey") != null)
            {
                // The parent view stored the converted bill object in its own session under this
                // key.
                string convertSessionKey = (string)billOpenParameter.GetCustomParameter("_ConvertSessionKey");

                Object obj = null;
                this.View.ParentFormView.Session.TryGetValue(convertSessionKey, out obj);
                if (obj != null)
                {
                    // When the session holds no object, the default new data stays in place, but
                    // the bill is still treated as pushed below.
                    e.BizDataObject = obj as DynamicObject;
                }

                // Turns off the bill's value-update rules for this data, so the values produced by
                // conversion are loaded as they are.
                e.IsExecuteRule = false;
                // Clearing the key means a later CreateNewData in this view takes the normal path
                // and leaves _IsPush false.
                billOpenParameter.SetCustomParameter("_ConvertSessionKey", null);
                _IsPush = true;
            }
        }

        /// <summary>
        /// 绑定数据后将菜单数据屏蔽
        /// </summary>
        public override void AfterBindData(EventArgs e)
        {
            // Conversion warnings are shown on every binding, before the menus are changed.
            ShowPushResultMessage();

            if (this._IsVisibleMenu == false)
            {
                // BeginIniti/EndIniti bracket the bar-item changes.
                this.Model.BeginIniti();
                //隐藏菜单
                foreach (var item in this.View.LayoutInfo.GetFormAppearance().Menu.BarItems)
                {
                    this.View.GetMainBarItem(item.Key).Visible = false;
                }
                // With the menus hidden, saving goes through the parent's FToolbarOther bar, so
                // this step expects a parent view.
                this.Model.EndIniti();
                //设置保存按钮可用(虚拟菜单)
                this.View.ParentFormView.GetBarItem("FToolbarOther", "tbSave").Enabled = true;
            }

            //提交网控结果
            if (_networkCtrlResults.Count > 0)
            {
                // Records left from an earlier binding are committed before new ones are begun for
                // the current data.
                CommitNetworkCtrl();
            }

            //插单界面不做网控
            if (this.View.ParentFormView == null
                || !StringUtils.EqualsIgnoreCase(this.View.ParentFormView.BusinessInfo.GetForm().Id, "BOS_ConvertResultForm")
                )
            {
                // Network control runs when there is no parent view or the parent is not
                // BOS_ConvertResultForm.
                BeginNetworkCtrl();
            }
        }

        /// <summary>
        /// 下推开始网控
        /// </summary>
        private void BeginNetworkCtrl()
        {
            // Collects every link-table row of the bill and passes them, with the link row type,
            // to DoBeginNetworkCtrl.
            BusinessInfo sInfo = this.View.BillBusinessInfo;

            LinkTableSet linkSet = sInfo.GetForm().LinkSet;
            if (linkSet == null || linkSet.LinkEntitys == null || linkSet.LinkEntitys.Count == 0)
            {
                return;
            }

            // Only the first link entity is used.
            LinkEntity linkEntity = linkSet.LinkEntitys[0];
            Entity noteEntity = sInfo.GetEntity(linkEntity.Key);
            if (noteEntity == null)
            {
                return;
            }
            DynamicObjectType lindDT = noteEntity.DynamicObjectType;

            //获取链接表单据体对象
            Entity parentEntity = sInfo.GetEntity(linkEntity.ParentEntityKey);
            // A link table on a sub-header is read through the header entity, whose link rows sit
            // directly on the bill object.
            if (parentEntity is SubHeadEntity)
            {
                parentEntity = sInfo.GetEntity(0);
            }
            List<DynamicObject> linkDataObjects = new List<DynamicObject>();

            if (parentEntity is HeadEntity)
            {
                // For a header link, the rows come straight from the bill's data object.
                DynamicObjectCollection cols = noteEntity.DynamicProperty.GetValue(this.Model.DataObject) as DynamicObjectCollection;
                linkDataObjects.AddRange(cols);
            }
            else
            {
                // For an entry link, the link rows of every entry row are concatenated.
                foreach (DynamicObject row in this.Model.GetEntityDataObject(parentEntity))
                {
                    DynamicObjectCollection cols = noteEntity.DynamicProperty.GetValue(row) as DynamicObjectCollection;
                    linkDataObjects.AddRange(cols);
                }
            }
            DoBeginNetworkCtrl(linkDataObjects, lindDT);
        }

        /// <summary>
        /// 网控操作
        /// </summary>
        /// <param name="linkDataObjects"></param>
        /// <param name="linkEntityDT"></param>
        private void DoBeginNetworkCtrl(List<DynamicObject> linkDataObjects, DynamicObjectType linkEntityDT)
        {
            // Unsaved link rows have Id 0. The last of them supplies the rule id used for all
            // rows, and a bill with no unsaved link row creates no record.
            DynamicObject firstDataObject = linkDataObjects.LastOrDefault(o => Convert.ToInt32(o["Id"]) == 0); //获取插入行
            if (firstDataObject == null)
            {
                return;
            }

            DynamicProperty linkRuleIdproperty = linkEntityDT.Properties["RuleId"];
            DynamicProperty linkSBillIdProperty = linkEntityDT.Properties["SBillId"];
            string ruleId = Convert.ToString(linkRuleIdproperty.GetValue(firstDataObject));

            //加载转换规则
            ConvertRuleMetaData ruleMeta = ConvertServiceHelper.GetConvertRule(this.Context, ruleId);
            // Without a conversion rule there is no source form to control.
            if (ruleMeta == null)
            {
                return;
            }

            //获取转换规则对应的网控
            string strWhere = string.Format(
@" FMetaObjectID = '{0}' and ftype={1}  and FStart = '1'  "
                , ruleMeta.Rule.SourceFormId
                ,
                 // 转换
                  6
                );
            //网控要启用状态的
            List<NetworkCtrlObject> lstNetworkCtrl = NetworkCtrlServiceHelper.GetNetCtrlList(this.Context, strWhere);
            // The query above asks for enabled network-control entries of the source form with
            // type 6, the value the code labels as conversion. With none, nothing is recorded.
            if (lstNetworkCtrl == null || lstNetworkCtrl.Count == 0)
            {
                return;
            }

            //加载上单据操作
            FormMetadata sfMeta = MetaDataServiceHelper.Load(this.Context, ruleMeta.Rule.SourceFormId) as FormMetadata;
            // Looks for the source form's operation whose OperationId is 52. Its Id is what the
            // control entries are matched against below.
            FormOperation convertMetaOptInfo = sfMeta.BusinessInfo.GetForm().FormOperations
                .Where(p => p.OperationId == 52L)
                .FirstOrDefault();
            if (convertMetaOptInfo == null)
            {
                return;
            }

            //匹配单据操作
            NetworkCtrlObject ctrlObject = null;
            // The match ignores case and the first matching entry wins.
            foreach (var item in lstNetworkCtrl)
            {
                //通过单据ID和操作ID进行匹配
                if (item.OperationId.EqualsIgnoreCase(convertMetaOptInfo.Id))
                {
                    ctrlObject = item;
                    break;
                }
            }
            if (ctrlObject == null)
            {
                return;
            }

            //操作名称
            string operationName = ResManager.LoadKDString("单据转换", "002012000002594", Kingdee.BOS.Resource.SubSystemType.BOS);
            //获取单据名称
            var sInfo = ((FormMetadata)MetaDataServiceHelper.Load(this.Context, ruleMeta.Rule.SourceFormId)).BusinessInfo;
            // Source and target form names go into each record's description.
            var tInfo = this.View.BillBusinessInfo;
            var sBillName = sInfo.GetForm().Name;
            var tBillName = tInfo.GetForm().Name;

            //判断是分录/单据头
            List<NetWorkRunTimeParam> listParams = new List<NetWorkRunTimeParam>();

            // One parameter per distinct source bill among the unsaved link rows. For example, new
            // rows from bills 101, 101 and 102 give the ids "101" and "102", and two records.
            string[] sourceBillIds = linkDataObjects
                  .Where(o => Convert.ToInt32(o["Id"]) == 0)      //只取新加行
                  .Select(t => Convert.ToString(linkSBillIdProperty.GetValue(t)))
                  .Distinct()
                  .ToArray();

            // Bill numbers are looked up in one query for all ids.
            Dictionary<string, string> dicSrcBillNoByIds = GetSourceBillNo(sInfo, sourceBillIds);
            string id = string.Empty;
            foreach (var item in sourceBillIds)
            {
                // Reset for each bill so that a bill without a number does not reuse the previous
                // bill's number.
                id = string.Empty;
                if (dicSrcBillNoByIds.Keys.Contains(item))
                {
                    id = dicSrcBillNoByIds[item];
                }
                NetWorkRunTimeParam param = new NetWorkRunTimeParam();
                param.BillName = sBillName;
                param.InterID = item;
                param.OperationName = new LocaleValue(operationName);
                // GetSourceBillNo prefixes "-", so a description reads like "operation:
                // SourceName-BILL001 --> TargetName". Without a number it is just the form name.
                param.OperationDesc = operationName + ": " + (string)sBillName + id + " --> " + (string)tBillName;
                listParams.Add(param);
            }

            // The results are kept, not committed here; CommitNetworkCtrl commits them on the next
            // binding or when the view closes.
            var ctrlResult = NetworkCtrlServiceHelper.BatchCreateNetCtrlRecord(this.Context, ctrlObject, listParams, false, true);
            _networkCtrlResults.AddRange(ctrlResult);
        }

        /// <summary>
        /// 获取源单的单据编号
        /// </summary>
        /// <param name="sInfo">源单的业务信息</param>
        /// <param name="billIds">源单内码</param>
        /// <returns></returns>
        private Dictionary<string, string> GetSourceBillNo(BusinessInfo sInfo, string[] billIds)
        {
            // Returns source primary key (as text) to "-" plus bill number. It is empty when the
            // form has no bill-number field, no id is numeric, or the query finds nothing.
            Dictionary<string, string> rtn = new Dictionary<string, string>();

            Field billNofield = sInfo.GetBillNoField();

            //源单没有单据编号，则不获取
            if (billNofield == null)
            {
                return rtn;
            }

            //内码只接受数值，避免拼入条件
            billIds = billIds.Where(t => { long pkValue; return long.TryParse(t, out pkValue); }).ToArray();
            if (billIds.Length == 0)
            {
                return rtn;
            }

            Form f = sInfo.GetForm();
            QueryBuilderParemeter para = new QueryBuilderParemeter();
            para.FormId = f.Id;
            para.SelectItems.Add(new SelectorItemInfo(billNofield.Key));
            para.SelectItems.Add(new SelectorItemInfo(f.PkFieldName));

            // One id gives "<pk> = 11", up to 50 ids give "<pk> IN (11,12,13)", and more use a
            // table-valued parameter built by GetSqlWithCardinality.
            if (billIds.Count() == 1)
            {
                para.FilterClauseWihtKey = $" {f.PkFieldName} = {billIds.ElementAt(0)} ";
            }
            else if (billIds.Count() <= 50)
            {
                para.FilterClauseWihtKey = $" {f.PkFieldName} IN ({String.Join(",", billIds)}) ";
            }
            else
            {
                string sqlIn = StringUtils.GetSqlWithCardinality(billIds.Distinct().Count(), "@PKValue", 1);
                para.FilterClauseWihtKey = $" {f.PkFieldName} IN  " + sqlIn;
                // The id array is passed as the udt_inttable parameter that the IN clause refers
                // to.
                para.SqlParams.Add(new SqlParam("@PKValue", KDDbType.udt_inttable, billIds));
            }
            DynamicObjectCollection descs = QueryServiceHelper.GetDynamicObjectCollection(this.Context, para, null);
            if (descs == null || descs.Count == 0)
            {
                return rtn;
            }

            string strBillNo;
            string strKey;
            foreach (DynamicObject dr in descs)
            {
                // The "-" prefix separates the number from the form name in the network-control
                // description.
                strBillNo = "-" + Convert.ToString(dr[billNofield.Key]);
                strKey = Convert.ToString(dr[f.PkFieldName]);
                rtn.Add(strKey, strBillNo);
            }
            return rtn;
        }

        private void CommitNetworkCtrl()
        {
            if (this._networkCtrlResults != null || this._networkCtrlResults.Count > 0)
            {
                // All pending records are committed in one batch and the list is emptied so they
                // are not committed twice.
                NetworkCtrlServiceHelper.BatchCommitNetCtrl(this.Context, this._networkCtrlResults);
                this._networkCtrlResults.Clear();
            }
        }

        /// <summary>
        /// 作操作之前，如果是新增且为下推出来的单据，则提示是否保存下推生成的数据
        /// </summary>
        /// <param name="e"></param>
        public override void BeforeDoOperation(BeforeDoOperationEventArgs e)
        {
            //如果操作是新增且为下推出来的单据且没修改过，将强制弹出提示，选择保存或不保存
            if (e.Operation is Kingdee.BOS.Business.Bill.Operation.New && isCanClose == false && _IsPush && this._IsVisibleMenu && (this.Model.DataChanged == false))
            {
                // The New is cancelled first; the message callback runs it again once the user has
                // decided. Choosing Cancel leaves the bill as it is.
                e.Cancel = true;
                var viewApi = this.View;

                //这里是下推出来的单据时，按“新增”按钮会出现提示框，且会分别提供 是、否、取消 三个选项，且让用户选择
                viewApi.ShowMessage(
                    ResManager.LoadKDString("新增会丢失尚未保存的下推生成数据。想要保存单据吗？", "002012030021441", SubSystemType.BOS),
                    MessageBoxOptions.YesNoCancel
                    , (result) =>
                    {
                        if (result == MessageBoxResult.Yes)
                        {
                            //用户点击“是”，此处会立刻调用保存操作
                            IOperationResult saveResult = Model.Save();
                            // Validation errors are merged into the operation result so that the
                            // batch-tips form shows them with the save outcome.
                            saveResult.MergeValidateErrors();
                            View.ShowOperateResult(saveResult.OperateResult, "BOS_BatchTips");
                            if (saveResult.IsSuccess)
                            {
                                // isCanClose is set before the New runs again, so the repeated
                                // BeforeDoOperation passes without prompting.
                                isCanClose = true;
                                //如果保存成功，则调用原新增操作
                                e.Operation.Execute();
                            }
                        }
                        else if (result == MessageBoxResult.No)
                        {
                            // Choosing No drops the pushed data, so the New proceeds without
                            // saving.
                            isCanClose = true;
                            //用户点击“否”，则不用保存，直接调用原新增操作
                            e.Operation.Execute();
                        }
                    }
                );
            }
        }
        #endregion

        #region CanvasTrackerList

        #region 加载VIEW
        public override void DataChanged(Kingdee.BOS.Core.DynamicForm.PlugIn.Args.DataChangedEventArgs e)
        {
            // The last modified field key is written to the view session before the guard, so
            // changes made during distribution are recorded too.
            this.View.Session["BatchPush_LastModifyKey"] = e.Field.Key;

            if (_distrbuting)
            {
                return;
            }
            // Only controlled fields start a distribution; the guard around it keeps the SetValue
            // inside AutoDistributeAmount from re-entering here.
            if (_dctControlKeyFields.ContainsKey(e.Field.Key))
            {
                DecimalField field = _dctControlKeyFields[e.Field.Key];
                if (field == null)
                {
                    return;
                }
                _distrbuting = true;
                AutoDistributeAmount(e.Field, e.Row, e.NewValue);
                _distrbuting = false;
            }
        }

        /// <summary>
        /// 数量字段的下拉框，点击下拉框向下箭头按钮时触发
        /// </summary>
        public override void BeforeF7Select(BeforeF7SelectEventArgs e)
        {
            if (_distrbuting)
            {
                return;
            }
            // The field is found by a case-insensitive key match over the controlled fields.
            DecimalField numField = _dctControlFields.Keys.FirstOrDefault(item => StringUtils.EqualsIgnoreCase(item.Key, e.FieldKey));
            if (numField == null)
            {
                return;
            }
            // A field disabled by the style manager does not open the distribution form.
            if (this.View.StyleManager != null && !this.View.StyleManager.GetEnabled(numField))
            {
                return;
            }
            this.OpenDistrbuteView(numField, e.Row);
        }
        #endregion

        public override void BeforeClosed(BeforeClosedEventArgs e)
        {
            // In conversion-result editing, closing is refused and the parent view is told through
            // the "CanNotCloseChildPage" event; SendDynamicFormAction passes the parent's pending
            // actions back to the client.
            if (this._IsFromConvertResultFormEdit)
            {
                if (this.View.ParentFormView != null)
                {
                    e.Cancel = true;
                    ((IDynamicFormViewService)this.View.ParentFormView).CustomEvents(
                        string.Empty,
                        "CanNotCloseChildPage",
                        string.Empty);
                    this.View.SendDynamicFormAction(this.View.ParentFormView);
                }
            }
            else
            {
                //如果不是隐藏菜单，且下推出来页签的操作，点击关闭时提示 保存 操作
                if (isCanClose == false && _IsVisibleMenu && _IsPush && (this.Model.DataChanged == false))
                {   //如果是下推出来的单据且没修改过，将强制弹出提示，选择保存或不保存
                    // The close is cancelled first; the callback closes the view again once the
                    // user has chosen.
                    e.Cancel = true;
                    var viewApi = this.View;

                    //这里是下推出来的单据时，关闭页签会出现提示框，且会分别提供 是、否、取消 三个选项，且让用户选择
                    viewApi.ShowMessage(
                        ResManager.LoadKDString("关闭页签会丢失尚未保存的下推生成数据。想要保存单据吗？", "002012030003589", SubSystemType.BOS),
                        MessageBoxOptions.YesNoCancel
                        , (result) =>
                        {
                            if (result == MessageBoxResult.Yes)
                            {
                                //用户点击“是”，此处会立刻调用保存操作
                                IOperationResult saveResult = this.Model.Save();
                                saveResult.MergeValidateErrors();
                                View.ShowOperateResult(saveResult.OperateResult, "BOS_BatchTips");
                                if (saveResult.IsSuccess)
                                {
                                    // isCanClose is set before Close, so the repeated BeforeClosed
                                    // takes the else branch and commits network control instead of
                                    // prompting.
                                    isCanClose = true;
                                    //如果保存成功，则关闭页签
                                    this.View.Close();
                                }
                            }
                            else if (result == MessageBoxResult.No)
                            {
                                isCanClose = true;
                                //用户点击“否”，则不用保存，直接关闭页签
                                this.View.Close();
                            }
                        }
                    );
                }
                else
                {

                    // A normal close commits any pending network-control records.
                    this.CommitNetworkCtrl();
                }
            }
        }

        public override void AfterSave(AfterSaveEventArgs e)
        {
            // Any successful save, including one made from a prompt, turns off the save prompts.
            this.isCanClose = true;
            if (this._IsFromConvertResultFormEdit)
            {
                if (this.View.ParentFormView != null)
                {
                    ((IDynamicFormViewService)this.View.ParentFormView).CustomEvents(
                        string.Empty,
                        "FromConvertTrackerEdit",
                        string.Empty);
                    this.View.SendDynamicFormAction(this.View.ParentFormView);
                }
            }
        }

        public override void AfterDoOperation(AfterDoOperationEventArgs e)
        {
            //暂存成功后不再弹出保存提示
            if (e.Operation.OperationId == Kingdee.BOS.Core.Metadata.FormElement.FormOperation.Operation_Draft)
            {
                // A successful draft also counts as saved for the prompts.
                if (e.OperationResult.IsSuccess)
                {
                    this.isCanClose = true;
                }
            }
        }

        

        #region Private Methods
        /// <summary>
        /// Builds the map from the form's link set, and only when a link table is needed. A form
        /// without one gets an empty map, so no field is controlled.
        /// </summary>
        private Dictionary<DecimalField, DecimalField> GetControlFields()
        {
            var dctControlFields = new Dictionary<DecimalField, DecimalField>();

            var linkSet = View.BusinessInfo.GetForm().LinkSet;
            if (linkSet == null || linkSet.IsNeedLinkTable == false || linkSet.LinkEntitys.Count == 0)
            {
                return dctControlFields;
            }

            DecimalField sumField;
            foreach (var linkEntity in linkSet.LinkEntitys)
            {
                foreach (var fieldKey in linkEntity.WriteBackFieldKeys)
                {
                    if (string.IsNullOrWhiteSpace(fieldKey))
                    {
                        continue;
                    }

                    // Only write-back keys that resolve to decimal fields on the bill are used.
                    sumField = this.View.BillBusinessInfo.GetField(fieldKey) as DecimalField;
                    if (sumField == null)
                    {
                        continue;
                    }
                    // A write-back field maps to itself; the indexer is used so that a key named
                    // by two link entities does not throw.
                    dctControlFields[sumField] = sumField;

                    var fieldList = this.View.BusinessInfo.GetFieldList();
                    // For example, if write-back field "FBaseQty" is listed, a QtyField "FQty"
                    // whose BaseQtyFieldKey is "FBaseQty" is mapped FQty -> FBaseQty.
                    var numFields = fieldList.Where(t => t is QtyField && StringUtils.EqualsIgnoreCase(((QtyField)t).BaseQtyFieldKey, fieldKey));
                    foreach (var numField in numFields)
                    {
                        var decField = numField as DecimalField;
                        // An earlier mapping is kept, so a field that is itself a write-back field
                        // is not remapped.
                        if (!dctControlFields.ContainsKey(decField))
                        {
                            dctControlFields.Add(decField, sumField);
                        }
                    }
                }
            }
            return dctControlFields;
        }

        /// <summary>
        /// 获取反写字段
        /// </summary>
        /// <param name="editField">编辑字段</param>
        /// <returns></returns>
        private Field GetWriteBackField(Field editField)
        {
            Field writebackField = null;
            // Two steps: key to controlled field in _dctControlKeyFields, then field to write-back
            // field in _dctControlFields. An uncontrolled field gives null.
            if (_dctControlKeyFields.ContainsKey(editField.Key))
            {
                DecimalField sumField = _dctControlKeyFields[editField.Key];
                if (sumField == null)
                {
                    return writebackField;
                }
                writebackField = _dctControlFields[sumField];

                return writebackField;
            }

            return writebackField;
        }

        /// <summary>
        /// 将可标记的字段设置为编辑状态，且编辑框右侧显示按钮
        /// </summary>
        private void SetEditButtonVisible()
        {
            // Shows the edit button on the editor of every controlled field.
            foreach (var item in _dctControlFields)
            {
                DecimalField relatedField = item.Key;

                DecimalFieldEditor numFieldEdit = this.View.GetControl<DecimalFieldEditor>(relatedField.Key);
                numFieldEdit.SetEditButtonVisible(true);
            }
        }

        /// <summary>
        /// Converts an edited value to the base unit, spreads it over the edited row's link
        /// entries, and sets the write-back field on the row to the base amount.
        /// </summary>
        private void AutoDistributeAmount(Field editField, int row, object editValue)
        {
            Field writebackField = GetWriteBackField(editField);
            if (null == writebackField)
            {
                return;
            }

            // Distribution is done only when the edited and write-back fields are on the same
            // entity.
            if (!StringUtils.EqualsIgnoreCase(editField.EntityKey, writebackField.EntityKey))
            {
                return;
            }

            // 获取关联数据对象 
            DynamicObjectCollection colLinkEntryObjs = GetLinkDataObjects(editField, row);
            if (colLinkEntryObjs == null)
            {
                return;
            }

            long unitId = 0L, materialId = 0L;
            int precision = 10;
            // A quantity field without a unit or material stops here.
            if (!this.ReadQtyFieldRefInfo(editField, row, out materialId, out unitId, out precision))
            {
                return;
            }

            decimal v = Convert.ToDecimal(editValue);
            decimal amount = v;
            // 非基本单位数量字段，先换算为基本单位数量
            if (v != Convert.ToDecimal(0) && editField is QtyField && !(editField is BaseQtyField))
            {
                amount = ConvertServiceHelper.GetBaseUnitQty(this.Context, Convert.ToInt64(materialId), Convert.ToInt64(unitId), v);
            }

            // 分配属性
            string amountFieldName = writebackField.PropertyName;
            DynamicObject[] colLinkEntryObjsArray = colLinkEntryObjs.ToArray<DynamicObject>();
            IDistributeLogic distributeLogic = null;
            // The distribution type comes from the first link entity. Weight uses the field
            // precision as its scale; TopDown, also used for any other type, gets no scale.
            switch (this.View.BillBusinessInfo.GetForm().LinkSet.LinkEntitys[0].DistributeType)
            {
                case DistributeType.Weight:
                    ///权重法
                    WeightLogic weightLogic = new WeightLogic();
                    weightLogic.Amount = amount;
                    weightLogic.Scale = precision;
                    distributeLogic = weightLogic;
                    break;
                case DistributeType.TopDown:
                default:
                    ///全额法
                    TopDownLogic topDownLogic = new TopDownLogic();
                    topDownLogic.Amount = amount;
                    distributeLogic = topDownLogic;
                    break;
            }

            Distribute(colLinkEntryObjsArray, amountFieldName, distributeLogic);

            // When the user edited a non-base quantity, the base amount also goes to the
            // write-back field; the guard set by DataChanged keeps this from distributing again.
            if (!StringUtils.EqualsIgnoreCase(writebackField.Key, editField.Key))
            {
                this.Model.SetValue(writebackField.Key, amount, row);
            }
        }

        /// <summary>
        /// 执行分配逻辑
        /// </summary>
        /// <param name="linkObjs">关联对象</param>
        /// <param name="amountFieldName">金额字段属性名</param>
        /// <param name="distributeLogic">分配方式</param>
        private void Distribute(DynamicObject[] linkObjs, string amountFieldName, Kingdee.BOS.Core.BusinessFlow.DistributeLogic.IDistributeLogic distributeLogic)
        {
            // Each link row's cap is its "<name>Old" property, and its current value is "<name>".
            // For write-back property BaseQty these are BaseQtyOld and BaseQty.
            decimal linkAmountOldSum = 0;
            foreach (DynamicObject item in linkObjs)
            {
                var maxDistributeAmount = Convert.ToDecimal(item[amountFieldName + "Old"]);
                linkAmountOldSum += Convert.ToDecimal(item[amountFieldName + ""]);
                distributeLogic.DistributeRows.Add(new Kingdee.BOS.Core.BusinessFlow.DistributeLogic.DistributeRow() { MaxDistributeAmount = maxDistributeAmount });
            }

            // If the link rows already add up to the new amount, they are left unchanged.
            if (linkAmountOldSum == distributeLogic.Amount)
            {
                return;
            }
            distributeLogic.Distribute();
            // Results are matched to rows by position, in the same order as the rows were added to
            // DistributeRows.
            int i = 0;
            foreach (DynamicObject item in linkObjs)
            {
                decimal linkAmount = distributeLogic.DistributeRows[i].RealDistributeAmount;   //关联对象金额
                item[amountFieldName] = linkAmount;
                i++;
            }
        }
        #endregion

        /// <summary>
        /// Runs the same checks as AutoDistributeAmount, then opens the modal distribution form
        /// over the row's link entries.
        /// </summary>
        private void OpenDistrbuteView(Field editField, int row)
        {
            #region 取值检查
            Field writebackField = GetWriteBackField(editField);
            if (null == writebackField)
            {
                return;
            }

            if (!StringUtils.EqualsIgnoreCase(editField.EntityKey, writebackField.EntityKey))
            {
                return;
            }

            // 获取关联数据对象 
            DynamicObjectCollection colLinkEntryObjs = GetLinkDataObjects(editField, row);
            if (colLinkEntryObjs == null)
            {
                return;
            }
            #endregion

            long unitId = 0L, materialId = 0L;
            int precision = 10;
            if (!this.ReadQtyFieldRefInfo(editField, row, out materialId, out unitId, out precision))
            {
                return;
            }

            string linkAmountPropertyName = writebackField.PropertyName;

            // The link rows travel to the form through the view session, and the property to edit
            // goes as "_amountPropertyName".
            DynamicFormShowParameter parameter = this.CreateFormShowParameter(colLinkEntryObjs, unitId, materialId, precision);
            parameter.CustomParams.Add("_amountPropertyName", linkAmountPropertyName);
            this.View.ShowForm(parameter, delegate (FormResult result)
            {
                // A null ReturnData, for example when the form is closed without confirming,
                // leaves the row unchanged.
                colLinkEntryObjs = result.ReturnData as DynamicObjectCollection;
                if (colLinkEntryObjs != null)
                {
                    this._distrbuting = true;
                    try
                    {

                        // The returned link amounts are summed; rows of 3 and 5 give 8, which
                        // becomes the new write-back value.
                        var suma = colLinkEntryObjs.Sum(t => Convert.ToDecimal(t[linkAmountPropertyName]));
                        //设置字段值
                        SetEditedFieldValue(editField, writebackField, row, unitId, materialId, suma);
                    }
                    catch (Exception)
                    {
                        throw;
                    }
                    finally
                    {
                        // The guard is cleared in finally, so a failing SetValue does not leave
                        // distribution turned off.
                        this._distrbuting = false;
                    }
                }
            });
        }

        private void SetEditedFieldValue(Field editField, Field writebackField, int row, long unitId, long materialId, decimal writebackFieldValue)
        {
            // The sum is in the base unit; a non-base quantity field gets it converted back to its
            // own unit, and other fields get the sum as it is.
            decimal editValue = writebackFieldValue;
            if (!StringUtils.EqualsIgnoreCase(editField.Key, writebackField.Key))
            {
                // 非基本单位数量字段，由基本单位数量换算回来
                if (editField is QtyField && !(editField is BaseQtyField))
                {
                    editValue = ConvertServiceHelper.GetDestUnitQtyByBaseQty(this.Context, Convert.ToInt64(materialId), Convert.ToInt64(unitId), writebackFieldValue);
                }
                this.Model.SetValue(editField.Key, editValue, row);
            }
            //反写字段
            this.Model.SetValue(writebackField.Key, writebackFieldValue, row);
        }

        /// <summary>
        /// 根据币别获取金额精度设置
        /// </summary>
        private int GetAmountPrecision(AmountField field, int row)
        {
            // Uses the currency's AmountDigits as precision, or 10 when no currency is chosen. A
            // missing currency control key throws.
            int precision = 10;

            // 1. 根据field获取币别设置字段
            string currencyFieldKey = field.ControlFieldKey;
            if (string.IsNullOrEmpty(currencyFieldKey))
            {
                throw new KDException("###", string.Format(ResManager.LoadKDString("金额字段“{0}”未设置关联币别字段！请检查设计器。", "002012030003580", SubSystemType.BOS), field.Name));
            }
            Field currencyField = this.View.BusinessInfo.GetField(currencyFieldKey);

            // 2. 获取币别
            DynamicObject currencyObj = this.Model.GetValue(currencyFieldKey, row) as DynamicObject;
            if (null != currencyObj && Convert.ToInt64(currencyObj["Id"]) != 0L)
            {
                precision = Convert.ToInt32(currencyObj["AmountDigits"]);
            }

            return precision;
        }

        /// <summary>
        /// 创建分配界面的打开参数
        /// </summary>
        /// <returns></returns>
        private DynamicFormShowParameter CreateFormShowParameter(DynamicObjectCollection colLinkEntryObjs, long unitId, long materialId, int precision)
        {
            // The session key is the fixed string "linkSessionKey", so each call replaces the
            // previously stored collection; the form gets the key through "_linkSessionKey".
            string lsk = "_linkSessionKey";
            string uuid = "linkSessionKey";
            this.View.Session[uuid] = colLinkEntryObjs;
            return new DynamicFormShowParameter()
            {
                FormId = "BOS_ConvertDistribute",
                CustomParams = { { lsk, uuid }, { "_unitId", unitId.ToString() }, { "_materialId", materialId.ToString() }, { "_fieldScale", precision.ToString() } },
                OpenStyle = { ShowType = ShowType.Modal }
            };
        }

        private DynamicObjectCollection GetLinkDataObjects(Field editField, int row)
        {
            // For a sub-header field the link collection sits on the parent object of the current
            // row.
            DynamicObject currRow = this.View.Model.GetEntityDataObject(editField.Entity, row);
            DynamicObject parent = currRow;
            if (editField.Entity is SubHeadEntity)
            {
                parent = currRow.Parent as DynamicObject;
            }
            if (parent == null)
            {
                return null;
            }

            #region 取值
            // 获取连接关系
            LinkTableSet linkSet = this.View.BusinessInfo.GetForm().LinkSet;
            if (linkSet == null || !linkSet.IsNeedLinkTable)
            {
                return null;
            }

            // 现在只支持第一条链接
            LinkEntity linkEntity = linkSet.LinkEntitys.FirstOrDefault(item => StringUtils.EqualsIgnoreCase(item.ParentEntityKey, editField.EntityKey));
            if (linkEntity == null)
            {
                return null;
            }

            // The row type must contain the link entity's property before it is read.
            if (!parent.GetDataEntityType().Properties.ContainsKey(linkEntity.Key))
            {
                return null;
            }

            DynamicObjectCollection linkColl = parent[linkEntity.Key] as DynamicObjectCollection;

            //无SID则认为没有关联源单
            if (linkColl == null || linkColl.Count == 0 || Convert.ToString(linkColl[0]["SId"]) == "0" || Convert.ToString(linkColl[0]["SId"]) == "")
            {
                return null;
            }
            return linkColl;
            #endregion
        }

        /// <summary>
        /// 读取字段值的给单位,物料,计量精度赋值
        /// </summary>
        /// <param name="qtyField">物理量字段</param>
        /// <param name="row">行号</param>
        /// <param name="materialId">物料Id</param>
        /// <param name="unitId">计量单位Id</param>
        /// <param name="precision">计量精度</param>
        /// <returns></returns>
        private bool ReadQtyFieldRefInfo(Field qtyField, int row, out long materialId, out long unitId, out int precision)
        {
            // Defaults used when nothing better is found: no unit, no material, precision 10.
            materialId = 0L; unitId = 0L;
            precision = 10;

            // 物理量下拉框时才读取
            if (qtyField is QtyField)
            {
                // 获取单位,精度 同步给物料单位
                unitId = GetUnitId(qtyField, row, out precision);
                materialId = GetMaterialId(qtyField, row);
                if (0L == unitId || 0L == materialId)
                {
                    return false;
                }
            }
            else if (qtyField is AmountField)
            {
                precision = GetAmountPrecision(qtyField as AmountField, row);
            }
            else if (qtyField is DecimalField)
            {
                precision = (qtyField as DecimalField).FieldScale;
            }

            return true;
        }

        /// <summary>
        /// 得到计量单位Id
        /// </summary>
        /// <param name="qtyField">物料数量字段</param>
        /// <returns></returns>
        private long GetUnitId(Field qtyField, int row, out int precision)
        {
            // Precision stays 10 unless a unit is chosen, in which case the unit's Precision is
            // used. An empty unit returns 0.
            precision = 10;

            // 1. 根据field获取单位设置字段
            string unitFieldKey = qtyField.ControlFieldKey;
            if (string.IsNullOrEmpty(unitFieldKey))
            {
                // A quantity field without a unit control key is a design error and throws.
                throw new KDException("###", string.Format(ResManager.LoadKDString("数量字段“{0}”未设置关联单位字段！请检查设计器。", "002012030003583", SubSystemType.BOS), qtyField.Name));
            }
            Field unitField = this.View.BusinessInfo.GetField(unitFieldKey);

            // 2. 获取单位
            DynamicObject unitObj = this.Model.GetValue(unitFieldKey, row) as DynamicObject;
            if (null == unitObj || Convert.ToInt64(unitObj["Id"]) == 0L)
            {
                return 0L;
            }
            precision = Convert.ToInt32(unitObj["Precision"]);

            return Convert.ToInt64(unitObj["Id"]);
        }

        /// <summary>
        /// 根据数量字段属性推断出相关物料字段属性
        /// </summary>
        /// <param name="qtyField">物料数量字段</param>
        /// <returns></returns>
        private long GetMaterialId(Field qtyField, int row)
        {
            // 1. 根据field获取单位设置字段
            string unitFieldKey = qtyField.ControlFieldKey;
            // The material field is found through the chain quantity field -> unit field -> the
            // unit field's ControlFieldKey.
            if (string.IsNullOrEmpty(unitFieldKey))
            {
                throw new KDException("###", string.Format(ResManager.LoadKDString("数量字段“{0}”未设置关联单位字段！请检查设计器。", "002012030003583", SubSystemType.BOS), qtyField.Name));
            }
            Field unitField = this.View.BusinessInfo.GetField(unitFieldKey);

            string materialFieldKey = unitField.ControlFieldKey;
            if (string.IsNullOrEmpty(materialFieldKey))
            {
                // A base-quantity field with no material field returns 0, which makes
                // ReadQtyFieldRefInfo return false.
                if (qtyField is BaseQtyField)
                {
                    return 0L;
                }
                else
                {
                    //如果是固定资产单据，用为固定资产单据没有物料
                    if (this.View.BillBusinessInfo.GetForm().Id == "FA_CARD")
                    {
                        return 0L;
                    }
                    throw new KDException("###", string.Format(ResManager.LoadKDString("单位字段“{0}”未设置对应物料字段！请检查设计器。", "002012030003586", SubSystemType.BOS), unitField.Name));
                }
            }

            // 2. 获取物料
            DynamicObject materialObj = this.Model.GetValue(materialFieldKey, row) as DynamicObject;
            // An empty material returns 0, which likewise stops the caller.
            if (null == materialObj || Convert.ToInt64(materialObj["Id"]) == 0L)
            {
                return 0L;
            }
            return Convert.ToInt64(materialObj["Id"]);
        }

        /// <summary>
        /// 显示下推回结果
        /// </summary>
        private void ShowPushResultMessage()
        {
            // Shows the warnings that conversion left for this bill, and skips the whole step when
            // there is no parent or the parent is BOS_ConvertResultForm.
            IDynamicFormView parentView = this.View.ParentFormView;

            if (parentView != null && StringUtils.EqualsIgnoreCase(parentView.BillBusinessInfo.GetForm().Id, "BOS_ConvertResultForm")
                || parentView == null)
            {
                return;
            }

            List<ValidationErrorInfo> validationErrorInfos = new List<ValidationErrorInfo>();
            object validationErrorInfoObj = null;
            // Errors in the parent session under "ConvertValidationInfo" are removed once read, so
            // they are shown only once.
            parentView.Session.TryGetValue("ConvertValidationInfo", out validationErrorInfoObj);

            if (validationErrorInfoObj != null)
            {
                validationErrorInfos = validationErrorInfoObj as List<ValidationErrorInfo>;
                parentView.Session.Remove("ConvertValidationInfo");
            }

            string messageValidates = string.Empty;

            if (validationErrorInfos != null && validationErrorInfos.Count > 0)
            {
                // The messages are joined with CRLF between them.
                messageValidates = String.Join("\r\n", validationErrorInfos.Select(t => t.Message));
            }

            var takeEx = ConvertTakeHelper.GetTakeFailMsg(this.Model.DataObject, true);
            if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(takeEx) == false)
            {
                // String.Join over one element returns that element, so the take-failure text is
                // added right after the validation text.
                messageValidates += String.Join("\r\n", new[] { takeEx });
            }


            // The warning is shown only when at least one of the two sources produced text.
            if (messageValidates != string.Empty)
            {
                //下推校验或携带失败时弹出提示框
                this.View.ShowWarnningMessage(messageValidates);
            }
        }

        #endregion

        
    }
}
