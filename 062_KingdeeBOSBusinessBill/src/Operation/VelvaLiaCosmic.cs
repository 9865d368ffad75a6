/*
 * Opens a floating collaboration form, "BOS_VelvaLiaCosmic", beside the current bill.
 * ExecuteOperation runs its checks in order: bill view, Html5 client, browser support,
 * configuration switch, not add-new mode, a light-app openid for the user, and complete team and
 * SSO settings. It stops with a notice at the first one that fails. On success it reads an
 * optional target option key, closes the panel of a previously shown bill if the bill changed,
 * then shows the form under a page id built from the bill id and the host page id. openbillid and
 * openpageid are kept between executions on the same instance.
 */
using System.ComponentModel;
using Kingdee.BOS.Authentication;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.VelvaLia;
using Kingdee.BOS.Log;
using Kingdee.BOS.Resource;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using System;

namespace Kingdee.BOS.Business.Bill.Operation
{

    /// <summary>
    /// 云之家协同
    /// </summary>
    [Description("云之家协同")]
    public class VelvaLiaCosmic : AbstractDynamicFormOperation
    {
        /// <summary>
        /// Target option key from the "Kingdee.BOS.CosmicOptionKey" custom open parameter; blank
        /// means the form floats without an anchor.
        /// </summary>
        private string _optionkey = "";
        /// <summary>
        /// Id of the bill whose panel was last opened; a change causes the old panel to be closed.
        /// </summary>
        private string openbillid = "";
        /// <summary>
        /// PageId and CacheId of that panel, built in OpenSameBill.
        /// </summary>
        private string openpageid = "";

        public override IFormOperation GetNewInstance()
        {
            return new VelvaLiaCosmic();
        }

        protected override IOperationResult ExecuteOperation()
        {
            if (BillView != null)
            {
                // Each check returns null right after its notice, so later checks and the form run
                // only when every earlier check passed.
                if (View.Context.ClientType != ClientType.Html5)
                {
                    View.ShowMessage(ResManager.LoadKDString("当前客户端不支持云之家协同组件，请使用Html5端。", "00215177030033613", SubSystemType.BOS), MessageBoxType.Notice);
                    return null;
                }
                if (!VaildUseAgentType())
                {
                    View.ShowMessage(ResManager.LoadKDString("云之家协同不支持当前浏览器，建议使用谷歌浏览器", "00215177030033821", SubSystemType.BOS), MessageBoxType.Notice);
                    return null;
                }
                if (!KDConfiguration.Current.VelvaLiaCosmic)
                {
                    View.ShowMessage(ResManager.LoadKDString("未启用云之家协同配置。", "00215177030033615", SubSystemType.BOS), MessageBoxType.Notice);
                    return null;
                }
                if (View.OpenParameter.Status == Kingdee.BOS.Core.Metadata.OperationStatus.ADDNEW)
                {
                    View.ShowMessage(ResManager.LoadKDString("新增模式下不支持云之家协同。", "00215177030033616", SubSystemType.BOS), MessageBoxType.Notice);
                    return null;
                }
                // A missing light-app context or a blank openid means the user is not linked; the
                // administrator account gets its own message.
                if (View.Context.LightApp == null || string.IsNullOrWhiteSpace(View.Context.LightApp.openid))
                {
                    if (View.Context.UserId == Kingdee.BOS.Core.FormConst.AdministratorID)
                    {
                        View.ShowErrMessage(ResManager.LoadKDString("Administrator是非注册用户，无法使用该功能。", "002014000005413", SubSystemType.BOS), "", MessageBoxType.Notice);
                    }
                    else
                    {
                        View.ShowErrMessage(ResManager.LoadKDString("您当前还不是云之家用户。", "00215177030033617", SubSystemType.BOS), "", MessageBoxType.Notice);
                    }
                    return null;
                }
                if (!HasVelvaLiaInfo())
                {
                    View.ShowErrMessage(ResManager.LoadKDString("使用协同融合需要先到云之家启用SSO认证后（路径：系统设置->系统集成->SSO单点认证），再到星空系统获取协同网关信息（路径：云之家集成配置->业务操作->获取协同网关信息），请联系系统管理员处理", "00215177000013606", SubSystemType.BOS), "", MessageBoxType.Notice);
                    return null;
                }
                // Read on every run, so each execution can anchor the form to a different option.
                _optionkey = ObjectUtils.GetString(View.OpenParameter.GetCustomParameter("Kingdee.BOS.CosmicOptionKey"));
                // OpenSameBill must run before OpenCosmicForm, which uses the openpageid it sets.
                OpenSameBill();
                OpenCosmicForm();
                return base.ExecuteOperation();
            }
            else
            {
                View.ShowMessage(ResManager.LoadKDString("云之家协同操作仅支持单据界面。", "00215177000013123", SubSystemType.BOS), MessageBoxType.Notice);
                return null;
            }
        }

