/*
 * Runs an up/down tracking query for the current list or bill view and, when related data exists,
 * opens the "BF_LookUpTracker" form with the query prepared. ShowLookUpTrackerForm drives a fixed
 * sequence: set view-dependent fields, validate, gather linked entity ids into a
 * ViewLinkDataParameter with business-flow instances, ask the subclass for conversion bills
 * through LoadConvertBills, prune instances with no link in the query direction, then store
 * everything in the view session and show the form. _errorMessage is shared by all steps: a
 * failing step leaves its text there, and ShowErrorMessage publishes it to the "_TrackErrMsg"
 * concurrent-session key and, unless suppressed, shows it.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.Metadata.ConvertElement;
using Kingdee.BOS.BusinessEntity.BillTrack;
using Kingdee.BOS.BusinessEntity.BusinessFlow;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.List.PlugIn.Args;
using Kingdee.BOS.Core.Bill.PlugIn;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Core.Metadata;

namespace Kingdee.BOS.Business.Bill.Operation
{
    /// <summary>
    /// 上下游查询操作抽象
    /// </summary>
    public abstract class AbstractTrackOperation : AbstractDynamicFormOperationExt
    {
        /// <summary>
        /// 上下游查询-是否清单查看
        /// </summary>
        private bool _isLookUpWholeBill = true;

        /// <summary>
        /// 单据关联实体
        /// </summary>
        private List<Entity> _linkEntities;

        /// <summary>
        /// 单据头实体
        /// </summary>
        private Entity _headEntity;


        /// <summary>
        /// 错误信息
        /// </summary>
        protected string _errorMessage = "";

        /// <summary>
        /// Entry point of the operation; all feedback goes through the view's message boxes and the
        /// session, and null is returned whether or not the tracker form opened.
        /// </summary>
        protected override IOperationResult ExecuteOperation()
        {
            OperationResult result = new OperationResult();

            //处理执行结果
            ShowLookUpTrackerForm();

            return null;
        }

        /// <summary>
        /// 显示上下游查询窗口
        /// </summary>
        /// <returns></returns>
        private bool ShowLookUpTrackerForm()
        {
            // Must run first, because PreValidate, ValidateBillEntry and
            // BuildViewLinkDataParameter read _isLookUpWholeBill, _linkEntities and _headEntity as
            // set here.
            this.PreSetPrivateVariables();

            //预校验
            if (!this.PreValidate())
            {
                this.ShowErrorMessage();
                return false;
            }
            // Each passed stage clears the message and the "_TrackErrMsg" session value, so a
            // later stage's failure never shows text left by an earlier one.
            this.ClearErrMsg();

            //构造上下游查询参数
            ViewLinkDataParameter viewParameter = this.BuildViewLinkDataParameter();
            // A null parameter means BuildViewLinkDataParameter has already shown its own notice;
            // ShowErrorMessage adds a message only when _errorMessage is still non-blank.
            if (viewParameter == null)
            {
                this.ShowErrorMessage();
                return false;
            }
            this.ClearErrMsg();

            // 获取单据转换插件加载的联查下游单据
            ShowConvertOpFormEventArgs thirdConvertEventArgs = null;
            // The subclass decides which conversion bills qualify and fills thirdConvertEventArgs;
            // an empty list stops here with whatever text it put in _errorMessage.
            var convertBills = LoadConvertBills(viewParameter, out thirdConvertEventArgs);
            if (convertBills == null || convertBills.Count == 0)
            {
                this.ShowErrorMessage();
                return false;
            }
            this.ClearErrMsg();

            //是否存在上下游查询数据
            bool existsData = ExistsTrackerData(viewParameter, thirdConvertEventArgs);
            // ExistsTrackerData also removes instances without links in the query direction from
            // viewParameter.Instances, so the parameter handed to the form holds only the rest.
            if (!existsData)
            {
                // When the first selected list row names an entry entity and the bill has more
                // than one top-level bill entry (sub-entries excluded), the message names that
                // entry; e.g. a bill with two entry grids gets the entry name appended, otherwise
                // the generic message is used.
                if (this.ListView != null
                    && !string.IsNullOrWhiteSpace(SelectedRows[0].EntryEntityKey)
                    && this.ListView.BillBusinessInfo.Entrys.Where(t => t.EntityType == EntityType.BILLENTRY && !(t is SubEntryEntity)).Count() > 1
                    )
                {
                    string entryName = this.ListView.BillBusinessInfo.GetEntity(SelectedRows[0].EntryEntityKey).Name.ToString();
                    _errorMessage = string.Format(ResManager.LoadKDString("没有关联业务数据({0})!", "002012030022587", SubSystemType.BOS), entryName);
                    this.ShowErrorMessage();
                    return false;
                }
                else
                {
                    _errorMessage = ResManager.LoadKDString("没有关联业务数据!", "002012030021061", SubSystemType.BOS);//没有关联业务数据
                    this.ShowErrorMessage();
                    return false;
                }
            }


            // Reached only after every check passed; this overload writes the session data and
            // opens the form.
            this.ShowLookUpTrackerForm(viewParameter, convertBills, thirdConvertEventArgs);
            return true;
        }

        /// <summary>
        /// 清空错误信息
        /// </summary>
        private void ClearErrMsg()
        {
            _errorMessage = string.Empty;
            // Also writes the empty text to the concurrent session, replacing any earlier error
            // under "_TrackErrMsg".
            this.View.ConcurrentSession["_TrackErrMsg"] = _errorMessage;
        }

        /// <summary>
        /// 创建初始化的查看参数（外部需要对移动入口继续完善设置）
        /// </summary>
        /// <returns></returns>
        protected virtual ViewLinkDataParameter CreateNewViewParameter()
        {
            // Default direction is Down; overrides supply the form id and direction for other
            // query types.
            return new ViewLinkDataParameter(this.View.BillBusinessInfo.GetForm().Id, ViewLinkDataParameter.Enum_LookUpType.Down);
        }

        /// <summary>
        /// 构造联查查看参数
        /// </summary>
        /// <returns></returns>
        private ViewLinkDataParameter BuildViewLinkDataParameter()
        {
            // GetLinkIds returns entity key to (long, long) tuples and reports problems through
            // _errorMessage as an out argument; GetAllLinkEntityIds then adds ids for the head and
            // link entities into the same dictionary.
            Dictionary<string, List<Tuple<long, long>>> allEntityIds = TrackHelper.GetLinkIds(this.View, this.FormOperation, _isLookUpWholeBill, out _errorMessage);
            TrackHelper.GetAllLinkEntityIds(this.View, _headEntity, _linkEntities, allEntityIds);

            // The error text is checked only after both helpers ran; it is shown here directly and
            // stays in _errorMessage.
            if (!string.IsNullOrWhiteSpace(_errorMessage))
            {
                this.View.ShowMessage(_errorMessage, MessageBoxType.Notice);
                return null;
            }

            if (allEntityIds == null || allEntityIds.Count == 0)
            {
                this.View.ShowMessage(ResManager.LoadKDString("没有选择要上下查的数据！", "002012030021062", SubSystemType.BOS), MessageBoxType.Notice);
                return null;
            }
            List<Tuple<long, long>> baseTuples = null;
            // The head entity's ids must be present, looked up by its key in upper case; without
            // them the same "nothing selected" notice is shown.
            if (!allEntityIds.TryGetValue(this._headEntity.Key.ToUpperInvariant(), out baseTuples))
            {
                this.View.ShowMessage(ResManager.LoadKDString("没有选择要上下查的数据！", "002012030021062", SubSystemType.BOS), MessageBoxType.Notice);
                return null;
            }

            ViewLinkDataParameter viewParameter = CreateNewViewParameter();

            // Every tuple of every entity becomes one row; e.g. two keys holding 1 and 2 tuples
            // give 3 rows, in dictionary order.
            foreach (var pair in allEntityIds)
            {
                string entityKey = pair.Key;
                List<Tuple<long, long>> rows = pair.Value;
                foreach (var row in rows)
                {
                    ViewLinkDataRowInfo newRow = new ViewLinkDataRowInfo(entityKey, row.Item1, row.Item2);
                    viewParameter.BillInfo.Rows.Add(newRow);
                }
            }


            // 构造联查流程实例
            this.BuildInstanceParameter(viewParameter, allEntityIds);

            return viewParameter;
        }

        /// <summary>
        /// 构造联查流程实例
        /// </summary>
        /// <param name="viewParameter"></param>
        /// <param name="allEntityIds"></param>
        private void BuildInstanceParameter(ViewLinkDataParameter viewParameter, Dictionary<string, List<Tuple<long, long>>> allEntityIds)
        {
            string formId = viewParameter.BillInfo.FormId;

            foreach (var pair in allEntityIds)
            {
                string entityKey = pair.Key;
                List<Tuple<long, long>> tuples = pair.Value;
                // Only Item2 of each tuple is passed to LoadInstances as the id to look up; Item1
                // is used only in the view rows.
                List<long> ids = tuples.Select(p => p.Item2).ToList();

                BusinessFlowInstanceCollection instances = TrackHelper.LoadInstances(this.View.Context, formId, entityKey, ids.ToArray());
                List<BusinessFlowInstance> validInstances = new List<BusinessFlowInstance>();
                foreach (var instance in instances)
                {
                    // 不生成流程，则流程表中无数据。排除掉没有流程图的实例
                    if (instance.FirstNode != null)
                    {
                        validInstances.Add(instance);
                    }
                }
                // Entities whose instances all lack a first node get no entry in Instances, so
                // ExistsTrackerData sees a count of zero when none had a flow.
                if (validInstances.Count > 0)
                {
                    viewParameter.Instances[entityKey] = validInstances;
                }
            }
        }

        /// <summary>
        /// 启动联查客户端界面
        /// </summary>
        /// <returns></returns>
        private bool ShowLookUpTrackerForm(ViewLinkDataParameter viewParamter, List<ConvertBillElement> convertBills, ShowConvertOpFormEventArgs thirdConvertEventArgs)
        {
            // With no conversion bills nothing is stored or shown and false is returned.
            if (convertBills != null && convertBills.Count > 0)
            {

                string sessionKey = "LookUpTrackerParam";
                Dictionary<string, object> paramObj = new Dictionary<string, object>();
                paramObj["ViewParameter"] = viewParamter;
                paramObj["ConvertBills"] = convertBills;
                paramObj["PlugParam"] = thirdConvertEventArgs;
                // 避免联查界面再构建生成联查界面础数据包时再去构建查询一次数据，这里去构建上游锁需要的查询数据，性能优化
                Func<bool> showLookUpTrackerForm = new Func<bool>(this.ShowLookUpTrackerForm);
                // The delegate binds to the parameterless ShowLookUpTrackerForm overload, so the
                // opened tracker form can rerun the whole validate-build-open sequence on this
                // operation.
                paramObj["ShowLookUpTrackerFormFunc"] = showLookUpTrackerForm;

                // The tracker form reads this dictionary from the view session under
                // "LookUpTrackerParam"; any earlier entry under that key is overwritten.
                this.View.Session[sessionKey] = paramObj;
                DynamicFormShowParameter showParameter = new DynamicFormShowParameter
                {
                    FormId = "BF_LookUpTracker",
                    ParentPageId = this.View.PageId
                };
                // ParentPageId ties the tracker page to this view, and TrackHelper picks how it is
                // shown for this view.
                showParameter.OpenStyle.ShowType = TrackHelper.GetShowType(this.View);

                this.View.ShowForm(showParameter);

                object val;
                // Drops any pending suppress flag once the form is open, so later errors are shown
                // again.
                this.View.ConcurrentSession.TryRemove("_TrackIsShowErrMsg", out val);
                return true;
            }
            else
            {
                return false;
            }

        }

        /// <summary>
        /// 显示错误信息
        /// </summary>
        private void ShowErrorMessage()
        {
            // Blank text means the failing step already gave its own feedback, so nothing is
            // stored or shown.
            if (string.IsNullOrWhiteSpace(_errorMessage))
            {
                return;
            }

            this.View.ConcurrentSession["_TrackErrMsg"] = _errorMessage;
            object isShowErrMsg;
            this.View.ConcurrentSession.TryRemove("_TrackIsShowErrMsg", out isShowErrMsg);// 此参数是不需要在下一步操作中继续自动弹出提示的。
            // The flag is removed before this test, so a stored false silences only the next
            // error; any other value, or none, shows the message.
            if (isShowErrMsg == null || !isShowErrMsg.Equals(false))
            {
                this.View.ShowMessage(_errorMessage, MessageBoxType.Notice);
            }
        }


        /// <summary>
        /// 预置一些私有变量
        /// </summary>
        private void PreSetPrivateVariables()
        {
            // List views default to entry-level tracking unless the list parameter data has an
            // "FTrackQueryType" field, whose value then decides; bill views always track the whole
            // bill.
            if (this.View is IListView)
            {
                _isLookUpWholeBill = false;
                var listModel = (IListModel)View.Model;
                if (listModel.ParameterData != null && listModel.ParameterData.DynamicObjectType.Properties.ContainsKey("FTrackQueryType"))
                {
                    _isLookUpWholeBill = System.Convert.ToBoolean(listModel.ParameterData["FTrackQueryType"]);
                }
            }
            else
            {
                _isLookUpWholeBill = true;
            }

            this._linkEntities = TrackHelper.GetLinkEntitys(this.View);
            // Takes the first entity in the bill metadata that is a HeadEntity, or null if there
            // is none.
            this._headEntity = this.View.BillBusinessInfo.Entrys.FirstOrDefault(entity => entity is HeadEntity);
        }

        /// <summary>
        /// 预校验
        /// </summary>
        /// <returns></returns>
        private bool PreValidate()
        {
            // Resets the shared message so each run starts without stale text.
            _errorMessage = "";

            bool ret = true;

            // ValidateForAll runs for both view kinds; if it fails, the view-specific checks are
            // skipped.
            ret = this.ValidateForAll();
            if (!ret)
            {
                return ret;
            }

            if (this.View is IListView)
            {
                ret = this.ValidateForList();
            }
            else
            {
                ret = this.ValidateForBill();
            }

            return ret;
        }

        /// <summary>
        /// 列表、单据界面验证
        /// </summary>
        /// <returns></returns>
        protected virtual bool ValidateForAll()
        {
            return true;
        }

        /// <summary>
        /// 列表界面验证
        /// </summary>
        /// <returns></returns>
        protected virtual bool ValidateForList()
        {
            bool ret = true;

            // Requires at least one selected list row; a null selection counts as none.
            if (this.ListView.SelectedRowsInfo == null || this.ListView.SelectedRowsInfo.Count == 0)
            {
                _errorMessage = ResManager.LoadKDString("未选定任何行！", "002012030003190", SubSystemType.BOS);
                ret = false;
                return ret;
            }

            return ret;
        }

        /// <summary>
        /// 单据界面验证
        /// </summary>
        /// <returns></returns>
        protected bool ValidateForBill()
        {
            bool ret = true;

            // Guards the bill view and its data object before the saved-state check reads them.
            if (this.BillView == null || this.BillView.Model == null || this.BillView.Model.DataObject == null)
            {
                ret = false;
                _errorMessage = ResManager.LoadKDString("当前单据数据发生异常，请关闭单据后重试！", "002012030033202", SubSystemType.BOS);
                return ret;
            }

            // Only records loaded from the database can be tracked; an unsaved bill gets a "save
            // first" notice.
            if (!this.BillView.Model.DataObject.DataEntityState.FromDatabase)
            {
                _errorMessage = ResManager.LoadKDString("请先保存单据，再进行上下查！", "002012030003187", SubSystemType.BOS);
                ret = false;
                return ret;
            }

            // Entry selection is checked only in entry-level mode.
            if (!_isLookUpWholeBill)
            {
                ret = this.ValidateBillEntry();
            }

            return ret;
        }

        /// <summary>
        /// 验证单据分录
        /// </summary>
        /// <returns></returns>
        private bool ValidateBillEntry()
        {
            bool ret = true;

            Entity currentLinkEntity = null;
            if (_linkEntities != null && _linkEntities.Count > 0)
            {
                // Only the first link entity is considered.
                currentLinkEntity = _linkEntities.FirstOrDefault();
            }

            // Head and sub-head link entities have no entry grid, so the selected-row check
            // applies only to entry entities.
            if (currentLinkEntity != null && !(currentLinkEntity is HeadEntity) && !(currentLinkEntity is SubHeadEntity))
            {
                int[] selectedRows = null;

                // The grid control is found by the entity key; a null or empty selection fails
                // with a "select an entry" message.
                selectedRows = this.BillView.GetControl<EntryGrid>(currentLinkEntity.Key).GetSelectedRows();

                if (selectedRows == null || selectedRows.Count() <= 0)
                {
                    _errorMessage = ResManager.LoadKDString("请选择分录进行上下查！", "002012030021063", SubSystemType.BOS);
                    ret = false;
                    return ret;
                }
            }

            return ret;
        }

        /// <summary>
        /// 是否存在联查数据
        /// </summary>
        /// <param name="viewParameter"></param>
        /// <param name="thirdConvertEventArgs"></param>
        /// <returns></returns>
        private bool ExistsTrackerData(ViewLinkDataParameter viewParameter, ShowConvertOpFormEventArgs thirdConvertEventArgs)
        {
            // 如果传回了联查替换数据，则显示
            if (thirdConvertEventArgs.ReplaceRelations != null && thirdConvertEventArgs.ReplaceRelations.Count > 0)
            {
                return true;
            }

            // With no flow instances and no plug-in replacement data there is nothing to show.
            if (viewParameter.Instances.Count == 0)
            {
                return false;
            }

            string formId = viewParameter.BillInfo.FormId;
            foreach (var itemInstances in viewParameter.Instances)
            {
                string entityKey = itemInstances.Key;
                List<BusinessFlowInstance> instances = itemInstances.Value;
                // The table definition supplies the table number used to find this bill's nodes
                // inside each instance.
                TableDefine define = BusinessFlowServiceHelper.LoadTableDefine(this.View.Context, formId, entityKey);

                // Instances to drop are gathered first and removed afterwards, because removing
                // from the list inside its own foreach would throw.
                List<BusinessFlowInstance> removeInstances = new List<BusinessFlowInstance>();
                foreach (var instance in instances)
                {
                    if (!this.ValidateInstance(instance, viewParameter.LookUpType, define.TableNumber))
                    {
                        removeInstances.Add(instance);
                    }
                }
                foreach (var instance in removeInstances)
                {
                    // Removal edits the lists stored in viewParameter.Instances, so they reach the
                    // tracker form already filtered.
                    instances.Remove(instance);
                }
            }
            // An entity can be left with an empty list after pruning, so the result is true only
            // if some list still holds an instance.
            foreach (var itemInstances in viewParameter.Instances)
            {
                var instances = itemInstances.Value;
                if (instances.Count > 0)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// 是否有效实例（有上游或有下游）
        /// </summary>
        /// <param name="instance"></param>
        /// <param name="lookUpType"></param>
        /// <returns></returns>
        private bool ValidateInstance(BusinessFlowInstance instance, ViewLinkDataParameter.Enum_LookUpType lookUpType, string tableNumber)
        {
            if (instance.FirstNode == null)
            {
                return false;
            }

            // Gets the nodes of this bill's table within the instance's flow.
            var nodes = instance.SerarchTargetFormNodes(tableNumber);
            // 根据上下游类型进行过滤
            if (lookUpType == ViewLinkDataParameter.Enum_LookUpType.Down)
            {
                // Down needs at least one node with a child; any other direction needs a node with
                // a parent.
                foreach (var node in nodes)
                {
                    if (node.ChildNodes.Count > 0)
                    {
                        return true;
                    }
                }
            }
            else
            {
                foreach (var node in nodes)
                {
                    if (node.ParentNode != null)
                    {
                        return true;
                    }
                }
            }

            // No nodes, or none linked in the requested direction, makes the instance invalid.
            return false;
        }

        #region 虚方法
        /// <summary>
        /// 加载转换插件加载的下游单据转换数据
        /// </summary>
        /// <param name="viewParameter"></param>
        /// <returns></returns>
        protected abstract List<ConvertBillElement> LoadConvertBills(ViewLinkDataParameter viewParameter, out ShowConvertOpFormEventArgs thirdConvertEventArgs);
        #endregion
    }
}
