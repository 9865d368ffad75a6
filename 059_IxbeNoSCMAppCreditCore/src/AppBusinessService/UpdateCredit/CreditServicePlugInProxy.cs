/*
 * Passes calls out to two registered plug-in lists, one for updating credit amounts and one for
 * credit tracking rules, and combines their answers into one result. Plug-ins run in registration
 * order. The yes/no checks need every plug-in to agree, stop at the first refusal and return true
 * when none is registered. The customer replacement takes the last non-null answer, and field
 * preparation lets each update plug-in work on the same key list.
 */
using System;
using System.Collections.Generic;
using Kingdee.BOS.Core.DynamicForm.Business;
using Kingdee.BOS.Core.DynamicForm.Business.Args;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Core.Metadata.BusinessService;

namespace IxbeNo.SCM.App.Credit.Core.AppBusinessService.UpdateCredit
{
    public class CreditServicePlugInProxy
    {
        private List<ICreditUpdateAmountServicePlugIn> _updateplugIns;

        private List<ICreditTrackRuleServicePlugIn> _trackplugIns; 

        public CreditServicePlugInProxy()
        {
            // Both lists start empty, so calls made before any registration loop over nothing
            // instead of failing.
            this._updateplugIns = new List<ICreditUpdateAmountServicePlugIn>();
            _trackplugIns = new List<ICreditTrackRuleServicePlugIn>();
        }

        /// <summary>
        /// 注册更新授信服务插件
        /// </summary>
        /// <param name="plugIn">插件</param>
        public void RegisterUpdatePlugIn(ICreditUpdateAmountServicePlugIn plugIn)
        {
            // There is no duplicate check, so registering the same plug-in twice makes it run
            // twice on each call.
            this._updateplugIns.Add(plugIn);
        }

        /// <summary>
        /// 注册追踪服务插件
        /// </summary>
        /// <param name="plugIn">插件</param>
        public void RegisterTrackPlugIn(ICreditTrackRuleServicePlugIn plugIn)
        {
            this._trackplugIns.Add(plugIn);
        }

        public void FireBeforeLoadData()
        {
            foreach (ICreditUpdateAmountServicePlugIn plugIn in this._updateplugIns)
            {
            }
        }

        /// <summary>
        /// 获取替代后的客户信息
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="dataEntity"></param>
        public DynamicObject GetReplaceCustomer(Kingdee.BOS.Context ctx, DynamicObject dataEntity)
        {
            // Every plug-in is asked. If several return a customer, the one registered last wins;
            // null means no plug-in offered a replacement.
            DynamicObject replaceCustomer = null;
            foreach (ICreditUpdateAmountServicePlugIn plugIn in this._updateplugIns)
            {
                DynamicObject temp = plugIn.CustomerReplace(ctx, dataEntity);
                if (temp != null)
                {
                    replaceCustomer = temp;
                }
            }
            return replaceCustomer;
        }

        /// <summary>
        /// 是否需要计算
        /// 调用前先要检查当前组织是否开启授信模块， 调用接口进行组织是否开启中心授信方式模式。根据这两个state来进行
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="dataEntity"></param>
        /// <param name="updateSetting"></param>
        /// <param name="reason"></param>
        /// <returns></returns>
        public Boolean CheckIsNeedToUpdate(Kingdee.BOS.Context ctx, DynamicObject dataEntity, UpdateCreditBusinessServiceMeta updateSetting, ref String reason)
        {
            // Stops at the first plug-in that returns false, and later plug-ins are not called.
            // The reason is passed by reference through each plug-in in turn, so on false it holds
            // whatever that plug-in or an earlier one wrote.
            foreach (ICreditUpdateAmountServicePlugIn plugIn in this._updateplugIns)
            {
                Boolean state = plugIn.CheckIsNeedToUpdate(ctx, dataEntity, updateSetting, ref reason);
                if (!state)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// 是否需要关联源单据
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="args"></param>
        /// <returns></returns>
        public Boolean IsLinkSourceBillData(Kingdee.BOS.Context ctx, CheckTrackRuleArgs args)
        {
            // Same all-must-agree rule, applied to the tracking plug-ins; with none registered the
            // answer is true.
            foreach (ICreditTrackRuleServicePlugIn plugIn in this._trackplugIns)
            {
                if (!plugIn.IsLinkSourceBillData(ctx, args))
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// 是否授信单据
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="args"></param>
        /// <returns></returns>
        public Boolean IsCreditBill(Kingdee.BOS.Context ctx, CheckTrackRuleArgs args)
        {
            foreach (ICreditTrackRuleServicePlugIn plugIn in this._trackplugIns)
            {
                if (!plugIn.IsCreditBill(ctx, args))
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// 追踪需要检查的字段
        /// </summary>
        /// <param name="fieldKeys"></param>
        public void PrepareUpdatePropertys(List<String> fieldKeys)
        {
            // Every update plug-in gets the same fieldKeys list instance, and nothing here removes
            // duplicate keys.
            foreach (ICreditUpdateAmountServicePlugIn plugIn in _updateplugIns)
            {
                plugIn.PreparePropertys(fieldKeys);
            }
        }
    }
}
