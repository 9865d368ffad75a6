/*
 * Helpers for bill forms built around the draw flow, where the user picks source bills and they
 * are converted into the current bill. DoSpecDrawDraw and DoDraw choose a conversion rule, let
 * bill plug-ins replace it or the form to open, build a filtered selection list and open it. The
 * form callback passes the picked rows to RunDraw, which converts them into the view's data
 * object, and AfterDraw restores the bill when that fails. The draw methods share view.Session
 * state: the OperateOption is stored under "_DrawOperationOption_" before the list opens and
 * removed in the callback, and DoDraw removes "BOS_BF_IsDrawing" on every exit path. The remaining
 * static helpers cover bill tracking, entry and tracker-table queries, permission filtering,
 * network control, expansion of number ranges, global parameters and building an encrypted URL
 * parameter string.
 */
using Kingdee.BOS.BusinessEntity.BillGlobalParam;
using Kingdee.BOS.BusinessEntity.BillTrack;
using Kingdee.BOS.BusinessEntity.ConvertTracker;
using Kingdee.BOS.Business.Bill.Operation;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.Bill;
using Kingdee.BOS.Core.Bill.PlugIn;
using Kingdee.BOS.Core.Bill.PlugIn.Args;
using Kingdee.BOS.Core.CommonFilter;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.Operation;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.Enums;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.List.PlugIn;
using Kingdee.BOS.Core.List.PlugIn.Args;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.ConvertElement;
using Kingdee.BOS.Core.Metadata.ConvertElement.ServiceArgs;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Metadata.Expression.FuncDefine;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.Core.Metadata.StateTracker;
using Kingdee.BOS.Core.Metadata.Util;
using Kingdee.BOS.Core.NetworkCtrl;
using Kingdee.BOS.Core.Permission;
using Kingdee.BOS.Core.Report;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.Core.Validation;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Web;

namespace Kingdee.BOS.Business.Bill.Utils
{
    /// <summary>
    /// 单据相关代码通用函数类
    /// </summary>
    public static class CommonUtils
    {
        /// <summary>
        /// 选单下推
        /// 用于需要得到返回结果的情况
        /// 比如只下推并保存(DrawSave)等等
        /// view Session中的"_DrawOperationOption_"是OperateOption
        /// 有些参数需要从OperateOption中取出设置到Converter中
        /// 然后修改为取Session中的OperateOption
        /// </summary>
        /// <param name="view">当前视图</param>
        /// <param name="retInfo">操作重定向回填信息</param>
        /// <param name="option">ConvertItem中设置的Option</param>
        public static bool DoSpecDrawDraw(this IDynamicFormView view, OpFormReturnInfo retInfo, OperateOption option = null)
        {
            // A fresh option is created when none is given, so RunDraw can always call
            // SetVariableValue on it and the session entry is never null.
            if (option == null)
            {
                option = OperateOption.Create();
            }

            string srcFrmId = retInfo.RealSourceFormId;
            string tgtFrmId = view.BillBusinessInfo.GetForm().Id;
            DynamicFormShowParameter showParam = null;
            // All rules from the source form to this bill's form are fetched, and the one flagged
            // as default is taken first.
            List<ConvertRuleElement> rules = ConvertServiceHelper.GetConvertRules(view.Context, srcFrmId, tgtFrmId);
            ConvertRuleElement rule = rules.FirstOrDefault(t => t.IsDefault);
            // A non-blank RuleKey replaces the default by matching Key case-insensitively. When no
            // key matches, rule becomes null even if a default rule exists, and the method stops
            // with a message below.
            if (!string.IsNullOrWhiteSpace(retInfo.RuleKey))
            {
                rule = rules.FirstOrDefault(t => t.Key.Equals(retInfo.RuleKey, StringComparison.OrdinalIgnoreCase));
            }

            // Only bill views expose BillViewPlugInProxy. For any other view the plug-in event is
            // skipped and showParam stays null.
            var pgService = view.GetService<DynamicFormViewPlugInProxy>() as BillViewPlugInProxy;

            // 发通知给前台
            if (pgService != null)
            {
                // Plug-ins receive the full rule list and the current choice, so they can swap the
                // rule or supply their own show parameter.
                GetConvertRuleEventArgs e = new GetConvertRuleEventArgs(srcFrmId,
                                                                        tgtFrmId,
                                                                        FormOperationEnum.Draw,
                                                                        rules,
                                                                        rule);
                pgService.FireOnGetConvertRule(e);
                // The plug-in's choice is read back. A rule object that is not a
                // ConvertRuleElement becomes null and leads to the no-rule message.
                rule = e.Rule as ConvertRuleElement;
                showParam = e.DynamicFormShowParameter;
            }

            // With no rule, nothing is opened and false tells the caller the draw did not start.
            if (rule == null)
            {
                view.ShowMessage(ResManager.LoadKDString("规则不存在或者没有指定“默认”转换规则！", "002012030003094", SubSystemType.BOS));
                return false;
            }

            var args = new BeforeDrawArgs(rule, view.Model.DataObject)
            {
                CustomParams = new Dictionary<string, object>()
            };

            // BeforeDraw works out, from the rule and the current bill data, the filter clause
            // that limits which source rows can be picked. The same clause is passed on to RunDraw
            // in the callback.
            ConvertBeforeDrawResult beforeDrawResult = ConvertServiceHelper.BeforeDraw(view.Context, args);

            IRegularFilterParameter param = new ListRegularFilterParameter
            {
                Filter = beforeDrawResult.FilterClauseWihtKey
            };

            // 默认弹到列表界面
            if (showParam == null)
            {
                // When neither a plug-in nor the caller supplied a parameter, a list selection
                // form is opened.
                showParam = new ListSelBillShowParameter();
            }

            // Only list selection parameters get the filter, lookup mode, hidden filter panel and
            // rule. A plug-in parameter of another type keeps its own settings.
            if (showParam is ListSelBillShowParameter)
            {
                (showParam as ListSelBillShowParameter).ListFilterParameter = param;
                (showParam as ListSelBillShowParameter).IsLookUp = true;
                (showParam as ListSelBillShowParameter).IsShowFilter = false;
                (showParam as ListSelBillShowParameter).ConvertRule = rule;
            }

            // A form id left empty defaults to the source form, so the list shows source bills.
            if (string.IsNullOrWhiteSpace(showParam.FormId))
            {
                showParam.FormId = srcFrmId;
            }

            // 设置权限点
            if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(showParam.PermissionItemId))
            {
                // The permission item is set only when the parameter has none, so a value chosen
                // by a plug-in wins.
                showParam.PermissionItemId = "6e44119a58cb4a8e86f6c385e14a17ad";
            }

