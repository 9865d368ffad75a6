/*
 * Runs a draw operation on the current bill: it validates the view, gathers source bills and
 * replacement relations, checks the configured conversion parameter against the current form, and
 * builds the return info used to open the selection form. ExecuteOperation drives the flow,
 * BuildDrawFormReturnInfo collects the source data, and CheckOperateParameter validates the
 * configuration and fills the out values the builder needs. A failed step stops the chain with an
 * error message, and ExecuteOperation returns null on every path.
 */
using Kingdee.BOS.BusinessEntity.ConvertTracker;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Metadata.ConvertElement;
using Kingdee.BOS.Core.Metadata.ConvertElement.ServiceArgs;
using Kingdee.BOS.Util;
using System;
using System.Collections.Generic;
using System.Linq;
using Kingdee.BOS.Core.List.PlugIn.Args;
using Kingdee.BOS.Resource;
using System.Web;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Business.Bill.Utils;

namespace Kingdee.BOS.Business.Bill.Operation
{
    public class SpecDraw : AbstractDynamicFormOperationExt
    {
        /// <summary>
        /// 获取一个具体的操作插件实例
        /// </summary>
        /// <returns></returns>
        public override IFormOperation GetNewInstance()
        {
            return new SpecDraw();
        }

        /// <summary>
        /// 处理操作具体内容
        /// </summary>
        /// <returns></returns>
        protected override IOperationResult ExecuteOperation()
        {
            string errorMessage = "";
            // The validator writes its reason into errorMessage through ref, so the same variable
            // can be shown here and reused by the builder below.
            if (!DrawHelper.OperationValidate(this.View, ref errorMessage))
            {
                this.View.ShowMessage(errorMessage);
                return null;
            }

            // A null result means the source lookup or the parameter checks failed, and
            // errorMessage then holds the reason.
            OpFormReturnInfo returnInfo = this.BuildDrawFormReturnInfo(ref errorMessage);
            if (returnInfo == null)
            {
                this.View.ShowMessage(errorMessage);
                return null;
            }
            if (this.Option != null)
            {
                // The variable is set only when Option exists; the same Option object is then
                // passed to the draw call, which carries the SpecDraw tag with it.
                this.Option.SetVariableValue("ConvertType", "SpecDraw");
            }
            if (!CommonUtils.DoSpecDrawDraw(this.View, returnInfo, this.Option))
            {
                return null;
            }
            return null;
        }

        /// <summary>
        /// 返回选单页面
        /// </summary>
        private OpFormReturnInfo BuildDrawFormReturnInfo(ref string errorMessage)
        {
            //检查是否有源单
            List<ConvertBillElement> bills = new List<ConvertBillElement>();
            List<ReplaceRelation> replaceRelations = null;
            GetConvertBusinessFlowsResult serverDecision = null;
            // On success, bills and replaceRelations are filled here; CheckOperateParameter reads
            // them, and it indexes into bills only when a replacement relation matches the target.
            if (!DrawHelper.GetSourceBills(this.View, this.FormOperation, ref errorMessage,out serverDecision ,out bills, out replaceRelations))
            {
                this.View.ShowMessage(errorMessage);
                return null;
            }
           

            // The as cast yields null when the parameter is missing or of another type, and
            // CheckOperateParameter rejects null with its first message.
            ConvertOperateParameter parameter = this.FormOperation.Parmeter as ConvertOperateParameter;
            string showSrcFormId = "";
            string realSrcFormId = "";
            List<ConvertRuleElement> rules = new List<ConvertRuleElement>();
            ConvertRuleElement rule = null;
            if (!this.CheckOperateParameter(parameter, bills, replaceRelations, ref errorMessage, out showSrcFormId, out realSrcFormId, out rules, out rule))
            {
                return null;
            }
            else
            {
                // The key comes from the matched rule rather than the configured string, so it
                // keeps the rule's own casing.
                OpFormReturnInfo info = new OpFormReturnInfo(showSrcFormId, rule.Key, 0L) { BillTypeId = "", RealSourceFormId = realSrcFormId };
                // Selection mode is decided from the real source form, even when a different form
                // id is shown.
                info.SelectByBillId = Kingdee.BOS.Business.Bill.Utils.CommonUtils.IsSelectByBillId(this.View, realSrcFormId);
                return info;
            }
        }

