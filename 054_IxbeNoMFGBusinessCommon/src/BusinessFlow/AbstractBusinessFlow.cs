/*
 * Builds the parameter set for showing the business flow chart of the rows a user picked in a bill
 * or list view. ExecuteOperation first sets IsLinkWholeBill from the view type, runs PreValidate,
 * then calls ExecuteBusinessFlowView, which validates again and calls
 * BuildViewBusinessFlowParameter. That method gets the chosen row IDs through GetLinkIds.
 * GetLinkIds also sets LinkBillEntity to the form's first link entity, so the filter and selected
 * columns built afterwards depend on that call coming first. The outcome is left in the public
 * viewParameter property. Any failure returns false and leaves a localized reason in LocErrorInfo.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Resource;
using Kingdee.BOS.BusinessEntity.BillTrack;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Core.Bill;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Core.CommonFilter;

namespace IxbeNo.MFG.BusinessCommon.BusinessFlow
{
    /// <summary>
    /// 任务基类
    /// </summary>
    public abstract class AbstractBusinessFlow
    {
        /// <summary>
        /// 关联单据实体
        /// </summary>
        protected Entity LinkBillEntity { get; set; }

        /// <summary>
        /// 操作错误信息
        /// </summary>
        public string LocErrorInfo { get; set; }

        /// <summary>
        /// 显示工具地图参数组合
        /// </summary>
        public ViewBusinessFlowParameter viewParameter { get; set; }

        /// <summary>
        /// 执行业务流程显示操作任务代理
        /// </summary>
        /// <returns>true成功，false失败</returns>
        public bool ExecuteOperation()
        {
            // Returns false only when PreValidate fails; otherwise the result is whatever
            // ExecuteBusinessFlowView reports.
            bool flag = true;

            // 设置参数
            this.GetTrackParams();

            // IsLinkWholeBill has just been set by GetTrackParams, and the ID gathering later
            // branches on it, so that call has to stay first. On failure LocErrorInfo holds the
            // reason.
            if (!this.PreValidate())
            {
                flag = false;
                return flag;
            }

            // 执行业务流程图加载
            return this.ExecuteProxy();
        }

        /// <summary>
        /// 执行业务流程图加载
        /// </summary>
        /// <returns></returns>
        private bool ExecuteProxy()
        {
                // Only delegates to ExecuteBusinessFlowView, which runs PreValidate a second time
                // before building the parameters.
                return ExecuteBusinessFlowView();
        }

        /// <summary>
        /// 显示业务工具地图
        /// </summary>
        /// <returns>true成功，false失败</returns>
        protected bool ExecuteBusinessFlowView()
        {
            bool flag = true;
            // 做一次前置校验
            if (!this.PreValidate())
            {
                flag = false;
                return flag;
            }

            // Cleared before the build so that, if the build throws, the property does not keep an
            // earlier run's parameters.
            viewParameter = null;

            // 构建工具地图显示所需参数组合
            viewParameter = this.BuildViewBusinessFlowParameter();
            // A null result means BuildViewBusinessFlowParameter has already put the reason in
            // LocErrorInfo.
            if (viewParameter == null)
            {
                flag = false;
                return flag;
            }

            return flag;
        }

        /// <summary>
        /// 构建工具地图显示所需参数组合
        /// </summary>
        /// <returns></returns>
        private ViewBusinessFlowParameter BuildViewBusinessFlowParameter()
        {
            // 获取链抜实体ids
            List<long> linkIds = this.GetLinkIds();

            // GetLinkIds returns null rather than an empty list when nothing usable was selected,
            // so both cases are covered. It has also set LinkBillEntity, which BuildEntityFilter
            // reads below.
            if (linkIds == null || linkIds.Count == 0)
            {
                this.LocErrorInfo = ResManager.LoadKDString("没有选择要查看业务流程图的数据！", "015065000002539", SubSystemType.BASE, new object[0]);
                return null;
            }
            // Takes the first business flow field found on the form; its key names the column that
            // holds each row's flow ID.
            BusinessFlowField businessFlowField = this.View.BillBusinessInfo.GetFieldList().FirstOrDefault((Field item) =>
            {
                return item is BusinessFlowField;
            }) as BusinessFlowField;
            if (businessFlowField == null)
            {
                this.LocErrorInfo = ResManager.LoadKDString("关联主实体未启用业务流程字段！", "015065000002540", SubSystemType.BASE, new object[0]);
                return null;
            }
            var viewParameter = new ViewBusinessFlowParameter();
            // Rows are keyed by the link entity when one was found, otherwise by the entity that
            // owns the flow field.
            Entity linkEntity = this.LinkBillEntity ?? businessFlowField.Entity;
            viewParameter.BillInfo = new ViewBusinessFlowBillInfo(this.View.BillBusinessInfo.GetForm().Id);
            QueryBuilderParemeter queryBuilderParemeter = new QueryBuilderParemeter();
            queryBuilderParemeter.FormId = this.View.BillBusinessInfo.GetForm().Id;
            // The filter limits the query to the chosen IDs, on the header key or the entry key
            // depending on LinkBillEntity.
            queryBuilderParemeter.FilterClauseWihtKey = this.BuildEntityFilter(this.View.BillBusinessInfo, linkIds);
            queryBuilderParemeter.BusinessInfo = this.View.BillBusinessInfo;
            queryBuilderParemeter.SelectItems = new List<SelectorItemInfo>();
            // Column order matters: index 0 below reads this entry key and index 1 reads the flow
            // field.
            queryBuilderParemeter.SelectItems.Add(new SelectorItemInfo(string.Format("{0}_{1}", linkEntity.Key, linkEntity.EntryPkFieldName)));
            queryBuilderParemeter.SelectItems.Add(new SelectorItemInfo(businessFlowField.Key));
            DynamicObjectCollection dynamicObjectCollection = QueryServiceHelper.GetDynamicObjectCollection(this.View.Context, queryBuilderParemeter, null);
            foreach (DynamicObject current in dynamicObjectCollection)
            {
                // Rows with a blank flow ID are dropped. Each distinct ID goes into FlowIds once,
                // but every kept row is added to Rows. For example, rows (101, F1), (102, F1) and
                // (103, blank) give FlowIds [F1] and two Rows entries.
                string text = Convert.ToString(current[1]);
                if (!string.IsNullOrWhiteSpace(text))
                {
                    if (!viewParameter.FlowIds.Contains(text))
                    {
                        viewParameter.FlowIds.Add(text);
                    }
                    viewParameter.BillInfo.Rows.Add(new ViewBusinessFlowRowInfo(linkEntity.Key, Convert.ToInt64(current[0]), text));
                }
            }
            return viewParameter;
        }

        /// <summary>
        /// Builds the SQL IN clause for the chosen IDs. With no link entity, or with a header or
        /// sub-header entity, it filters on the form's primary key field. For a body entity it
        /// filters on the entity key, an underscore and the entry primary key name. So key K, entry
        /// key E and IDs [5, 7] give " K_E IN (5,7) ". The IDs are longs, so the list holds only
        /// digits and commas.
        /// </summary>
        private string BuildEntityFilter(BusinessInfo businessInfo, List<long> ids)
        {
            string text = "";

            // 单据体格式的实体需要加上分录关键字
            if (LinkBillEntity == null || LinkBillEntity is HeadEntity || LinkBillEntity is SubHeadEntity)
            {
                text = businessInfo.GetForm().PkFieldName;
            }
            else
            {
                text = LinkBillEntity.Key + "_" + LinkBillEntity.EntryPkFieldName;
            }
            return string.Format(" {0} IN ({1}) ", text, string.Join(",", ids));
        }

        /// <summary>
        /// 获取链抜实体选择的数据行ID
        /// </summary>
        public List<long> GetLinkIds()
        {
            // Each branch also sets LinkBillEntity as a side effect, and the filter and query
            // built later rely on it.
            List<string> list = null;

            // 列表
            if (View is IListView)
            {
                list = GetListLinkIds();
            }
            // 单据
            else
            {
                list = GetBillLinkIds();
            }

            // 有效的数据信息
            if (list != null && list.Count() > 0)
            {
                // 创建人无细说信息，防止出现因漏传数据行信息而调用出错误的业务对象
                list = list.Where(o => !string.IsNullOrWhiteSpace(o)).ToList();
            }

            // Null keys from an empty selection were filtered out above, so a selection with only
            // blank keys ends here as null.
            if (list == null || list.Count() <= 0)
            {
                return null;
            }
            // Each kept value must be a numeric string; Convert.ToInt64 throws a FormatException
            // otherwise.
            return list.Select(o => Convert.ToInt64(o)).ToList();
        }

        /// <summary>
        /// 获取链抜实体选择的数据行ID
        /// </summary>
        private List<string> GetBillLinkIds()
        {
            List<String> list = new List<string>();

            // 单据模式下，可能有几种情况
            //1) 整单下推时，应取用主(子)实体的数据
            //2) 按照分录信息下推时，由于可能存在主实体和扩展实体，需要判断选择的分录是哪个实体下的
            var linkBillEntitys = this.GetLinkEntitys();
            // The first link entity declared on the form is used. When the form has none,
            // LinkBillEntity keeps whatever value it already held.
            if (linkBillEntitys != null && linkBillEntitys.Count > 0)
            {
                LinkBillEntity = linkBillEntitys.FirstOrDefault();
            }

            if (LinkBillEntity == null)
            {
                // With no body entity to link, the only ID is the bill's own primary key.
                list.Add(((View as IBillView).Model.GetPKValue()).ToString());
            }
            // 主(子实体)的情况，取PK信息
            else if (LinkBillEntity is HeadEntity || LinkBillEntity is SubHeadEntity)
            {
                list.Add(((View as IBillView).Model.GetPKValue()).ToString());
            }
            else
            {
                // 整单取值
                if (IsLinkWholeBill)
                {
                    // GetTrackParams turns whole-bill mode on for bill views, so here the IDs of
                    // every row of the link entity are taken, not just the selected ones.
                    list.AddRange(((View as IBillView).Model.GetEntityDataObject(LinkBillEntity)).Select(o => (o["Id"]).ToString()).ToList());
                }
                // 分录行取值
                else
                {
                    list.AddRange(GetBillEntryIds(LinkBillEntity));
                }
            }
            return list;
        }

        /// <summary>
        /// 获取当前界面选中的数据明细ID
        /// </summary>
        /// <param name="LinkBillEntity">链式关系对象实体</param>
        /// <returns></returns>
        protected List<string> GetBillEntryIds(Entity LinkBillEntity)
        {
            List<string> list = new List<string>();
            int[] rows = (View as IBillView).GetControl<EntryGrid>(LinkBillEntity.Key).GetSelectedRows();
            List<int> rowlist = rows.ToList();
            // Selected grid indexes are sorted ascending so the IDs come out in row order. Each
            // index is then used as a position in the entity's data collection.
            rowlist.Sort();

            // 单据中分录信息
            var entryDataObjects = (View as IBillView).Model.GetEntityDataObject(LinkBillEntity);

            foreach (var rIndex in rowlist)
            {
                // 取主键信息
                list.Add((entryDataObjects[rIndex]["Id"]).ToString());
            }
            return list;
        }

        /// <summary>
        /// 获取链抜实体选择的数据行ID
        /// </summary>
        private List<string> GetListLinkIds()
        {
            List<string> list = new List<string>();

            var linkBillEntitys = this.GetLinkEntitys();
            // Same choice as in the bill path: the first declared link entity, or the previous
            // value when the form has none.
            if (linkBillEntitys != null && linkBillEntitys.Count > 0)
            {
                LinkBillEntity = linkBillEntitys.FirstOrDefault();
            }

            // At header level only the first selected row's primary key is taken. FirstOrDefault
            // gives null when there is no key, and GetLinkIds later drops it.
            if (LinkBillEntity == null)
            {
                // 当前列表信息列表
                list.Add((View as IListView).SelectedRowsInfo.GetPrimaryKeyValues().FirstOrDefault());
            }
            // 主(子实体)的情况，取PK信息
            else if (LinkBillEntity is HeadEntity || LinkBillEntity is SubHeadEntity)
            {
                list.Add((View as IListView).SelectedRowsInfo.GetPrimaryKeyValues().FirstOrDefault());
            }
            else
            {
                // 整单取值
                if (IsLinkWholeBill)
                {
                    // Whole-bill mode collects the entry IDs of the first selected bill through
                    // BusinessFlowUtils. GetTrackParams turns this mode off for list views.
                    long billId = Convert.ToInt64((View as IListView).SelectedRowsInfo.GetPrimaryKeyValues().FirstOrDefault());
                    list.AddRange(BusinessFlowUtils.GetEntryIdsByBillId(this.View, billId, this.LinkBillEntity));
                }
                // 分录行取值
                else
                {
                    list.AddRange(GetListEntryIds(LinkBillEntity));
                }
            }
            return list;
        }


        protected List<string> GetListEntryIds(Entity LinkBillEntity)
        {
            List<string> list = new List<string>();
            // Takes the entry primary keys of all selected list rows; GetLinkIds removes blank
            // values later.
            list.AddRange((View as IListView).SelectedRowsInfo.GetEntryPrimaryKeyValues().ToList());
            return list;
        }


        /// <summary>
        /// 做一次前置业务规则校验
        /// </summary>
        /// <returns></returns>
        private bool PreValidate()
        {
            // Clears any earlier message, so a run that passes leaves LocErrorInfo empty.
            LocErrorInfo = "";

            bool flag = true;

            // 业务对象基础数据检验
            flag = this.ValidateBaseData();

            if (!flag)
            {
                return flag;
            }

            // 查看方式
            if (this.View is IListView)
            {
                // A list must have at least one selected row, and a bill must already be saved.
                flag = ValidateBaseList();
            }
            else
            {
                flag = ValidateBaseBill();
            }

            return flag;
        }

        /// <summary>
        /// 做打开页面业务对象检验
        /// </summary>
        /// <returns>true成功，false失败</returns>
        protected bool Validate()
        {
            // Unlike PreValidate, this adds the whole-bill or entry-level check after the base
            // check.
            LocErrorInfo = "";

            bool flag = true;

            // 查看方式
            if (this.View is IListView)
            {
                flag = this.ValidateList();
            }
            else
            {
                flag = this.ValidateBill();
            }
            return flag;
        }

        /// <summary>
        /// 业务对象基础数据检验
        /// </summary>
        protected bool ValidateBaseData()
        {
            return true;
        }


        /// <summary>
        /// 验证单据信息
        /// </summary>
        /// <returns></returns>
        private bool ValidateBill()
        {
            bool flag = true;

            flag = this.ValidateBaseBill();
            if (!flag)
            {
                return flag;
            }

            // 是否整单下推
            if (this.IsLinkWholeBill)
            {
                // ValidateWholeBill always passes, so in whole-bill mode only the saved-state
                // check can fail.
                flag = this.ValidateWholeBill();
            }
            else
            {
                flag = this.ValidateBillEntry();
            }

            return flag;
        }

        /// <summary>
        ///  做一次打开页面业务对象检验——单据基本
        /// </summary>
        /// <returns>true成功，false失败</returns>
        protected bool ValidateBaseBill()
        {
            // A bill whose data object did not come from the database is treated as unsaved and
            // rejected.
            bool flag = true;

            // 单据内容是否保存
            if (!((View as IBillView).Model.DataObject).DataEntityState.FromDatabase)
            {
                LocErrorInfo = ResManager.LoadKDString("请先保存单据，再进行业务流程图查看！", "015065000002541", SubSystemType.BASE, new object[0]);
                flag = false;
                return flag;
            }

            return flag;
        }

        /// <summary>
        ///  做一次打开页面业务对象检验——整单下推
        /// </summary>
        /// <returns>true成功，false失败</returns>
        protected bool ValidateWholeBill()
        {
            // Whole-bill mode adds no check of its own.
            return true;
        }

        /// <summary>
        ///  做一次打开页面业务对象检验——分录下推
        /// </summary>
        /// <returns>true成功，false失败</returns>
        protected bool ValidateBillEntry()
        {
            bool flag = true;

            //单据分录下推时，需要检出分录信息不为空
            // 如果只有一个分录，则采用此分录进行下推
            var linkBillEntitys = this.GetLinkEntitys();
            // Sets LinkBillEntity here too, the same way the ID gathering does.
            if (linkBillEntitys != null && linkBillEntitys.Count > 0)
            {
                LinkBillEntity = linkBillEntitys.FirstOrDefault();
            }

            // 单据体的情况
            if (LinkBillEntity != null && !(LinkBillEntity is HeadEntity || LinkBillEntity is SubHeadEntity))
            {
                int[] rows = null;
                // For a body entity at least one grid row must be selected; a header-level link
                // needs no row.
                rows = (View as IBillView).GetControl<EntryGrid>(LinkBillEntity.Key).GetSelectedRows();
                if (rows == null || rows.Count() <= 0)
                {
                    LocErrorInfo = ResManager.LoadKDString("请选择分录进行业务流程图查看！", "015065000002542", SubSystemType.BASE, new object[0]);
                    flag = false;
                    return flag;
                }
            }
            return flag;
        }

        /// <summary>
        /// 列表的情况，做一次打开页面业务对象检验
        /// </summary>
        /// <returns>true成功，false失败</returns>
        private bool ValidateList()
        {
            bool flag = true;

            // 做一次基础前置校验
            flag = ValidateBaseList();

            // 列表模式下推
            if (!flag)
            {
                return flag;
            }

            // 是否整单下推
            if (this.IsLinkWholeBill)
            {
                flag = this.ValidateWholeList();
            }
            else
            {
                flag = this.ValidateListEntry();
            }

            return flag;
        }

        /// <summary>
        /// 列表的情况，做一次打开页面业务对象检验
        /// </summary>
        /// <returns>true成功，false失败</returns>
        protected bool ValidateBaseList()
        {
            bool flag = true;

            // 看一下界面选择的行信息
            if ((View as IListView).SelectedRowsInfo == null || (View as IListView).SelectedRowsInfo.Count == 0)
            {
                LocErrorInfo = ResManager.LoadKDString("未选定任何行！", "015065000002543", SubSystemType.BASE, new object[0]);
                flag = false;
                return flag;
            }

            return flag;
        }

        /// <summary>
        ///  做一次打开页面业务对象检验——整单下推
        /// </summary>
        /// <returns>true成功，false失败</returns>
        protected bool ValidateWholeList()
        {
            return true;
        }

        /// <summary>
        ///  做一次打开页面业务对象检验——分录下推
        /// </summary>
        /// <returns>true成功，false失败</returns>
        protected bool ValidateListEntry()
        {
            // LinkBillEntity is reset to null first, so a form without link entities is checked at
            // header level here.
            bool flag = true;

            //单据分录下推时，需要检出分录信息不为空
            // 如果只有一个分录，则采用此分录进行下推
            LinkBillEntity = null;
            var linkBillEntitys = this.GetLinkEntitys();
            if (linkBillEntitys != null && linkBillEntitys.Count > 0)
            {
                LinkBillEntity = linkBillEntitys.FirstOrDefault();
            }
            // 单据体的情况
            if (LinkBillEntity != null && !(LinkBillEntity is HeadEntity || LinkBillEntity is SubHeadEntity))
            {
                // 获取列表选择的相应分录信息
                List<string> EntryIds = (View as IListView).SelectedRowsInfo.GetEntryPrimaryKeyValues().ToList();
                // Blank entry keys are removed before counting, so a selection made only of blank
                // keys fails.
                if (EntryIds != null && EntryIds.Count() > 0)
                {
                    // 创建人无细说信息，防止出现因漏传数据行信息而调用出错误的业务对象
                    EntryIds = EntryIds.Where(o => !string.IsNullOrWhiteSpace(o)).ToList();
                }

                if (EntryIds == null || EntryIds.Count() <= 0)
                {
                    LocErrorInfo = ResManager.LoadKDString("请选择分录进行业务流程图查看！", "015065000002542", SubSystemType.BASE, new object[0]);
                    flag = false;
                    return flag;
                }
            }
            return flag;
        }

        /// <summary>
        /// 从参数里获取一些参数值
        /// </summary>
        private void GetTrackParams()
        {
            // 从当前打开界面的类型
            if (this.View is IListView)
            {
                // In a list only the selected entry rows are linked; in a bill (below) every row
                // of the link entity is linked.
                this.IsLinkWholeBill = false;
            }
            else
            {
                this.IsLinkWholeBill = true;
            }
        }

        /// <summary>
        /// 获取所有的关联实体设置信息(相关单据体的，从关联关系里设置初)
        /// </summary>
        /// <returns>返回实体信息</returns>
        protected List<Entity> GetLinkEntitys()
        {
            // Maps each link entity's ParentEntityKey to the entity of the current form and skips
            // keys the form does not define. Returns an empty list, never null, when the form has
            // no link set.
            List<Entity> linkEntitys = new List<Entity>();
            if (this.View.BillBusinessInfo.GetForm().LinkSet != null && this.View.BillBusinessInfo.GetForm().LinkSet.LinkEntitys != null)
            {
                this.View.BillBusinessInfo.GetForm().LinkSet.LinkEntitys.ForEach(delegate (LinkEntity LinkBillEntity)
                {
                    string key = "";
                    Entity entity = null;
                    key = LinkBillEntity.ParentEntityKey;
                    entity = this.View.BillBusinessInfo.GetEntity(key);
                    if (entity != null)
                    {
                        linkEntitys.Add(entity);
                    }
                });
            }
            return linkEntitys;
        }

        /// <summary>
        /// 是否整单下推
        /// </summary>
        protected bool IsLinkWholeBill;

        /// <summary>
        /// 指查看的界面视图
        /// </summary>
        protected IDynamicFormView View;

    }
}