            // The option must be in the session before ShowForm, because the form and the later
            // draw run while it is open. The callback removes it.
            view.Session["_DrawOperationOption_"] = option;

            // The callback runs when the selection form closes. True is returned as soon as the
            // form is shown, so it means the draw started, not that it succeeded.
            view.ShowForm(showParam, res =>
            {
                view.RunDraw(retInfo, res, rule, beforeDrawResult.FilterClauseWihtKey, option);
                // 重置Session中的OperateOption
                object obj = null;
                // The entry is set to null before removal, so anyone still holding the session
                // sees no stale option. When the key is absent, nothing happens.
                if (view.Session.TryGetValue("_DrawOperationOption_", out obj))
                {
                    view.Session["_DrawOperationOption_"] = null;
                    view.Session.Remove("_DrawOperationOption_");
                }
            });
            return true;
        }

        /// <summary>
        /// 选单下推
        /// 该方法可以像DrawSave一样传OperateOption参数
        /// 可以将options带入DrawService中的TargetOption中
        /// </summary>
        /// <param name="view">当前视图</param>
        /// <param name="retInfo">操作重定向回填信息</param>
        /// <param name="option">选项</param>
        public static bool DoDraw(this IDynamicFormView view, OpFormReturnInfo retInfo, OperateOption option = null)
        {
            // Any exception thrown while preparing or opening the form lands in the catch below.
            // That catch clears the drawing flag and rethrows.
            try
            {
                if (option == null)
                {
                    option = OperateOption.Create();
                }

                string srcFrmId = retInfo.RealSourceFormId;
                string tgtFrmId = view.BillBusinessInfo.GetForm().Id;
                DynamicFormShowParameter showParam = null;
                // The rule passed in retInfo is the starting point. Unlike DoSpecDrawDraw, there
                // is no fallback to a default rule here.
                ConvertRuleElement rule = retInfo.Rule as ConvertRuleElement;
                List<ConvertRuleElement> rules = ConvertServiceHelper.GetConvertRules(view.Context, srcFrmId, tgtFrmId);
                if (rule == null || rule == (retInfo.Rule as ConvertRuleElement))
                {
                    // A non-blank RuleKey is matched against rule Id, not Key, case-insensitively,
                    // and replaces retInfo.Rule. When no Id matches, rule is null.
                    if (!string.IsNullOrWhiteSpace(retInfo.RuleKey))
                    {
                        rule = rules.FirstOrDefault(t => t.Id.Equals(retInfo.RuleKey, StringComparison.OrdinalIgnoreCase));
                    }
                }
                else
                {
                    rule = retInfo.Rule as ConvertRuleElement;
                }

                // As in DoSpecDrawDraw, only bill views raise OnGetConvertRule. Plug-ins may
                // replace the rule and the show parameter.
                var pgService = view.GetService<DynamicFormViewPlugInProxy>() as BillViewPlugInProxy;

                // 发通知给前台
                if (pgService != null)
                {
                    GetConvertRuleEventArgs e = new GetConvertRuleEventArgs(srcFrmId,
                                                                            tgtFrmId,
                                                                            FormOperationEnum.Draw,
                                                                            rules,
                                                                            rule);
                    pgService.FireOnGetConvertRule(e);
                    rule = e.Rule as ConvertRuleElement;
                    showParam = e.DynamicFormShowParameter;
                }

                // The drawing flag is cleared on every way out: here, in the callback's finally,
                // and in the outer catch.
                if (rule == null)
                {
                    if (view.Session.ContainsKey("BOS_BF_IsDrawing"))
                    {
                        view.Session.Remove("BOS_BF_IsDrawing");
                    }

                    view.ShowMessage(ResManager.LoadKDString("规则不存在或者没有指定“默认”转换规则！", "002012030003094", SubSystemType.BOS));
                    return false;
                }

                var args = new BeforeDrawArgs(rule, view.Model.DataObject)
                {
                    CustomParams = new Dictionary<string, object>()
                };

                // 取过滤条件等
                ConvertBeforeDrawResult beforeDrawResult = ConvertServiceHelper.BeforeDraw(view.Context, args);

                IRegularFilterParameter param = new ListRegularFilterParameter
                {
                    Filter = beforeDrawResult.FilterClauseWihtKey
                };

                // 如果有分录类型为普通分录的转换策略，直接带这个分录过去
                IEnumerable<Core.Metadata.ConvertElement.ConvertPolicyElement> policies = (args.ConvertRule.Policies as DataEntityCollection<ConvertPolicyElement>);

                if (policies != null)
                {
                    if (policies.Any(p => p is DefaultConvertPolicyElement))
                    {
                        // Only the first default policy counts. Its source entry key becomes the
                        // single selected entity, replacing any previous selection, so the list
                        // shows rows of that entry.
                        string entityKey = ((DefaultConvertPolicyElement)policies.First(p => p is DefaultConvertPolicyElement)).SourceEntryKey;
                        param.SelectEntitys.Clear();
                        param.SelectEntitys.Add(entityKey);
                    }
                }

                if (showParam == null)
                {
                    showParam = new ListSelBillShowParameter();
                }

                // From here on, settings are applied only when the show parameter is a list
                // selection parameter.
                ListSelBillShowParameter listViewshowParam = showParam as ListSelBillShowParameter;

                if (listViewshowParam != null)
                {
                    listViewshowParam.ListFilterParameter = param;
                    listViewshowParam.IsLookUp = true;
                    listViewshowParam.ConvertRule = rule;
                    // Filter panel visibility and the filter scheme come from retInfo.
                    // DoSpecDrawDraw always hides the panel instead.
                    listViewshowParam.IsShowFilter = retInfo.ShowFilter;
                    listViewshowParam.FilterSchemeId = retInfo.FilterSchemeId;

                    // 设置权限点
                    showParam.PermissionItemId = "6e44119a58cb4a8e86f6c385e14a17ad";

                    // When the bill has a main organization with a value, the value at index 0 of
                    // that organization object becomes TargetMainOrgId. The source metadata is
                    // then loaded to check its form element type.
                    if (view.BillBusinessInfo.MainOrgField != null)
                    {
                        var mainOrgId = view.Model.GetValue(view.BillBusinessInfo.MainOrgField) as DynamicObject;
                        if (mainOrgId != null)
                        {
                            listViewshowParam.TargetMainOrgId = Convert.ToInt64(mainOrgId[0]);
                            var metaData = MetaDataServiceHelper.Load(view.Context, srcFrmId, true) as FormMetadata;
                            // A source form whose element type is 400 marks the list parameter
                            // with IsBD. Any other type leaves IsBD untouched.
                            if (metaData.BusinessInfo.GetForm().ElementType == 400)
                            {
                                listViewshowParam.IsBD = true;
                            }
                        }
                    }
                }

                if (string.IsNullOrWhiteSpace(showParam.FormId))
                {
                    showParam.FormId = srcFrmId;
                }

                // The option must be in the session before ShowForm. The callback removes it.
                view.Session["_DrawOperationOption_"] = option;

                // The finally clears the drawing flag even when RunDraw throws. On a normal run
                // the flag stays set until the selection form closes.
                view.ShowForm(showParam, res =>
                {
                    try
                    {
                        view.RunDraw(retInfo, res, rule, beforeDrawResult.FilterClauseWihtKey, option);
                        // 重置Session中的OperateOption
                        object obj = null;
                        if (view.Session.TryGetValue("_DrawOperationOption_", out obj))
                        {
                            view.Session["_DrawOperationOption_"] = null;
                            view.Session.Remove("_DrawOperationOption_");
                        }
                    }
                    finally
                    {
                        if (view.Session.ContainsKey("BOS_BF_IsDrawing"))
                        {
                            view.Session.Remove("BOS_BF_IsDrawing");
                        }
                    }
                });
            }
            catch
            {
                // Clears the flag for failures before the form opens, then rethrows the original
                // exception unchanged.
                if (view.Session.ContainsKey("BOS_BF_IsDrawing"))
                {
                    view.Session.Remove("BOS_BF_IsDrawing");
                }

                throw;
            }

            // True means the selection form was opened, not that any rows were converted.
            return true;
        }

