/*
 * Routes a mobile workflow card to the right bill detail page, then closes itself when that page
 * closes. The open parameter's primary key is taken as the assignment id, and an optional
 * "custparam" value is passed on unchanged. That value can mark the key as a process instance id
 * or carry a pass-round message id, and a message id switches the target to the pass-round detail
 * form. The chosen form opens floating in edit status, and when it returns, a session entered
 * through the "XT" role also gets a client action that closes the hosting web view.
 */
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Mobile;
using Kingdee.BOS.Mobile.PlugIn;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using System.ComponentModel;

namespace Kingdee.BOS.Workflow.PlugIns.Mobile
{
    [Description("单据详情分发页-表单插件")]
    public class DistributionWFBillEdit : AbstractMobilePlugin
    {
        public override void OnInitialize(InitializeEventArgs e)
        {
            var assignId = string.Empty;
            var custBillDetailId = string.Empty;
            bool hasMessageId = false;
            MobileOpenParameter openPara = this.View.OpenParameter as MobileOpenParameter;
            var mobileParam = new MobileShowParameter();

            // 动态表单打开参数不为空
            if (openPara != null && !ObjectUtils.IsNullOrEmptyOrWhiteSpace(openPara.PkValue))
            {
                // The same key is later sent as AssignId and, for card entries, also as InstId.
                assignId = openPara.PkValue as string;

                var openParamsDict = openPara.GetCustomParameters();
                object custparamObj;
                if (openParamsDict != null && openParamsDict.TryGetValue("custparam", out custparamObj))
                {
                    mobileParam.CustomComplexParams["custparam"] = custparamObj;
                    var custparamJson = custparamObj.ToString();
                    // The custparam string is parsed into a dictionary, which the instance-id
                    // check and the message-id lookup below both use.
                    var custParamDict = MobWorkflowBillDetailProvider.GetCustParamDict(custparamJson);
                    // 客户端卡片过来的
                    if (MobWorkflowBillDetailProvider.IsInstId(string.Empty, custparamJson, custParamDict, "", "InstId"))
                    {
                        mobileParam.CustomParams.Add("InstId", assignId);
                    }

                    // 知会消息
                    if (custParamDict.ContainsKey("PassRoundMessageId"))
                    {
                        string messageId = string.Empty;
                        if (custParamDict.TryGetValue("PassRoundMessageId", out messageId))
                        {
                            mobileParam.CustomParams.Add("messageId", messageId);
                            hasMessageId = true;
                        }
                    }
                }
            }
            // GetBillDetailFormId also returns a custom detail id, which replaces the assignment
            // id as the page key when it is set.
            mobileParam.FormId = BillDetailUtils.GetBillDetailFormId(this.Context, assignId, out custBillDetailId);
            if (hasMessageId)
            {
                // A pass-round notice overrides whichever detail form was resolved above.
                mobileParam.FormId = "MOB_WFPassRoundDetail";
            }
            mobileParam.ParentPageId = openPara.ParentPageId;
            mobileParam.OpenStyle.ShowType = ShowType.Floating;
            // For example, with custBillDetailId empty and assignId "A1", the detail page opens on
            // key "A1".
            mobileParam.PKey = ObjectUtils.IsNullOrEmptyOrWhiteSpace(custBillDetailId) ? assignId : custBillDetailId;
            mobileParam.SyncCallBackAction = false;
            mobileParam.Status = OperationStatus.EDIT;
            mobileParam.CustomParams.Add("AssignId", assignId);
            mobileParam.CustomComplexParams["fromDistribute"] = true;    // 表示是从分发界面打开的, 非流程指派
            // The callback runs after the detail form closes, so leaving the XT web view happens
            // only after the user is done with the bill.
            this.View.ShowForm(mobileParam, (res) =>
            {
                ExitFromXT();
            });
        }

        private void ExitFromXT()
        {
            // The role is compared without regard to case; other entry roles get no action.
            if (StringUtils.EqualsIgnoreCase(this.Context.EntryRole, "XT"))
            {
                var obj = new JSONObject();
                obj.Put("pageId", this.View.PageId);

                // The action carries this page's id so the client knows which web view to close.
                this.View.AddAction("closeWebViewWithXT", obj);
            }
        }
    }
}
