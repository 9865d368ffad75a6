/*
 * Builds the same flow-chart parameters as AbstractBusinessFlow, but from a form key and a
 * caller-supplied list of row IDs under a given Context, with no view involved. ExecuteOperation
 * checks that IDs were passed. ExecuteBusinessFlowView checks again and resolves LinkBillEntity
 * from the form's first link entity through GetFormLinkEntity. Only then does it call
 * BuildViewBusinessFlowParameter, whose filter and first column need that entity. The form
 * metadata is loaded separately in each of those two steps. The result is left in viewParameter.
 * Failures return false with a localized reason in LocErrorInfo, except an empty ID list, which
 * sets no message.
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
using Kingdee.BOS;
using Kingdee.BOS.Core;

namespace IxbeNo.MFG.BusinessCommon.BusinessFlow
{
    /// <summary>
    /// 按单据标识和数据行ID查看业务流程图
    /// </summary>
    public class PPBomBusinessFlow
    {

        /// <summary>
        /// 单据标识
        /// </summary>
        protected string FormKey { get; set; }

        protected List<long> LinkIds { get; set; }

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

        protected Context context { get; set; }

        /// <summary>
        /// The IDs are used as given; they are read as header keys or entry keys depending on which
        /// entity GetFormLinkEntity picks.
        /// </summary>
        public PPBomBusinessFlow(Context ctx, string formKey, List<long> linkIds)
        {
            FormKey = formKey;
            LinkIds = linkIds;
            context = ctx;
        }


        /// <summary>
        /// 执行业务流程显示操作任务代理
        /// </summary>
        /// <returns>true成功，false失败</returns>
        public bool ExecuteOperation()
        {
            bool flag = true;

            // PreValidate only checks that LinkIds is non-empty and writes no message.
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

            // Must run before BuildViewBusinessFlowParameter, which reads LinkBillEntity for both
            // its filter and its first selected column.
            LinkBillEntity = GetFormLinkEntity(FormKey);
            if (LinkBillEntity == null)
            {
                flag = false;
                return flag;
            }

            viewParameter = null;

            // 构建工具地图显示所需参数组合
            viewParameter = this.BuildViewBusinessFlowParameter();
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

            // Loads the form metadata again by key; a missing form produces a formatted not-found
            // message.
            var formObj = MetaDataServiceHelper.Load(this.context, FormKey, true) as FormMetadata;
            if (formObj == null)
            {
                this.LocErrorInfo = string.Format(ResManager.LoadKDString("{0}已不存在！", "015065000002547", SubSystemType.BASE, new object[0]), FormKey);
                return null;
            }

            var businessInfo = formObj.BusinessInfo;

            BusinessFlowField businessFlowField = businessInfo.GetFieldList().FirstOrDefault((Field item) =>
            {
                return item is BusinessFlowField;
            }) as BusinessFlowField;
            if (businessFlowField == null)
            {
                this.LocErrorInfo = ResManager.LoadKDString("关联主实体未启用业务流程字段！", "015065000002540", SubSystemType.BASE, new object[0]);
                return null;
            }
            var viewParameter = new ViewBusinessFlowParameter();
            viewParameter.BillInfo = new ViewBusinessFlowBillInfo(FormKey);
            QueryBuilderParemeter queryBuilderParemeter = new QueryBuilderParemeter();
            queryBuilderParemeter.FormId = FormKey;
            queryBuilderParemeter.FilterClauseWihtKey = this.BuildEntityFilter(businessInfo, LinkIds);
            queryBuilderParemeter.BusinessInfo = businessInfo;
            queryBuilderParemeter.SelectItems = new List<SelectorItemInfo>();
            // Index 0 below reads this entry key and index 1 reads the flow field, so the order of
            // these two items matters.
            queryBuilderParemeter.SelectItems.Add(new SelectorItemInfo(string.Format("{0}_{1}", this.LinkBillEntity.Key, this.LinkBillEntity.EntryPkFieldName)));
            queryBuilderParemeter.SelectItems.Add(new SelectorItemInfo(businessFlowField.Key));
            DynamicObjectCollection dynamicObjectCollection = QueryServiceHelper.GetDynamicObjectCollection(context, queryBuilderParemeter, null);
           
            foreach (DynamicObject current in dynamicObjectCollection)
            {
                // As in AbstractBusinessFlow, rows with a blank flow ID are skipped. Each flow ID
                // is added to FlowIds once, and every kept row goes into Rows.
                string text = Convert.ToString(current[1]);
                if (!string.IsNullOrWhiteSpace(text))
                {
                    if (!viewParameter.FlowIds.Contains(text))
                    {
                        viewParameter.FlowIds.Add(text);
                    }
                    viewParameter.BillInfo.Rows.Add(new ViewBusinessFlowRowInfo(this.LinkBillEntity.Key, Convert.ToInt64(current[0]), text));
                }
            }
            return viewParameter;
        }

        /// <summary>
        /// LinkBillEntity is non-null here because ExecuteBusinessFlowView stops when
        /// GetFormLinkEntity finds none. A header or sub-header entity filters on the form's
        /// primary key. A body entity filters on the entity key, an underscore and the entry
        /// primary key name. IDs [3, 4] give " column IN (3,4) ".
        /// </summary>
        private string BuildEntityFilter(BusinessInfo businessInfo, List<long> ids)
        {
            string text = "";

            // 单据体格式的实体需要加上分录关键字
            if (LinkBillEntity is HeadEntity || LinkBillEntity is SubHeadEntity)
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
        /// 做一次前置业务规则校验
        /// </summary>
        /// <returns></returns>
        private bool PreValidate()
        {
            // Covers both null and empty lists, and sets no message in LocErrorInfo.
            if (LinkIds == null || LinkIds.Count <= 0)
            {
                return false;
            }

            return true;
        }


        /// <summary>
        /// 获取单据的关联实体
        /// </summary>
        private Entity GetFormLinkEntity(string formKey)
        {
            Entity entity = null;

            var formObj = MetaDataServiceHelper.Load(this.context, formKey, true) as FormMetadata;
            if (formObj == null)
            {
                this.LocErrorInfo = string.Format(ResManager.LoadKDString("{0}已不存在！", "015065000002547", SubSystemType.BASE, new object[0]), formKey);
                return entity;
            }

            BusinessInfo businessInfo = formObj.BusinessInfo;
            string empty = "";
            // Only the form's first link entity is used, through its ParentEntityKey. When the
            // form has none, the key stays empty and the entity lookup is skipped.
            if (businessInfo.GetForm().LinkSet.LinkEntitys.Count > 0)
            {
                empty = businessInfo.GetForm().LinkSet.LinkEntitys.FirstOrDefault().ParentEntityKey;
            }
            if (!string.IsNullOrWhiteSpace(empty) && !string.IsNullOrEmpty(empty))
            {
                entity = businessInfo.GetEntity(empty);
            }
            if (entity == null)
            {
                // The message names the form in the current user's language, taking its localized
                // name by the user's LCID.
                this.LocErrorInfo = string.Format(ResManager.LoadKDString("请设置好具体关联单据[{0}]的那个单据体！", "015065000002548", SubSystemType.BASE, new object[0]), businessInfo.GetForm().Name[this.context.UserLocale.LCID].ToString());
                return entity;
            }

            return entity;
        }
    }
}