        /// <summary>
        /// 选单下推
        /// 该方法可以像DrawSave一样传OperateOption参数
        /// </summary>
        /// <param name="view">当前视图</param>
        /// <param name="retInfo">操作重定向回填信息</param>
        /// <param name="result">下一个页面返回结果</param>
        /// <param name="rule">转换规则元素</param>
        /// <param name="conventFilter">过滤条件</param>
        /// <param name="option">选项</param>
        private static void RunDraw(this IDynamicFormView view, OpFormReturnInfo retInfo, FormResult result, ConvertRuleElement rule, string conventFilter, OperateOption option)
        {
            // A cancelled or empty selection returns here, before the try, so AfterDraw does not
            // run and the bill is left exactly as it was.
            object data = result.ReturnData;

            if (data == null)
            {
                return;
            }

            if (!(data is ListSelectedRowCollection))
            {
                return;
            }

            ListSelectedRowCollection srcBills = data as ListSelectedRowCollection;

            if (srcBills == null || srcBills.Count <= 0)
            {
                return;
            }

            // Empty rows are removed before the snapshot, so a restore after a failed draw brings
            // back only rows that had data.
            view.Model.ClearNoDataRow();
            // This clone is the snapshot that AfterDraw restores when a bill that was never saved
            // fails to draw.
            object cloneObj = OrmUtils.Clone(view.Model.DataObject, false, true);
            var srcBillsArray = srcBills.ToArray();
            ConvertOperationResult convertResult;

            bool bSuccess = false;

            try
            {
                DrawArgs args = new DrawArgs(rule, view.Model.DataObject, srcBillsArray)
                {
                    ConvertFilter = conventFilter,
                    CustomParams = new Dictionary<string, object>()
                };

                // SelectByBillId and, when present in the session, ControlFieldTakeParam travel to
                // the convert service inside the same option the session holds.
                option.SetVariableValue("SelectByBillId", retInfo.SelectByBillId);

                if (view.Session.ContainsKey("ControlFieldTakeParam"))
                {
                    option.SetVariableValue("ControlFieldTakeParam",view.Session["ControlFieldTakeParam"]);
                }

                // Draw converts the picked source rows into the current data object under the rule
                // and the filter from BeforeDraw.
                convertResult = ConvertServiceHelper.Draw(view.Context, args, option);

                // 设置下推后的数据，必须设置view.Model.DataObject，
                // 因为ListDataReceive窗体关闭过程中，会执行DataReceive.AfterListForm（会刷新整个单据数据包对象的缓存）
                if (convertResult.TargetDataEntities != null && convertResult.TargetDataEntities.Count() > 0)
                {
                    // 适应KSQL回填选单插件时，根据源单ID识别
                    ((BillOpenParameter)view.OpenParameter).CreateFrom = CreateFrom.Draw;
                    // Only the first target entity replaces the bill's data. Any further target
                    // entities are not applied to this view.
                    view.Model.DataObject = convertResult.TargetDataEntities.First().DataEntity;
                    view.Model.ClearNoDataRow();
                    // The view is refreshed before DataChanged is set, so the new package is shown
                    // and the bill is marked as changed.
                    view.UpdateView();
                    view.Model.DataChanged = true; // 下推时一般要对目标单新增数据包，有些场景单据插件可能会修改一些关联的字段，所以这里设置数据改变
                    bSuccess = true;

                    // Validation errors do not undo the draw. They are shown together as one
                    // warning, for example errors "A" and "B" appear as "A;\r\nB".
                    if (convertResult.ValidationErrors != null && convertResult.ValidationErrors.Count > 0)
                    {
                        var destTranserMsg = string.Join(";\r\n", convertResult.ValidationErrors.Select(t => t.Message));
                        view.ShowWarnningMessage(destTranserMsg);
                    }
                }
            }
            catch (KDExceptionValidate ex)
            {
                // A validation exception shows its ValidateString detail as well. Other
                // KDExceptions show only the message. Exceptions of other types propagate after
                // the finally runs.
                view.ShowErrMessage(ex.Message, ex.ValidateString);
            }
            catch (KDException ex)
            {
                view.ShowErrMessage(ex.Message);
            }
            finally
            {
                // AfterDraw always runs. When no target entity came back or an exception occurred,
                // bSuccess is still false and the bill is restored.
                AfterDraw(view, cloneObj, bSuccess);
            }
        }

