using Kingdee.BOS.Authentication;
using System;

namespace Kingdee.BOS.Core.Authentication
{
    #region AuthServiceArg
    /// <summary>
    /// Common login data shared by the load-context, validate and map steps.
    /// </summary>
    public abstract class AuthServiceArg : BaseAuthArg
    {
        #region 属性成员
        /// <summary>
        /// LoginInfo
        /// </summary>
        public LoginInfo LoginInfo { get; set; }
        /// <summary>
        /// EnterpriseMB
        /// </summary>
        public IEnterpriseMBInfo EnterpriseMB { get; set; }

        /// <summary>
        /// UserInfo
        /// </summary>
        public IUserInfo UserInfo { get; set; }
        #endregion
    }

    #endregion

    #region LoadContextArg
    /// <summary>
    /// Load IDENTITY Context
    /// </summary>
    public class LoadContextArg : AuthServiceArg
    {

        /// <summary>
        /// Loaded flag
        /// </summary>
        public bool IsLoad { get; set; }
        /// <summary>
        /// IsFailToLoad
        /// </summary>
        public bool IsFailToLoad { get; set; }
        /// <summary>
        /// Message
        /// </summary>
        public string Message { get; set; }
        /// <summary>
        /// Context
        /// </summary>
        public Context Context { get; set; }


        /// <summary>
        /// IsLoadByPlugIn
        /// </summary>
        public bool IsLoadByPlugIn { get; set; }
        /// <summary>
        /// PlugInLoadArg
        /// </summary>
        public PlugInLoadContextArg PlugInLoadArg { get; set; }
        /// <summary>
        /// LoadContextByAcctIDDelegate
        /// </summary>
        public LoadContextByAcctIDDelegate LoadContextByAcctID { get; set; }
    }
    #endregion

    #region ValidateUserArg

    /// <summary>
    /// ValidateUserArg
    /// </summary>
    public class ValidateUserArg : AuthServiceArg
    {
        /// <summary>
        /// IsValidate
        /// </summary>
        public bool IsValidate { get; set; }
        /// <summary>
        /// Context
        /// </summary>
        public Context Context { get; set; }
        /// <summary>
        /// Result
        /// </summary>
        public LoginResult Result { get; set; }
        /// <summary>
        /// AfterValidate
        /// </summary>
        public EventHandler<ValidateUserArg> AfterValidate;

    }

    #endregion

    #region MapAlleTraUserArg
    /// <summary>
    /// MapAlleTraUserArg
    /// </summary>
    public class MapAlleTraUserArg : ValidateUserArg
    {
        /// <summary>
        /// Success
        /// </summary>
        public bool Success { get; set; }
        /// <summary>
        /// Message
        /// </summary>
        public string Message { get; set; }
    }
    #endregion

    /// <summary>
    /// PlugIn Return
    /// </summary>
    public class PlugInValidateResult : BaseAuthArg
    {
        /// <summary>
        /// Result
        /// </summary>
        public ValidateResult Result { get; private set; }
        /// <summary>
        /// Message
        /// </summary>
        public string Message { get; private set; }
        /// <summary>
        /// PlugInValidateResult
        /// </summary>
        /// <param name="ret"></param>
        /// <param name="msg"></param>
        public PlugInValidateResult(ValidateResult ret, string msg = null)
        {
            // Set only here; a result cannot be changed after it is built.
            Result = ret;
            Message = msg;
        }
    }

    /// <summary>
    /// Assist Validate PlugIn Return
    /// </summary>
    public class AssistValidateResult : PlugInValidateResult
    {
        /// <summary>
        /// AssistValidateResult
        /// </summary>
        /// <param name="ret"></param>
        /// <param name="msg"></param>
        public AssistValidateResult(ValidateResult ret, string msg = null) : base(ret, msg) { }
    }

