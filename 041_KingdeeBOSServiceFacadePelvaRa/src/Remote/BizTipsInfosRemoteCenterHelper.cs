/*
 * Static helper that runs a command against the remote business tips center behind a failure
 * counter. DealWithBizInfosCenterCmd checks the shared count and a per-key busy flag, then, under
 * one process-wide lock, logs in through BizTipsInfosRemoteInvokeHelper and passes the logged-in
 * invoker to the caller's callback. FailureCount rises before each login attempt and resets on a
 * successful login. At the limit, the server failure flag is set and later calls return early.
 * Outcomes are reported through the optional after action.
 */
using System;
using System.Collections.Concurrent;
using Kingdee.BOS.Authentication;
using Kingdee.BOS.BizTipsInfo;
using Kingdee.BOS.Log;

namespace Kingdee.BOS.ServiceFacade.PelvaRa.Remote
{
    /// <summary>
    /// 调用远程业务提示中心的操作工具。
    /// </summary>
    public static class BizTipsInfosRemoteCenterHelper
    {
        // 远程call提示中心失败处理下限
        const int C_FailureCount_Limit = 5;
        /// <summary>
        /// This count is shared by all callers and holds the login attempts made since the last
        /// successful login.
        /// </summary>
        static int FailureCount = 0;
        /// <summary>
        /// Marks, per isoKey, whether a command is in progress, so a second call with the same key
        /// is refused.
        /// </summary>
        static ConcurrentDictionary<string, bool> RemoteCmdExecuting = new ConcurrentDictionary<string, bool>();
        static object LockObj = new object();

        static bool GetRemoteCmdExecuting(string key, bool def)
        {
            bool t = def;
            // A missing key yields def, so with def false an unknown key reads as not executing.
            if (!RemoteCmdExecuting.TryGetValue(key, out t))
                t = def; return t;
        }
        static void SetRemoteCmdExecuting(string key, bool val)
        {
            RemoteCmdExecuting[key] = val;
        }

        static void WriteLog(string subSystem, string message, Exception ex)
        {
            KDBizHttpClient.WriteLog(subSystem, message, ex);
        }