        /// <summary>
        /// 选单下推之后执行的事件, 单据数据为空时重新装载
        /// </summary>
        /// <param name="view">View</param>
        /// <param name="cloneObj">下推之前MainView克隆体数据</param>
        /// <param name="isSuccess">是否下推成功</param>
        private static void AfterDraw(IDynamicFormView view, object cloneObj, bool isSuccess)
        {
            // After a successful draw the new data stays as it is.
            if (isSuccess)
            {
                return;
            }

            // A bill loaded from the database is reloaded by its "ID" value from storage. A new
            // bill gets the pre-draw clone back and the view is redrawn.
            if (view.Model.DataObject.DataEntityState.FromDatabase)
            {
                ((IBillModel)view.Model).Load(view.Model.DataObject["ID"]);
            }
            else
            {
                view.Model.DataObject = (DynamicObject)cloneObj;
                view.UpdateView();
            }
        }

        /// <summary>
        /// 跳转到快速查询页面，打开一个状态显示区域
        /// </summary>
        /// <param name="view">页面</param>
        /// <param name="trackNode">状态节点</param>
        /// <param name="targetNode">关联范围包括当前单据，则targetNode为关联页的节点，否则为null</param>
        /// <returns>动态表单操作结果</returns>
        public static IOperationResult ExpandTrackNode(this IDynamicFormView view, BillNode trackNode, BillNode targetNode = null)
        {
            IOperationResult operationResult = null;

            // A null node yields a failed result with IsShowMessage false, so the caller can skip
            // it without showing a message.
            if (trackNode == null)
            {
                operationResult = new OperationResult();
                operationResult.IsSuccess = false;
                operationResult.IsShowMessage = false;
                return operationResult;
            }

            // Link-copy nodes call TrackLinkCopy. The overload with a target node is used when the
            // relation range includes the current bill.
            if (trackNode.IsLinkCopy)
            {
                if (targetNode == null)
                {
                    operationResult = BusinessDataServiceHelper.TrackLinkCopy(
                        view.Context,
                        trackNode.DataEntity,
                        "TrackLinkCopy",
                        view.BillBusinessInfo);
                }
                else
                {
                    operationResult = BusinessDataServiceHelper.TrackLinkCopy(
                        view.Context,
                        trackNode.DataEntity,
                        targetNode.DataEntity,
                        "TrackLinkCopy",
                        view.BillBusinessInfo);
                }
            }
            else
            {
                // Ordinary nodes are tracked with the "Track" operation against this bill's
                // metadata.
                operationResult = BusinessDataServiceHelper.Track(
                    view.Context,
                    trackNode.DataEntity,
                    "Track",
                    view.BillBusinessInfo);
            }

            return operationResult;
        }

        /// <summary>
        /// 根据状态节点判断有无关系
        /// </summary>
        /// <param name="view">视图</param>
        /// <param name="currentNode">状态节点</param>
        /// <returns>有关系返回true，否则返回false</returns>
        public static bool HaveTrackNode(this IDynamicFormView view, BillNode currentNode)
        {
            // A node without a parent has no relations. Otherwise the result is true when the node
            // has at least one next or previous node. A null node throws.
            if (currentNode.Parent == null)
            {
                return false;
            }

            return currentNode.GetNextNodes().Count() < 1 && currentNode.GetPreviousNodes().Count() < 1 ? false : true;
        }

        /// <summary>
        /// 根据字段Key获取子类型的Key
        /// </summary>
        /// <param name="view">动态表单视图</param>
        /// <param name="fieldKey">字段Key</param>
        /// <returns>entryKey</returns>
        public static string GetEntryKeyByFieldKey(this IDynamicFormView view, string fieldKey)
        {
            // Returns the key of the first entity in Entrys order that holds a field whose Key
            // equals fieldKey exactly, case-sensitive. When no entity has it, an empty string is
            // returned.
            var entry = string.Empty;

            foreach (var item in view.BillBusinessInfo.Entrys)
            {
                List<Field> entryFields = item.Fields;
                if (entryFields.Where(field => field.Key == fieldKey).Count() >= 1)
                {
                    entry = item.Key;

                    break;
                }
            }

            return entry;
        }

        /// <summary>
        /// 根据单据内部ID获取单据的子业务对象的指定实体集中的分录内部Id(考虑扩展性，后续可以根据给出的实体集获取)(暂时只提供单条单据的，多ID的可以参考但不推荐)
        /// </summary>
        /// <param name="view">动态表单视图</param>
        /// <param name="billID">单据内部Id</param>
        /// <param name="entity">单据子业务对象的某个实体集</param>
        /// <returns>查询子业务对象分录内部Id</returns>
        public static List<string> GetEntryIdsByBillId(this IDynamicFormView view, long billID, Entity entity)
        {
            // Wraps the single id in a list and uses the list overload, so the result has the same
            // format.
            List<string> billIDs = new List<string>();
            billIDs.Add(billID.ToString());
            return GetEntryIdsByBillId(view, billIDs, entity);
        }

        /// <summary>
        /// 根据单据内部ID获取单据的子业务对象的指定实体集中的分录内部Id(考虑扩展性，后续可以根据给出的实体集获取)
        /// </summary>
        /// <param name="view">动态表单视图</param>
        /// <param name="billIDs">单据内部Id</param>
        /// <param name="entity">单据子业务对象的某个实体集</param>
        /// <returns>查询子业务对象分录内部Id</returns>
        public static List<string> GetEntryIdsByBillId(this IDynamicFormView view, List<string> billIDs, Entity entity)
        {
            // Null or empty input returns null, not an empty list, so callers must check for null.
            List<string> entryIds = null; // 子业务对象的分录内部Id
            if (billIDs == null || billIDs.Count <= 0)
            {
                return entryIds;
            }

            // The selected column is the entity key joined to its entry primary key name. For
            // example, "FEntity" and "FEntryID" give "FEntity_FEntryID as EntryID".
            var key = string.Format("{0}_{1}", entity.Key, entity.EntryPkFieldName);
            string selectItems = string.Format("{0} as EntryID", key);
            // Ids are joined without quotes. For example, a primary key "FID" and ids ["1","2"]
            // give "FID in (1,2)".
            string filterString = string.Format("{0} in ({1})", view.BillBusinessInfo.GetForm().PkFieldName, string.Join(",", billIDs.ToArray()));

            var dyOs = QueryServiceHelper.GetDynamicObjectCollection(
                view.Context,
                new QueryBuilderParemeter()
                {
                    FormId = view.BillBusinessInfo.GetForm().Id,
                    SelectItems = SelectorItemInfo.CreateItems(selectItems),
                    FilterClauseWihtKey = filterString,
                });

            // Each row's EntryID is turned into a string. The list holds one entry per returned
            // row.
            entryIds = dyOs.Select(o => o["EntryID"].ToString()).ToList();

            return entryIds;
        }

