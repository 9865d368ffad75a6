/*
 * Authorises an IP address against an IPMatchRuleCollection. The address passes when at least one
 * rule in the collection matches it.
 */
using System.Web;
using Kingdee.BOS.Core.IPSecurity.Rule;

namespace Kingdee.BOS.Core.IPSecurity
{
    /// <summary>
    /// IPRuleAuthentication
    /// IPRUle授权控制
    /// </summary>
    internal class IPRuleAuthentication : IIPAuthentication
    {
        /// <summary>
        /// IP匹配规则集合
        /// </summary>
        protected IPMatchRuleCollection _ipMatchRuleCollection = null;
        /// <summary>
        /// Initializes a new instance of the <see cref="IPRuleAuthentication"/> class.
        /// </summary>
        /// <param name="ipMatchRuleCollection">The ip match rule collection.</param>
        public IPRuleAuthentication(IPMatchRuleCollection ipMatchRuleCollection)
        {
            // The collection is kept by reference, so rules later added to it or removed from it
            // take effect for subsequent checks.
            _ipMatchRuleCollection = ipMatchRuleCollection;
        }
        /// <summary>
        /// Sets the ip match rule collection.
        /// </summary>
        /// <param name="ipMatchRuleCollection">The ip match rule collection.</param>
        public void SetIPMatchRuleCollection(IPMatchRuleCollection ipMatchRuleCollection)
        {
            // Replaces the rule collection that later IsAuthed calls use.
            _ipMatchRuleCollection = ipMatchRuleCollection;
        }
        /// <summary>
        /// 是否开启IP授权验证
        /// </summary>
        public bool IsEnabled
        {
            // Always true, marking this implementation as one that enforces checks.
            get { return true; }
        }
        /// <summary>
        /// 验证是否通过
        /// </summary>
        /// <param name="strIPAddress"></param>
        /// <returns></returns>
        public virtual bool IsAuthed(string strIPAddress)
        {
            // Text that does not parse as an address fails, and so does an address that matches no
            // rule.
            return this._ipMatchRuleCollection.IsMatchIPAddres(strIPAddress);
        }
    }
}
