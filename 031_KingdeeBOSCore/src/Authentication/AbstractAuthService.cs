/*
 * Runs each login step through a list of authentication plug-ins before falling back to the
 * subclass's own logic. For context loading, pre-validation, user mapping and password checks,
 * plug-ins are asked in list order, and the first one that claims the request by setting IsLoad,
 * IsValidate, IsMapped or IsChecked ends the search. If none claims it, the abstract or virtual
 * On... method handles the step. After a successful validation every plug-in also gets an
 * AssistValidate pass that can turn success into failure. The Init methods store the plug-in list,
 * DB helper and delegate, and with no plug-in list the plug-in steps are skipped.
 */
using Kingdee.BOS.Authentication;
using System;
using System.Collections.Generic;

namespace Kingdee.BOS.Core.Authentication
{
    #region AbstractAuthService
    /// <summary>
    /// AbstractAuthService
    /// </summary>
    public abstract class AbstractAuthService : IAuthenticationService
    {
        /// <summary>
        /// Plugins
        /// </summary>
        public IList<IAuthPlugIn> PlugIns { get; private set; }
        /// <summary>
        /// Auth DB Access
        /// </summary>
        public IAuthDBUtil AuthDBUtil { get; private set; }
        /// <summary>
        /// LoadContextByAcctIDDelegate
        /// </summary>
        public LoadContextByAcctIDDelegate LoadCtxDelegate { get; private set; }
        /// <summary>
        /// AfterValidate
        /// </summary>
        public event EventHandler<ValidateUserArg> AfterValidate;

        #region IAuthenticationService 成员
        /// <summary>
        /// OnValidate
        /// </summary>
        /// <param name="e"></param>
        public abstract void OnValidate(ValidateUserArg e);

        /// <summary>
        /// OnMapAlleTraUser
        /// </summary>
        /// <param name="e"></param>
        public abstract void OnMapAlleTraUser(MapAlleTraUserArg e);
        /// <summary>
        /// Load Context
        /// </summary>
        /// <param name="e"></param>
        public void LoadContext(LoadContextArg e)
        {
            // Plug-ins are tried in list order, and each one gets a new arg built from the login
            // info and the current auth params.
            if (PlugIns != null)
            {
                foreach (IAuthPlugIn p in PlugIns)
                {

                    PlugInLoadContextArg pluginArg = new PlugInLoadContextArg(e.LoginInfo);
                    pluginArg.AuthParmas = e.GetAuthParams();
                    pluginArg.AuthParmas = e.GetAuthParams();
                    // Any account ID the plug-in raises through this event is passed on to the
                    // caller's LoadContextByAcctID delegate, and nothing happens if the caller
                    // supplied no delegate.
                    pluginArg.LoadContext += (acctID) =>
                    {
                        if (e.LoadContextByAcctID != null)
                            e.LoadContextByAcctID(acctID);
                    };
                    p.LoadContext(pluginArg);
                    // The first plug-in to set IsLoad wins: its auth params are copied back, its
                    // arg is kept in PlugInLoadArg, and no later plug-in is asked.
                    if (pluginArg.IsLoad)
                    {
                        e.AuthParmas = pluginArg.GetAuthParams();
                        e.IsLoadByPlugIn = true;
                        e.PlugInLoadArg = pluginArg;
                        e.IsLoad = true;
                        break;
                    }
                }
            }
            // When no plug-in claimed the load, the subclass's OnLoadContext runs. If it also
            // leaves IsLoad false, the context is loaded for the login's own AcctID through the
            // delegate, and IsLoad is forced true even when no delegate was given.
            if (!e.IsLoad)
            {
                this.OnLoadContext(e);
                if (!e.IsLoad)
                {
                    if (e.LoadContextByAcctID != null)
                        e.LoadContextByAcctID(e.LoginInfo.AcctID);

                    e.IsLoad = true;
                }
            }
        }