        /// <summary>
        /// 得到追踪表ID
        /// </summary>
        /// <param name="view">动态表单视图</param>
        /// <param name="tableName">表名</param>
        /// <param name="formKey">单据标识</param>
        /// <returns>追踪表ID</returns>
        public static int GetTrackerTableId(this IDynamicFormView view, string tableName, string formKey)
        {
            // The table name is formatted into the SQL as a constant. The table name and form key
            // values travel as parameters.
            string sqlStr = string.Format(@"SELECT FTABLEID AS TABLEID FROM {0} WHERE FTABLENAME=@tableName and FOBJECTTYPEID=@fformId", "T_META_TRACKERBILLTABLE");

            SqlParam[] sqlParams =
            {
                new SqlParam("@tableName", DbType.String, tableName),
                new SqlParam("@fformId", DbType.String, formKey)
            };

            DynamicObject temp = DBServiceHelper.ExecuteDynamicObject(view.Context, sqlStr, null, null, CommandType.Text, sqlParams).FirstOrDefault();

            // 0 is returned when no tracker table row matches both the name and the form id.
            if (temp == null)
            {
                return 0;
            }

            return Convert.ToInt32(temp["TABLEID"]);
        }

        /// <summary> 
        /// 是否开启状态反写并符合反写规则的状态跟踪 
        /// </summary> 
        /// <param name="ctx">上下文</param> 
        /// <param name="billTracker">状态跟踪元数据</param> 
        /// <param name="businessInfo">动态对象元数据</param> 
        /// <param name="dataObject">单据数据包</param> 
        /// <returns>是否开启状态反写</returns>
        public static bool IsInvalidBillTracker(Context ctx, BillTrackerElement billTracker, BusinessInfo businessInfo, DynamicObject dataObject)
        {
            // Each missing argument throws ArgumentNullException, using a localized text as the
            // parameter name.
            if (billTracker == null)
            {
                throw new ArgumentNullException(ResManager.LoadKDString("反写（billTracker）。", "002012030003097", SubSystemType.BOS));
            }

            if (businessInfo == null)
            {
                throw new ArgumentNullException(ResManager.LoadKDString("业务对象元数据（businessInfo）。", "002012030003100", SubSystemType.BOS));
            }

            if (dataObject == null)
            {
                throw new ArgumentNullException(ResManager.LoadKDString("数据包为空（dataObject）。", "002012030003103", SubSystemType.BOS));
            }

            // 没有启动状态反写 
            if (string.IsNullOrEmpty(billTracker.StateTrackerID)
                || string.IsNullOrEmpty(billTracker.StateKey)
                || string.IsNullOrEmpty(billTracker.WriteFieldKey))
            {
                return false;
            }

            // 没有规则或者不满足规则数据反写 
            if (billTracker.TrackerRule == null
                || string.IsNullOrEmpty(billTracker.TrackerRule.PreCondition))
            {
                return true;
            }

            // The precondition is evaluated at the level of the entity that owns the write field,
            // so entry fields are checked per entry.
            var entityKey = businessInfo.GetField(billTracker.WriteFieldKey).Entity.Key;
            return GetFormulaResult(ctx, billTracker.TrackerRule.PreCondition, businessInfo, dataObject, entityKey);
        }

        /// <summary>
        /// 获取表达式结果
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="expression">表达式</param>
        /// <param name="businessInfo">元数据</param>
        /// <param name="dataObject">数据包</param>
        /// <param name="entityKey">实体Key</param>
        /// <returns>验证结果</returns>
        private static bool GetFormulaResult(Context ctx, string expression, BusinessInfo businessInfo, DynamicObject dataObject, string entityKey = "")
        {
            // A blank expression throws instead of evaluating to a result.
            if (string.IsNullOrWhiteSpace(expression))
            {
                throw new ArgumentNullException(ResManager.LoadKDString("表达式（expression）。", "002012030003106", SubSystemType.BOS));
            }

            if (businessInfo == null)
            {
                throw new ArgumentNullException(ResManager.LoadKDString("业务对象元数据（businessInfo）。", "002012030003100", SubSystemType.BOS));
            }

            if (dataObject == null)
            {
                throw new ArgumentNullException(ResManager.LoadKDString("数据包为空（dataObject）。", "002012030003103", SubSystemType.BOS));
            }

            // The function library from the server context lets expressions call registered
            // functions.
            FunctionManage functionLib = FunctionServiceHelper.GetFunctionLib(ctx);

            // A blank entityKey evaluates the expression on the data object as a whole. Otherwise
            // the overload scoped to that entity is used.
            if (string.IsNullOrWhiteSpace(entityKey))
            {
                return ConditionParser.VerifyExpression(dataObject, businessInfo, ctx, expression, functionLib);
            }

            return ConditionParser.VerifyExpression(dataObject, businessInfo, entityKey, ctx, expression, functionLib);
        }

        /// <summary>
        /// 获取是否是带分录包形态
        /// </summary>
        /// <param name="operationParameter">操作关联的参数</param>
        /// <returns>bool类型</returns>
        public static bool GetIsCopyLinkEntryParam(OperationParameter operationParameter)
        {
            bool isCopyLinkEntry = false;
            string expressValue = operationParameter.ExpressValue;

            // The value must split on ':' into exactly two parts, and the second must parse as 1.
            // For example, "X:1" gives true, while "X:0", "1" and "a:b:1" give false. A
            // non-numeric second part makes Convert.ToInt32 throw FormatException.
            if (!string.IsNullOrEmpty(expressValue))
            {
                string[] expressValues = expressValue.Split(':');
                if (expressValues.Length == 2)
                {
                    isCopyLinkEntry = Convert.ToInt32(expressValues[1]) == 1 ? true : false;
                }
            }

            return isCopyLinkEntry;
        }