        /// <summary>
        /// 检查操作参数
        /// </summary>
        /// <param name="parameter"></param>
        /// <param name="bills"></param>
        /// <param name="replaceRelations"></param>
        /// <param name="rules"></param>
        /// <param name="rule"></param>
        /// <param name="errorMessage"></param>
        /// <param name="showSrcFormId"></param>
        /// <param name="realSrcFormId"></param>
        /// <returns></returns>
        private bool CheckOperateParameter(ConvertOperateParameter parameter, List<ConvertBillElement> bills, List<ReplaceRelation> replaceRelations, ref string errorMessage, out string showSrcFormId, out string realSrcFormId, out List<ConvertRuleElement> rules, out ConvertRuleElement rule)
        {
            rules = new List<ConvertRuleElement>();
            rule = null;
            showSrcFormId = "";
            realSrcFormId = "";
            //配置检查
            if (parameter == null)
            {
                errorMessage = ResManager.LoadKDString("操作参数未配置，无法选单", "002012030021065", SubSystemType.BOS);
                return false;
            }
            string targetFormId = parameter.TargetFormId;
            // Both ids start equal; only showSrcFormId may change later, while realSrcFormId stays
            // the configured source used for the rule lookup.
            showSrcFormId = parameter.RealSourceFormId;
            realSrcFormId = parameter.RealSourceFormId;

            string ruleKey = parameter.ConvertRuleKey;
            if (string.IsNullOrWhiteSpace(targetFormId))
            {
                errorMessage = ResManager.LoadKDString("下游单据未配置，无法选单", "002012030021066", SubSystemType.BOS);
                return false;
            }
            // The comparison ignores case, so a configured target of "abc" matches a form id of
            // "ABC"; any other target is refused because the draw must fill this bill.
            if (!StringUtils.EqualsIgnoreCase(targetFormId, View.BillBusinessInfo.GetForm().Id))
            {
                errorMessage = ResManager.LoadKDString("选单操作，下游单据必须是本单", "002012030021067", SubSystemType.BOS);
                return false;
            }
            if (string.IsNullOrWhiteSpace(realSrcFormId))
            {
                errorMessage = ResManager.LoadKDString("上游单据未配置，无法选单", "002012030021068", SubSystemType.BOS);
                return false;
            }
            if (string.IsNullOrWhiteSpace(ruleKey))
            {
                errorMessage = ResManager.LoadKDString("转换规则未配置，无法选单", "002012030021069", SubSystemType.BOS);
                return false;
            }

            #region 虚源单
            //替换虚源单判断：找到则需要替源单单据标识，找不到代表一定是替换目标单。
            if (replaceRelations != null)
            {
                // Relations are matched on TargetFormId, ignoring case, and only the first match
                // counts.
                ReplaceRelation relation = replaceRelations.FirstOrDefault(item => StringUtils.EqualsIgnoreCase(item.TargetFormId, targetFormId));
                if (relation != null)
                {
                    // When a relation applies, the displayed source becomes the form of the first
                    // source bill, while the real source id is kept for rule lookup.
                    showSrcFormId = bills[0].FormID;
                }
            }
            #endregion

            //检查转换规则
            rules = ConvertServiceHelper.GetConvertRules(this.View.Context, realSrcFormId, targetFormId);
            // Rules are fetched for the real source and target pair and matched by key, ignoring
            // case. For example, a configured key "rule1" matches a rule keyed "RULE1".
            rule = rules.FirstOrDefault(t => t.Key.Equals(ruleKey, StringComparison.OrdinalIgnoreCase));
            if (rule == null)
            {
                // No match means the configured key is absent from the rules returned for this
                // source and target pair.
                errorMessage = ResManager.LoadKDString("配置的转换规则已经不存在或不允许使用，无法选单", "002012030021070", SubSystemType.BOS);
                return false;
            }
            return true;
        }

    }
}
