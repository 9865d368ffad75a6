/*
 * Argument types passed between the authentication service and its plug-ins. BaseAuthArg keeps a
 * lazily created name/value dictionary, and GetAuthParams hands out a copy so one argument object
 * can seed another. AssistValidateArg adds the login information, fixed at construction, and a
 * settable database helper.
 */
using System.Collections.Generic;
using Kingdee.BOS.Authentication;

namespace Kingdee.BOS.Core.Authentication
{
    /// <summary>
    /// 按账套ID装载上下文的委托
    /// </summary>
    public delegate void LoadContextByAcctIDDelegate(string acctID);

    /// <summary>
    /// 认证服务访问数据库的工具（由宿主注入，插件经参数取得）
    /// </summary>
    public interface IAuthDBUtil
    {
    }

    /// <summary>
    /// 认证参数基类：携带一组认证参数，在服务与各插件之间传递
    /// </summary>
    public abstract class BaseAuthArg
    {
        private Dictionary<string, object> authParmas;

        /// <summary>
        /// 认证参数
        /// </summary>
        public Dictionary<string, object> AuthParmas
        {
            get
            {
                // Created on first read, so readers never see null, even after the setter was
                // given null.
                if (this.authParmas == null)
                {
                    this.authParmas = new Dictionary<string, object>();
                }
                return this.authParmas;
            }
            set
            {
                this.authParmas = value;
            }
        }

        /// <summary>
        /// 取认证参数的副本，交给另一个参数对象时彼此的修改互不影响
        /// </summary>
        public Dictionary<string, object> GetAuthParams()
        {
            // The copy is shallow: the dictionary and its entries are new, but object values are
            // the same instances in both.
            return new Dictionary<string, object>(this.AuthParmas);
        }
    }

    /// <summary>
    /// 辅助校验参数：认证成功后交各插件再校验
    /// </summary>
    public class AssistValidateArg : BaseAuthArg
    {
        public AssistValidateArg(LoginInfo loginInfo)
        {
            this.LoginInfo = loginInfo;
        }

        public LoginInfo LoginInfo { get; private set; }

        public IAuthDBUtil DBUtil { get; set; }
    }
}