        /// <summary>
        /// 检查单据的权限
        /// </summary>
        /// <param name="bills">转换单据集合</param>
        /// <param name="invName">调用接口名称,权限点名称</param>
        /// <param name="ctx">上下文</param>
        /// <returns>是否有权限</returns>
        public static bool CheckBillsPermission(List<ConvertBillElement> bills, string invName, Context ctx)
        {
            // One permission action is built per bill form id, each with PermissionControl 1 and
            // the given permission item name.
            var permissionControls = bills.Select(t => new ObjectPermissionAction
            {
                Id = t.FormID,
                InvName = invName,
                PermissionControl = 1
            }).ToList();

            // Forms whose object-type permission control is '0' are collected first and count as
            // permitted without a function check. Single quotes in form ids are doubled inside the
            // literals.
            string fTenquitOidSql1 = string.Format("SELECT FOBJECTTYPEID FROM T_SEC_OBJECTTYPEPERMISSION WHERE FPERMISSIONCONTROL = '{0}' AND FOBJECTTYPEID IN ({1})", 0, string.Join(",", bills.Select(t => "'" + (t.FormID ?? string.Empty).Replace("'", "''") + "'")));

            List<string> permissionFormIds = new List<string>();
            DynamicObjectCollection db1 = DBServiceHelper.ExecuteDynamicObject(ctx, fTenquitOidSql1);
            permissionFormIds.AddRange(db1.Select(t => t["FOBJECTTYPEID"].ToString()));

            // The permission service returns the forms the user may use for invName. Their ids are
            // added to the same list as the uncontrolled forms.
            var permissionResult = PermissionServiceHelper.GetAllowFuncList(ctx, permissionControls, -99);
            // The method returns true when at least one bill's form id is in the combined list, so
            // one permitted bill is enough.
            permissionFormIds.AddRange(permissionResult.Select(t => t.Id));

            // 如果没有任一单据的权限,则返回空
            return bills.Any(t => permissionFormIds.Contains(t.FormID));
        }

        /// <summary>
        /// 获取有权限的ListSelectRows,菜单中用来筛选的
        /// </summary>
        /// <param name="listview">列表视图</param>
        /// <param name="permissionItem">权限点</param>
        /// <returns>选择行</returns>
        public static ListSelectedRow[] GetPermissionRows(IListView listview, string permissionItem)
        {
            // Without a permission item, or when the list has no isolation org field, every
            // selected row is returned unfiltered.
            if (string.IsNullOrWhiteSpace(permissionItem) || listview.Model.QueryInfo.IsolationOrgField == null)
            {
                return listview.SelectedRowsInfo.ToArray();
            }

            // Rows are checked by primary key. Only ids that passed the function permission check
            // are kept.
            string[] ids = listview.SelectedRowsInfo.GetPrimaryKeyValues();
            var permissionResult = listview.Model.FuncPermissionAuth(ids, permissionItem, null, true);
            var permissionIDs = permissionResult.Where(p => p.Passed).Select(p => p.Id);
            ids = permissionIDs.ToArray();

            // The original order of the selection is kept. Rows whose key did not pass are
            // dropped.
            return listview.SelectedRowsInfo.Where(t => ids.Contains(t.PrimaryKeyValue)).ToArray();
        }

        /// <summary>
        /// 得到指定单据是否立即（或者选单）下推
        /// </summary>
        /// <param name="view">动态表单页面</param>
        /// <param name="sourceFormId">源单FormId</param>
        /// <returns>bool</returns>
        internal static bool IsSelectByBillId(IDynamicFormView view, string sourceFormId)
        {
            // The user's saved parameters for the source form are read through the shared
            // user-parameter metadata.
            FormMetadata userParamMeta = FormMetaDataCache.GetCachedFormMetaData(view.Context, "BOS_BillUserParameter");
            DynamicObject userPara = UserParamterServiceHelper.Load(view.Context, userParamMeta.BusinessInfo, view.Context.UserId, sourceFormId, "UserParameter");
            // With no saved parameter, the result is false. Otherwise the stored "SelectByBillId"
            // value decides.
            return userPara != null && Convert.ToBoolean(userPara["SelectByBillId"]);
        }

        /// <summary>
        /// 检查编码是否受控
        /// </summary>
        /// <param name="op">操作</param>
        /// <returns>true/false</returns>
        internal static bool CheckNetworkCtrl(AbstractDynamicFormOperationExt op)
        {
            // Starting network control returns one result per controlled item. A null result means
            // nothing is controlled and the check passes.
            var results = op.StartNetworkCtrl();

            if (results != null)
            {
                var requestFailList = results
                    .Where(p => !p.StartSuccess).ToList();

                // On any failure, only the first failure message is shown. The whole batch,
                // including the items that started, is still committed before false is returned.
                if (requestFailList.Count > 0)
                {
                    string message = requestFailList[0].Message;

                    op.View.ShowMessage(message);

                    NetworkCtrlServiceHelper.BatchCommitNetCtrl(
                    op.View.Context,
                    results);
                    return false;
                }

                // When every item started, the batch is committed and true is returned.
                NetworkCtrlServiceHelper.BatchCommitNetCtrl(
                        op.View.Context,
                        results);
            }

            return true;
        }

        /// <summary>
        /// 获取连续编号
        /// </summary>
        /// <param name="inputArray">输入的连续编号数组</param>
        /// <param name="maxCount">返回相同连续编号的最大数量</param>
        /// <param name="splitChar">分隔符（默认-)</param>
        /// <returns>连续编号所代表的编号数组</returns>
        internal static string[] GetContinuousNumbers(string[] inputArray, long maxCount = 100, char splitChar = '-')
        {
            // Each entry is expanded on its own, with maxCount applied per entry, so the total is
            // not capped. Duplicates are removed at the end. For example, ["1-3","2-4"] gives 1,
            // 2, 3, 4, and a null array gives an empty array.
            List<string> results = new List<string>();

            if (inputArray != null)
            {
                foreach (string input in inputArray)
                {
                    results.AddRange(GetContinuousNumbers(input, maxCount, splitChar));
                }
            }

            return results.Distinct().ToArray();
        }