    /// <summary>
    /// PlugIn Validate Arg
    /// </summary>
    public class PlugInLoadContextArg : BaseAuthArg
    {
        /// <summary>
        /// IsLoad
        /// </summary>
        public bool IsLoad { get; set; }
        /// <summary>
        /// LoadContext
        /// </summary>
        public event LoadContextByAcctIDDelegate LoadContext;
        /// <summary>
        /// AcctID
        /// </summary>
        public string AcctID { get; private set; }

        /// <summary>
        /// Read-only for plug-ins: the login being processed.
        /// </summary>
        public LoginInfo LoginInfo { get; private set; }

        public PlugInLoadContextArg(LoginInfo loginInfo)
        {
            this.LoginInfo = loginInfo;
        }

    }

    /// <summary>
    /// PlugIn Validate Arg
    /// </summary>
    public class PreValidtePlugInArg : BaseAuthArg
    {
        /// <summary>
        /// Login Info
        /// </summary>
        public LoginInfo LoginInfo { get; private set; }
        /// <summary>
        /// IsValidate
        /// </summary>
        public bool IsValidate { get; set; }

        /// <summary>
        /// DBUtil
        /// </summary>
        public IAuthDBUtil DBUtil { get; set; }
        /// <summary>
        /// PlugInValidateResult
        /// </summary>
        public PreValidateResult Result { get; set; }


        /// <summary>
        /// Result starts null; a plug-in that sets IsValidate must also set Result.
        /// </summary>
        public PreValidtePlugInArg(LoginInfo loginInfo)
        {
            this.LoginInfo = loginInfo;
        }
    }
    /// <summary>
    /// PreValidateResult
    /// </summary>
    public class PreValidateResult : PlugInValidateResult
    {
        /// <summary>
        /// Result type a plug-in returns from a pre-validation.
        /// </summary>
        public PreValidateResult(ValidateResult ret, string msg = null) : base(ret, msg) { }
    }
    /// <summary>
    /// PlugInValidateArg
    /// </summary>
    public class CheckPasswordArg : BaseAuthArg
    {
        /// <summary>
        /// One instance is passed to each plug-in in turn; a plug-in claims the check by setting
        /// IsChecked.
        /// </summary>
        public CheckPasswordArg(LoginInfo loginInfo, IAuthDBUtil dbUtil)
        {
            this.LoginInfo = loginInfo;
            this.DBUtil = dbUtil;
        }
        /// <summary>
        /// LoginInfo
        /// </summary>
        public LoginInfo LoginInfo { get; private set; }
        /// <summary>
        /// IsChecked
        /// </summary>
        public bool IsChecked { get; set; }
        /// <summary>
        /// Successfully
        /// </summary>
        public bool Successfully { get; set; }
        /// <summary>
        /// Message
        /// </summary>
        public string Message { get; set; }
        /// <summary>
        /// DBUtil
        /// </summary>
        public IAuthDBUtil DBUtil { get; set; }
    }

    /// <summary>
    /// PreMapAlleTraUserArg
    /// </summary>
    public class PreMapAlleTraUserArg : BaseAuthArg
    {
        /// <summary>
        /// LoginInfo
        /// </summary>
        public LoginInfo LoginInfo { get; private set; }
        /// <summary>
        /// IsMapped
        /// </summary>
        public bool IsMapped { get; set; }
        /// <summary>
        /// DBUtil
        /// </summary>
        public IAuthDBUtil DBUtil { get; set; }
        /// <summary>
        /// Success
        /// </summary>
        public bool Success { get; set; }
        /// <summary>
        /// Message
        /// </summary>
        public string Message { get; set; }
        /// <summary>
        /// UserInfo
        /// </summary>
        public IUserInfo UserInfo { get; set; }


        /// <summary>
        /// UserInfo and Success are copied to the caller only when IsMapped is set.
        /// </summary>
        public PreMapAlleTraUserArg(LoginInfo loginInfo)
        {
            this.LoginInfo = loginInfo;
        }
    }
}