        /// <param name="isoKey"></param>
        /// <param name="svrCfg"></param>
        /// <param name="callback"></param>
        /// <param name="before"></param>
        /// <param name="after"></param>
        public static void DealWithBizInfosCenterCmd(string isoKey, KDBizTipsServerConfig svrCfg,
            Action<BizTipsInfosRemoteInvokeHelper> callback, Func<bool> before = null, Action<bool, string> after = null)
        {
            Action<bool, string> afterAction = (sucFlag, msg) => {
                if (after != null) after(sucFlag, msg);
            };

            // 如果连续失败5次就不再远程调用
            if (FailureCount == C_FailureCount_Limit)
            {
                // At exactly the limit the caller is told and the event is logged; above it, the
                // call returns without calling after. For example, after four failed logins the
                // fifth attempt raises the count to 5, and the next call stops here.
                var msg = string.Format("failure {0} times!", C_FailureCount_Limit);
                afterAction(false, "{Message:'" + msg + "'}");
                Logger.Info("BOS", "RemoteBizTipsInfos::" + msg);
                return;
            }
            else if (FailureCount > C_FailureCount_Limit)
            {
                return;
            }
            // A null callback or a key already marked busy ends the call with a failure report
            // before the counter changes.
            if (callback == null || GetRemoteCmdExecuting(isoKey, false))
            {
                afterAction(false, "{Message:'callback is null or no to time!'}");
                return;
            }
            try
            {
                // The flag is set before the lock and cleared in finally, so it is released on
                // every early return and exception below.
                SetRemoteCmdExecuting(isoKey, true);

                // 防止并发重用，导致测试服务器大量失败链接
                lock (LockObj)
                {
                    if (KDBizTipsServerConfig.IsTipsCenterFailure())
                    {
                        afterAction(false, "{Message:'IsTipsCenterFailure!'}");
                        return;
                    }
                    // before can cancel the command. Returning false stops the call before login
                    // and does not raise the count.
                    if (before != null && !before())
                    {
                        afterAction(false, "{Message:'before cancel!'}");
                        return;
                    }
                    var successed = true;
                    var invoker = new BizTipsInfosRemoteInvokeHelper(svrCfg.TipsCenterUrl);
                    var li = svrCfg.GetLoginInfo();
                    // A non-empty acctId replaces the login account id, and if both are empty the
                    // command fails without logging in. On login, success resets the counter and
                    // runs callback with the invoker, while failure logs and may set the failure
                    // flag. after then receives the outcome.
                    Action<string> changeAccount = (acctId) =>
                    {
                        if (!string.IsNullOrWhiteSpace(acctId))
                            li.AcctID = acctId;
                        if (string.IsNullOrWhiteSpace(li.AcctID))
                        {
                            successed = false;
                            afterAction(successed, "{Message:'db id is NUll.'}");
                            return;
                        }
                        invoker.Login(li, (lr) =>
                        {
                            if (LoginResultTypeExt.IsSuccessfull(lr.LoginResultType))
                            {
                                FailureCountReset();
                                callback(invoker);
                            }
                            else
                            {
                                successed = false;
                                var msg = lr != null ? string.Format("{0}{1}\r\n{2}", lr.MessageCode, lr.Message, lr.ErrorStackTrace) : "";
                                Logger.Info("BOS", string.Format("Biztips info center login failure {0}. {1}", FailureCount, msg));
                                CheckToSetRemoteInvokeFailure();
                            }
                            afterAction(successed, "{Message:''}");
                        });
                    };
                    // 没有帐套号直接登录时返回失败。
                    // 如果不判断可能存储不到表单里面
                    if (string.IsNullOrWhiteSpace(li.Username))
                    {
                        // This check runs before FailureCountAdd, so a missing user name does not
                        // count toward the limit.
                        successed = false;
                        afterAction(successed, "{Message:'User name is NUll.'}");
                        return;
                    }

                    // The count is raised before any login is issued. If neither AcctNumber nor
                    // AcctID is set, no login runs and after is not called, but the count stays
                    // raised.
                    FailureCountAdd();
                    if (!string.IsNullOrWhiteSpace(svrCfg.AcctNumber))
                    {
                        invoker.GetAcctIdByName(svrCfg.AcctNumber, changeAccount);
                    }
                    else if (!string.IsNullOrWhiteSpace(li.AcctID))
                    {
                        changeAccount(li.AcctID);
                    }
                }
            }
            catch (Exception ex)
            {
                // Exceptions are logged and not rethrown, and after is not called from here.
                WriteLog("BOS", "Kingdee.BOS.ServiceFacade.PelvaRa.Remote.RefreshRemoteBizTipsInfos::", ex);
            }
            finally {
                // This runs on every exit path, so the raised count is checked even when no login
                // completes, and the key is then released.
                CheckToSetRemoteInvokeFailure();
                SetRemoteCmdExecuting(isoKey, false);
            }
        }

        /// <summary>
        /// 失败次数增加
        /// </summary>
        static void FailureCountAdd() { FailureCount++; }

        /// <summary>
        /// 有次请求成功的时候需要复位失败计数
        /// </summary>
        static void FailureCountReset()
        {
            // This also clears the server failure flag that CheckToSetRemoteInvokeFailure sets.
            FailureCount = 0;
            KDBizTipsServerConfig.SetFlagServerFailure(false);
        }

        /// <summary>
        /// 检查并且设置失败标志
        /// </summary>
        static void CheckToSetRemoteInvokeFailure()
        {
            if (FailureCount >= C_FailureCount_Limit)
            {
                KDBizTipsServerConfig.SetFlagServerFailure(true);
                var msg = string.Format("RemoteBizTipsInfos:: failure {0} times! The biztips center has been {1}."
                    , FailureCount, "KDBizTipsServerConfig.SetFlagServerFailure()");
                WriteLog("BOS", msg, null);
            }
        }
    }
}
