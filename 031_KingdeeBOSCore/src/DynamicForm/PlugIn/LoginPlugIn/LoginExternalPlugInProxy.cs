/*
 * Lets one external handler react to login password checks. LoginExternalPlugInProxy always holds
 * one AbstraLoginExternalPlugIn: the base class, whose handlers do nothing, until RegisterPlugIn
 * replaces it with an instance given directly or created by reflection from a type name. The Fire
 * methods pass a LoginResultArgs to whichever handler is current. LoginResultArgs wraps the
 * context, the result and the login info, and its constructor changes the result and info objects
 * it receives before any handler sees them.
 */
using Kingdee.BOS.Configuation.EncryptConfiguration;
using Kingdee.BOS.Resource;
using System;

namespace Kingdee.BOS.Core.DynamicForm.PlugIn.LoginPlugIn
{
    /// <summary>
    /// 登录外部插件抽象类
    /// </summary>
    public class AbstraLoginExternalPlugIn
    {
        /// <summary>
        /// 登录密码验证失败，写业务代码
        /// </summary>
        /// <param name="e"></param>
        public virtual void AfterLoginValidateFailure(LoginResultArgs e)
        {
          
        }
        /// <summary>
        /// 登录密码验证成功，写业务代码
        /// </summary>
        /// <param name="e"></param>
        public virtual void AfterLoginValidateSuccess(LoginResultArgs e)
        {
        }
    }

    /// <summary>
    /// 登录外部插件代理类
    /// </summary>
    public class LoginExternalPlugInProxy
    {
        /// <summary>
        /// 登录代理插件抽象类
        /// </summary>
        private AbstraLoginExternalPlugIn plugIn;
        /// <summary>
        /// 登录代理插件抽象类
        /// </summary>
        protected AbstraLoginExternalPlugIn LoginPlugIn
        {
            get
            {
                return this.plugIn;
            }
        }
        /// <summary>
        /// 登录外部插件代理类构造函数
        /// </summary>
        public LoginExternalPlugInProxy()
        {
            // Starting with the no-op base class means the Fire methods have a handler to call
            // even if nothing is ever registered.
            this.plugIn = new AbstraLoginExternalPlugIn();
        }

        /// <summary>
        /// 注册插件，用抽象类作为参数
        /// </summary>
        /// <param name="plugin"></param>
        public void RegisterPlugIn(AbstraLoginExternalPlugIn plugin)
        {
            // The instance is stored as given; a null argument is stored too, and later Fire calls
            // would then have no handler to call.
            this.plugIn = plugin;
        }

        /// <summary>
        /// 注册插件，以抽象类的字符串类型作为参数
        /// </summary>
        /// <param name="strPlugin"></param>
        public void RegisterPlugIn(string strPlugin)
        {
            // A blank string leaves the current handler in place; it does not reset it to the
            // no-op default.
            if (string.IsNullOrWhiteSpace(strPlugin))
            {
                return;
            }
            // Example: "Ns.MyPlugIn, MyAsm;extra" becomes "Ns.MyPlugIn, MyAsm".
            string type = strPlugin.Split(new char[]
            {
                ';'
            })[0];
            try
            {
                // Type.GetType returns null for an unknown name, and CreateInstance then throws.
                // That exception, or a failed cast to AbstraLoginExternalPlugIn, is handled by the
                // catch below.
                Type objType = Type.GetType(type);
                AbstraLoginExternalPlugIn plug = (AbstraLoginExternalPlugIn)Activator.CreateInstance(objType);
                this.plugIn = plug;
            }
            catch (Exception)
            {
                // On any failure the no-op handler is installed, so a bad type name turns the
                // extension off without an error reaching the caller.
                this.plugIn = new AbstraLoginExternalPlugIn();
            }
        }

        /// <summary>
        /// 可变参注册插件
        /// </summary>
        /// <param name="strPlugin">插件类名路径</param>
        /// <param name="args">可变参参数列表</param>
        public void RegisterPlugIn(string strPlugin, params object[] args)
        {
            if (string.IsNullOrWhiteSpace(strPlugin))
            {
                return;
            }
            // Only the text before the first ';' is used as the type name, so any assembly part
            // of the name is kept for Type.GetType to resolve.
            string type = strPlugin.Split(new char[]
            {
                ';'
            })[0];
            try
            {
                Type objType = Type.GetType(type);
                // The args must fit a public constructor of the named type; if they don't, the
                // catch below installs the no-op handler.
                AbstraLoginExternalPlugIn plug = (AbstraLoginExternalPlugIn)Activator.CreateInstance(objType, args);
                this.plugIn = plug;
            }
            catch (Exception)
            {
                this.plugIn = new AbstraLoginExternalPlugIn();
            }
        }

        /// <summary>
        /// 取消外部插件的注册
        /// </summary>
        public void RemovPlugIn()
        {
            // Reinstalls the no-op handler instead of clearing the field, so the Fire methods
            // still have a handler to call.
            this.plugIn = new AbstraLoginExternalPlugIn();
        }

        /// <summary>
        /// Calls whichever handler is current at the time of the call, so a later registration
        /// takes effect on the next login.
        /// </summary>
        public void FireAfterLoginValidateFailure(LoginResultArgs e)
        {
            plugIn.AfterLoginValidateFailure(e);
        }
        public void FireAfterLoginValidateSuccess(LoginResultArgs e)
        {
            plugIn.AfterLoginValidateSuccess(e);
        }

    }
    /// <summary>
    /// 登录验证结果信息类
    /// </summary>
    public class LoginResultArgs
    {
        private Context context;

        private Kingdee.BOS.Authentication.LoginResult loginResult;

        private Kingdee.BOS.Authentication.LoginInfo loginInfo;

        /// <summary>
        /// 上下文
        /// </summary>
        public Context Context
        {
            get
            {
                return this.context;
            }
        }
        /// <summary>
        /// 登录验证结果
        /// </summary>
        public Kingdee.BOS.Authentication.LoginResult LoginResult
        {
            get
            {
                return this.loginResult;
            }
        }

        /// <summary>
        /// 登录信息
        /// </summary>
        public Kingdee.BOS.Authentication.LoginInfo LoginInfo
        {
            get
            {
                return this.loginInfo;
            }
        }

        /// <summary>
        /// Starts empty and is filled from loginResult.Message in the constructor when a result is
        /// given. Handlers can overwrite it through the setter.
        /// </summary>
        private string msg = "";
        public string Message
        {
            get { return msg; }
            set { msg = value; }
        }

        public LoginResultArgs(Context contxt, Kingdee.BOS.Authentication.LoginResult loginresult, Kingdee.BOS.Authentication.LoginInfo logininfo)
        {
            this.context = contxt;
            this.loginInfo = logininfo;
            this.loginResult = loginresult;
            if (loginresult != null)
            {
                if (loginresult.LoginResultType == Kingdee.BOS.Authentication.LoginResultType.Successful)
                {
                    // Changes the LoginResult object that was passed in, so the caller's object
                    // carries this MessageCode as well.
                    loginResult.MessageCode = "$$Successful";
                }
                  
                this.msg = loginResult.Message;
            }
            if (this.loginInfo != null)
            {
                // Replaces the password on the passed LoginInfo object with a value read through
                // EncryptConfigurationUtils and marks it as encrypted. Handlers, and the caller's
                // object, then see that value instead of the password that was entered.
                this.loginInfo.Password = EncryptConfigurationUtils.GetValue("BAS_WEBAPI_AUTH_USDEFAULT_MPD3");
                this.loginInfo.PasswordIsEncrypted = true;
            }
        }
    }

}