        /// <summary>
        /// 根据分隔符拆分字符串，并生成连续数字。(100-104)
        /// </summary>
        /// <param name="input">输入的字符串</param>
        /// <param name="maxCount">maxCount</param>
        /// <param name="splitChar">分隔符</param>
        /// <returns>根据分隔符拆分字符串</returns>
        internal static List<string> GetContinuousNumbers(string input, long maxCount = 10000, char splitChar = '-')
        {
            List<string> result = new List<string>();
            if (!string.IsNullOrEmpty(input))
            {
                // Empty parts are discarded, so "100-" or "-100" yields one part and falls to the
                // single-value branch below.
                string[] strs = input.Split(new char[] { splitChar }, StringSplitOptions.RemoveEmptyEntries);
                if (strs != null && strs.Length == 2)
                {
                    long start = -1;
                    long end = -1;
                    var s1 = strs[0];
                    var s2 = strs[1];

                    // A range needs two integers that are not negative, with end not below start.
                    // For example, "100-104" expands to 100 through 104.
                    if (long.TryParse(s1, out start) && long.TryParse(s2, out end) && start >= 0 && end >= 0 && end >= start)
                    {
                        // At most maxCount values are produced. For example, start 100, end 104
                        // and maxCount 3 give 100, 101 and 102.
                        long maxEnd = start + maxCount;
                        for (long i = start; i <= end && i < maxEnd; i++)
                        {
                            string resultStr = i.ToString();
                            // Numbers are left-padded with zeros to the first part's length. For
                            // example, "001-003" gives "001", "002", "003", and "08-12" gives "08"
                            // through "12". Only s1's length counts, so "8-012" gives "8" through
                            // "12".
                            if (resultStr.Length < s1.Length)
                            {
                                int supplement = s1.Length - resultStr.Length;
                                for (int j = 0; j < supplement; j++)
                                {
                                    resultStr = "0" + resultStr;
                                }
                            }

                            result.Add(resultStr);
                        }
                    }
                    else
                    {
                        // Two parts that are not a valid range are returned as they are, within
                        // maxCount. For example, "5-3" gives "5" and "3", and maxCount 1 keeps
                        // only "5".
                        if (maxCount > 0)
                        {
                            result.Add(s1);
                        }

                        if (maxCount > 1)
                        {
                            result.Add(s2);
                        }
                    }
                }
                else
                {
                    // Input that does not split into exactly two parts is returned whole when
                    // maxCount is positive. For example, "100" gives "100" and "1-2-3" gives
                    // "1-2-3".
                    if (maxCount > 0)
                    {
                        result.Add(input);
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// 加载单据的系统参数
        /// </summary>
        /// <param name="ctx">上下文对象</param>
        /// <param name="info">数据对象集合</param>
        /// <returns>系统参数</returns>
        public static BillGlobalParameter GetGlobalParameter(Context ctx, BusinessInfo info)
        {
            // Parameters are loaded for this form only, and the first loaded object is wrapped.
            // When none exist, null is returned.
            string currentFormId = info.GetForm().Id;
            var objs = SystemParameterServiceHelper.LoadBillGlobalParameter(ctx, new string[] { currentFormId });

            if (objs != null && objs.Any())
            {
                return new BillGlobalParameter(objs[0]);
            }

            return null;
        }

        /// <summary>
        /// 单据审核时验证此单据的创建人是否为当前操作人，以控制人员想替他人审核单据的情况控制
        /// </summary>
        /// <param name="ctx">当前上下文</param>
        /// <param name="billInfo">单据元数据</param>
        /// <param name="id">单据pk</param>
        /// <param name="globalParameter">globalParameter可以是空，如果为空内部会自动根据formId参数添加取值规则</param>
        /// <returns>true：不控制，false：控制</returns>
        public static bool DoAuthIsSameModifyMaker(Context ctx, BusinessInfo billInfo, string id, BillGlobalParameter globalParameter)
        {
            // Parameters are loaded only when the caller passed none, so a caller may pass
            // preloaded ones to skip the query.
            if (globalParameter == null)
            {
                globalParameter = GetGlobalParameter(ctx, billInfo);
            }

            // With no parameter, or the same-maker switch off, the method returns true.
            if (globalParameter == null || !globalParameter.IsSameModifyMaker)
            {
                return true;
            }

            if (billInfo == null || billInfo.GetForm() == null)
            {
                return true;
            }

            // The creator field is looked up only in the first entity in Entrys. A bill without
            // one is not checked.
            var createField = billInfo.Entrys[0].Fields.Where(f => f is CreaterField).FirstOrDefault();
            if (createField == null)
            {
                return true;
            }

            // One bill is read by primary key, selecting only the key and the creator field.
            QueryBuilderParemeter param = new QueryBuilderParemeter();
            param.BusinessInfo = billInfo;
            param.FilterClauseWihtKey = string.Format("{0}=@PKFieldName", billInfo.GetForm().PkFieldName);
            param.CreateItems(string.Format("{0},{1}", billInfo.GetForm().PkFieldName, createField.Key));

            // The parameter type follows the primary key type. A numeric key with a non-numeric id
            // throws FormatException from Convert.ToInt64.
            if (billInfo.GetForm().PkFieldType == EnumPkFieldType.STRING)
            {
                param.SqlParams.Add(new SqlParam("@PKFieldName", KDDbType.AnsiString, id));
            }
            else
            {
                param.SqlParams.Add(new SqlParam("@PKFieldName", KDDbType.Int64, Convert.ToInt64(id)));
            }

            var objs = BusinessDataServiceHelper.Load(ctx,
                                                      billInfo.GetDynamicObjectType(),
                                                       param);

            // The result starts as true, so a bill that is not found passes. Any loaded bill whose
            // creator differs from the current user makes it false.
            bool validateResult = true;
            foreach (var obj in objs)
            {
                // The creator field's reference id property holds the creator's user id, which is
                // compared with ctx.UserId.
                var billMaker = Convert.ToInt64(((BaseDataField)createField).RefIDDynamicProperty.GetValue(obj));

                if (ctx.UserId != billMaker)
                {
                    validateResult = false;
                }
            }

            return validateResult;
        }

        /// <summary>
        /// 检查view数据是否已经加载
        /// </summary>
        /// <param name="view">IDynamicFormView</param>
        /// <returns>是否加载的布尔值</returns>
        public static bool IsDataLoaded(this IDynamicFormView view)
        {
            // Lists count as loaded once the model has a header, system reports once they have a
            // data source, and SQL reports once they have grid fields. Every other view type
            // counts as loaded.
            if (view is IListView)
            {
                IListView listView = view as IListView;
                if (listView.Model.Header == null)
                {
                    return false;
                }
            }
            else if (view is ISysReportView)
            {
                ISysReportView rptView = view as ISysReportView;
                if (rptView.Model.DataSource == null)
                {
                    return false;
                }
            }
            else if (view is ISQLReportView)
            {
                ISQLReportView sqlRptView = view as ISQLReportView;
                if (sqlRptView.Model.RptGridFields == null)
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// 分拣DynamicObject
        /// </summary>
        /// <param name="objs">数据</param>
        /// <param name="pks">主键数组</param>
        /// <returns>分拣结果</returns>
        public static DynamicObject[] SortbySpecialPk(this DynamicObject[] objs, object[] pks)
        {
            // The input must be non-empty, because the collection type is taken from objs[0]. Its
            // "Id" values must also be distinct case-insensitively, or ToDictionary throws.
            DynamicObjectCollection collection = new DynamicObjectCollection(objs[0].DynamicObjectType);
            // Keys are upper-cased on both sides, so keys that differ only in case still match,
            // for example "abc" and "ABC".
            var dictObjs = objs.ToDictionary(f => f["Id"].ToString().ToUpper());

            foreach (var pk in pks)
            {
                try
                {
                    // The output follows the order of pks. A key with no matching object is
                    // skipped, so the result can be shorter than pks.
                    collection.Add(dictObjs[pk.ToString().ToUpper()]);
                }
                catch
                {
                }
            }

            return collection.ToArray();
        }

        /// <summary>
        /// 打开URL并且进行参数处理
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="keyUrl">Url</param>
        /// <param name="exeType">交互类型</param>
        /// <param name="loginParam">登陆参数</param>
        /// <param name="bEncrypt">是否加密</param>
        /// <returns>解析后的URl</returns>
        public static string OpenUrlWindowsDealParams(Context ctx, string keyUrl, string exeType, object loginParam, bool bEncrypt = false)
        {
            // 这里直接取"Url"，传入Url的Key，但"Url"还是不清楚加什么参数
            string urlStr = RequestUtils.GetUrlKey(keyUrl);
            // The template is a JSON array holding one object whose url carries placeholders. Each
            // placeholder is filled in by plain text replacement below.
            string param = "[{\"url\":\"{Url}?SessionId={SessionId}&UserToken={UserToken}&AcctID={AcctID}&ExeType={ExeType}&LoginUrl={LoginUrl}&LoginParam={LoginParam}\",\"title\":\"Excel Print\"}]";
            param = param.Replace("{Url}", urlStr);
            // The session id comes from the current HTTP context, so this must run inside a web
            // request.
            param = param.Replace("{SessionId}", HttpContext.Current.Session.SessionID);
            var awsValue = string.Empty;

            if (HttpContext.Current != null && HttpContext.Current.Request != null && HttpContext.Current.Request.Cookies.AllKeys.Contains("AWSELB"))
            {
                awsValue = HttpContext.Current.Request.Cookies["AWSELB"].Value;
            }

            param = param.Replace("{AWSELB}", awsValue);
            param = param.Replace("{UserToken}", ctx.UserToken);
            param = param.Replace("{AcctID}", ctx.DBId);
            param = param.Replace("{ExeType}", exeType);
            param = param.Replace("{OrgId}", ctx.CurrentOrganizationInfo.ID.ToString());
            param = param.Replace("{LoginUrl}", RequestUtils.GetLoginUrl());
            // Double quotes in the serialized login parameter become single quotes, so it can sit
            // inside the double-quoted url value of the template.
            string loginParamStr = KDObjectConverter.SerializeObject(loginParam).Replace("\"", "'");

            if (bEncrypt)
            {
                // With bEncrypt set, the login parameter is replaced by Encrypt's output, which is
                // Base64 text.
                loginParamStr = Encrypt(loginParamStr);
            }

            param = param.Replace("{LoginParam}", loginParamStr);

            return param;
        }

        /// <summary>DES加密</summary>
        /// <param name="strData">待加密数据</param>
        /// <returns>加密后数据</returns>
        public static string Encrypt(string strData)
        {
            // Null or empty input returns an empty string without encrypting.
            if (string.IsNullOrEmpty(strData) || strData.Length == 0)
            {
                return "";
            }

            string strKey = "CHANGEME";
            // Key and IV are both the UTF-8 bytes of the same constant string.
            byte[] bKey = System.Text.Encoding.UTF8.GetBytes(strKey);
            byte[] bIV = System.Text.Encoding.UTF8.GetBytes(strKey);
            byte[] bytData = System.Text.Encoding.UTF8.GetBytes(strData);
            byte[] bytEnc = null;
            System.Security.Cryptography.DESCryptoServiceProvider provDES = new System.Security.Cryptography.DESCryptoServiceProvider();
            provDES.Padding = System.Security.Cryptography.PaddingMode.PKCS7;
            // DES runs with PKCS7 padding in ECB mode, so the same input always gives the same
            // output.
            provDES.Mode = System.Security.Cryptography.CipherMode.ECB;
            using (System.IO.MemoryStream msEncrypt = new System.IO.MemoryStream())
            {
                using (System.Security.Cryptography.CryptoStream csEncrypt = new System.Security.Cryptography.CryptoStream(msEncrypt, provDES.CreateEncryptor(bKey, bIV), System.Security.Cryptography.CryptoStreamMode.Write))
                {
                    csEncrypt.Write(bytData, 0, bytData.Length);
                    // FlushFinalBlock writes the padded last block before the stream is read, so
                    // ToArray returns the whole ciphertext.
                    csEncrypt.FlushFinalBlock();
                }
                bytEnc = msEncrypt.ToArray();
            }

            // The ciphertext is Base64-encoded, those characters are taken as UTF-8 bytes and
            // compressed, and the compressed bytes are Base64-encoded again. Decoding must undo
            // the steps in reverse order.
            string strEnc = Convert.ToBase64String(bytEnc);
            byte[] byteEnc = System.Text.Encoding.UTF8.GetBytes(strEnc.ToString());
            string res = Compress(byteEnc);
            return res;
        }

        /// <summary>
        /// 压缩字符串
        /// </summary>
        /// <param name="rawData">原始字符串</param>
        /// <returns>压缩后字符串</returns>
        private static string Compress(byte[] rawData)
        {
            System.IO.MemoryStream ms = new System.IO.MemoryStream();
            // The GZip stream leaves the memory stream open, so its bytes can still be read after
            // Close.
            System.IO.Compression.GZipStream compressedzipStream = new System.IO.Compression.GZipStream(ms, System.IO.Compression.CompressionMode.Compress, true);
            compressedzipStream.Write(rawData, 0, rawData.Length);
            // Close writes the gzip trailer. Reading the memory stream before this line would give
            // incomplete data.
            compressedzipStream.Close();
            return Convert.ToBase64String(ms.ToArray());
        }
    }
}