        /// <summary>
        /// Validate
        /// </summary>
        /// <param name="e"></param>
        public void Validate(ValidateUserArg e)
        {
            if (PlugIns != null)
            {
                foreach (IAuthPlugIn p in PlugIns)
                {
                    PreValidtePlugInArg pluginArg = new PreValidtePlugInArg(e.LoginInfo);
                    pluginArg.AuthParmas = e.GetAuthParams();
                    pluginArg.AuthParmas = e.GetAuthParams();
                    pluginArg.DBUtil = this.AuthDBUtil;
                    p.PreValidate(pluginArg);
                    // The first plug-in that sets IsValidate decides the outcome. A LoginResult
                    // carrying the arg's Context is created if the caller gave none, and it
                    // becomes Success, or Failed with the plug-in's message.
                    if (pluginArg.IsValidate)
                    {
                        e.AuthParmas = pluginArg.GetAuthParams();
                        e.IsValidate = true;
                        if (e.Result == null)
                        {
                            e.Result = new LoginResult() { Context = e.Context }; ;
                        }
                        if (pluginArg.Result.Result == ValidateResult.Success)
                        {
                            e.Result.LoginResultType = LoginResultType.Success;
                            break;
                        }
                        else
                        {
                            e.Result.LoginResultType = LoginResultType.Failed;
                            e.Result.Message = pluginArg.Result.Message;
                            break;
                        }
                    }
                }
            }

            // OnValidate runs only when no plug-in decided the outcome. The next check
            // dereferences e.Result, so it must be non-null by this point.
            if (!e.IsValidate)
                OnValidate(e);

            // Assist validation runs only after a success, whether that came from a plug-in or
            // from OnValidate. Every plug-in is asked in order, and the first Failure flips the
            // result to Failed with its message and stops the loop.
            if (e.Result.LoginResultType == LoginResultType.Success && PlugIns != null)
            {
                foreach (IAuthPlugIn p in PlugIns)
                {
                    AssistValidateArg assistArg = new AssistValidateArg(e.LoginInfo);
                    assistArg.AuthParmas = e.GetAuthParams();
                    assistArg.AuthParmas = e.GetAuthParams();
                    assistArg.DBUtil = this.AuthDBUtil;
                    AssistValidateResult ret = p.AssistValidate(assistArg);
                    if (e.Result == null)
                    {
                        e.Result = new LoginResult() { Context = e.Context, LoginResultType = LoginResultType.Success };
                    }
                    if (ret.Result == ValidateResult.Failure)
                    {
                        e.Result.LoginResultType = LoginResultType.Failed;
                        e.Result.Message = ret.Message;
                        break;
                    }
                }

            }
            // IsValidate is set true whatever the outcome. Then the service-wide AfterValidate
            // event fires, followed by the per-call handler carried on the arg.
            e.IsValidate = true;
            if (AfterValidate!=null)
                AfterValidate(this, e);
            if (e.AfterValidate != null)
                e.AfterValidate(this, e);
        }

        /// <summary>
        /// Map to AlleTra User
        /// mapp 3rd source user to AlleTra user
        /// </summary>
        /// <param name="e"></param>
        public void MapAlleTraUser(MapAlleTraUserArg e)
        {

            if (PlugIns != null && PlugIns.Count > 0)
            {
                // A single PreMapAlleTraUserArg is shared by all plug-ins, so values set by an
                // earlier plug-in are still there when later ones run. The first plug-in to set
                // IsMapped supplies Success and UserInfo, and OnMapAlleTraUser is then skipped.
                PreMapAlleTraUserArg preArgs = new PreMapAlleTraUserArg(e.LoginInfo);
                preArgs.AuthParmas = e.AuthParmas;
                preArgs.DBUtil = this.AuthDBUtil;
                foreach (IAuthPlugIn p in PlugIns)
                {
                    p.PreMapAlleTraUser(preArgs);
                    if (preArgs.IsMapped)
                    {
                        e.Success = preArgs.Success;
                        e.UserInfo = preArgs.UserInfo;
                        return;
                    }
                }
            }
            this.OnMapAlleTraUser(e);
        }
        #endregion

        /// <summary>
        /// Load User Context
        /// </summary>
        /// <param name="e"></param>
        public virtual void OnLoadContext(LoadContextArg e)
        {

        }
        /// <summary>
        /// Init
        /// </summary>
        /// <param name="ladCtx"></param>
        public void Init(LoadContextByAcctIDDelegate ladCtx)
        {
            this.LoadCtxDelegate = ladCtx;
        }
        /// <summary>
        /// Init Auth DB Access
        /// </summary>
        /// <param name="dbUtil"></param>
        public void InitAuthDBUtil(IAuthDBUtil dbUtil)
        {
            this.AuthDBUtil = dbUtil;
        }
        /// <summary>
        /// Init Plugins
        /// </summary>
        /// <param name="plugIns"></param>
        public void InitPlugIns(IList<IAuthPlugIn> plugIns)
        {
            // The list is stored by reference, so later changes to it are seen by every pipeline
            // method.
            this.PlugIns = plugIns;
        }
        /// <summary>
        /// Check Pasword
        /// </summary>
        /// <param name="logInfo"></param>
        /// <returns></returns>
        protected virtual CheckPasswordArg PlugInCheckPassword(LoginInfo logInfo)
        {
            // A single arg is shared across plug-ins, and the first plug-in to set IsChecked ends
            // the loop. If none does, the arg comes back with IsChecked false, so the caller must
            // read IsChecked to know whether a plug-in handled the check.
            CheckPasswordArg e = new CheckPasswordArg(logInfo, this.AuthDBUtil);
            if (PlugIns != null && PlugIns.Count > 0)
            {
                foreach (IAuthPlugIn p in PlugIns)
                {
                    p.CheckPassword(e);
                    if (e.IsChecked)
                    {
                        return e;
                    }
                }

            }
            return e;
        }
    }

    #endregion




}