        private void OpenSameBill()
        {
            // Compares the loaded bill's "Id" as a string with the last opened id; equal ids keep
            // the current page id, so the same panel is shown again.
            var aftbillid = ObjectUtils.GetString(View.Model.DataObject["Id"]);
            if (aftbillid != openbillid)
            {
                ///关闭上一张卡片
                if (!string.IsNullOrWhiteSpace(openpageid))
                {
                    var bffqxView = View.GetView(openpageid);
                    if (bffqxView != null)
                    {
                        bffqxView.Close();
                        // Sends the closed view's pending actions to the client so the old panel
                        // goes away.
                        View.SendDynamicFormAction(bffqxView);
                    }
                }
                openbillid = aftbillid;
                // Example: Id 100 on page P1 gives "100_P1_BOS_VelvaLiaCosmic".
                openpageid = $"{aftbillid}_{View.PageId}_BOS_VelvaLiaCosmic";
            }

        }
        /// <summary>
        /// 是否完成云之家配置
        /// </summary>
        /// <returns></returns>
        private bool HasVelvaLiaInfo()
        {
            VelvaLiaInfo info = VelvaLiaServiceHelper.GetVelvaLiaInfo(View.Context);
            if (info != null && info.teamInfo != null)
            {
                VelvaLiaTeamInfo teamInfo = info.teamInfo;
                // All five team settings and the SSO info must be non-blank; any missing value, or
                // a null KeyInfo, fails the check.
                return !ObjectUtils.IsNullOrEmptyOrWhiteSpace(teamInfo.ClientAppKey)
                    && !ObjectUtils.IsNullOrEmptyOrWhiteSpace(teamInfo.ClientAppSecret)
                    && !ObjectUtils.IsNullOrEmptyOrWhiteSpace(teamInfo.ClientId)
                    && !ObjectUtils.IsNullOrEmptyOrWhiteSpace(teamInfo.GateWayAppId)
                    && !ObjectUtils.IsNullOrEmptyOrWhiteSpace(teamInfo.GateWayAppSecret)
                    && info.KeyInfo != null && !string.IsNullOrWhiteSpace(info.KeyInfo.SSOInfo);
            }
            return false;
        }
        /// <summary>
        /// 用户使用的浏览器是否支持协同
        /// </summary>
        /// <returns></returns>
        private bool VaildUseAgentType()
        {
            ClientInfo clientInfo = View.Context.ClientInfo;
            if (clientInfo == null || string.IsNullOrWhiteSpace(clientInfo.BrowserType))
            {
                return true; //不能获取客户端信息时默认支持
            }
            bool result = true;
            try
            {
                // BrowserType is split on '|': index 1 is the browser name and index 2 its
                // version; with fewer than three parts the browser counts as supported.
                string[] agents = clientInfo.BrowserType.ToLower().Split(new char[] { '|' });
                if (agents.Length >= 3)
                {
                    // && binds tighter than ||, so this means chrome 59 or later, any firefox, or
                    // safari 14 or later; e.g. "x|chrome|58.0" gives -1 and fails, "x|safari|14.1"
                    // passes, and any other name fails.
                    result = (agents[1] == "chrome" && CompareVersion(agents[2], 59) > -1
                         || agents[1] == "firefox" || agents[1] == "safari" && CompareVersion(agents[2], 14) > -1);
                }
            }
            catch (Exception exc)
            {
                Logger.Error("BOS", $"VelvaLiaCosmic.VaildUseAgentType:BrowserType:{clientInfo.BrowserType}", exc);
                result = true; //解析浏览器类型异常默认支持
            }
            return result;
        }

        /// <summary>
        /// 按主版本号比较浏览器版本
        /// </summary>
        private static int CompareVersion(string version, int minMajor)
        {
            int major;
            // Only the part before the first dot is parsed; e.g. "103.0.5060" compares 103 with 59
            // and returns 1.
            if (int.TryParse(version.Split('.')[0], out major))
            {
                return major.CompareTo(minMajor);
            }
            // A non-numeric major falls back to comparing the whole version text with the minimum
            // written as digits, so the result follows text order, not numeric order.
            return version.CompareTo(minMajor.ToString());
        }


        private bool OpenCosmicForm()
        {
            // PageId and CacheId both use openpageid, so reopening for the same bill targets the
            // same page.
            var paraFriendly = new DynamicFormShowParameter
            {
                FormId = "BOS_VelvaLiaCosmic",
                PageId = openpageid,
                ParentPageId = View.PageId,
                OpenStyle =
                {
                    CacheId = openpageid
                }
            };
            if (string.IsNullOrWhiteSpace(_optionkey))
            {
                paraFriendly.OpenStyle.ShowType = ShowType.Floating;
            }
            else
            {
                // With an option key the form floats from that target option instead of floating
                // freely.
                paraFriendly.OpenStyle.ShowType = ShowType.FloatingFromTargetOption;
                paraFriendly.OpenStyle.TagetKey = _optionkey;
            }
            paraFriendly.CustomParams.Add("FloatingPlacement", "MainMenuBottomRightToLeft");
            View.ShowForm(paraFriendly);
            // Pushes this view's pending show-form action to the client right away.
            View.SendDynamicFormAction(View);
            return true;
        }
    }
}
