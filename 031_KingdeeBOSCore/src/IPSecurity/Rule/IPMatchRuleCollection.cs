/*
 * A list of IP match rules that decides whether an address is allowed. The address text is parsed,
 * wrapped once in an IPAddressExtend and offered to each rule in order until one matches. Rules
 * can be added, removed and enumerated. An address passes when any rule matches, so an empty
 * collection matches nothing.
 */
using System;
using System.Net;
using Kingdee.BOS.Util;

namespace Kingdee.BOS.Core.IPSecurity.Rule
{
    /// <summary>
    /// IPMatchRuleCollection
    /// </summary>
    public class IPMatchRuleCollection : System.Collections.Generic.IEnumerable<IIPMatchRule>
    {
        /// <summary>
        /// The _rules
        /// </summary>
        private System.Collections.Generic.List<IIPMatchRule> _rules;
        /// <summary>
        /// Initializes a new instance of the <see cref="IPMatchRuleCollection"/> class.
        /// </summary>
        public IPMatchRuleCollection()
        {
            // Every other constructor chains to this one, so _rules is never null.
            _rules = new System.Collections.Generic.List<IIPMatchRule>();
        }
        /// <summary>
        /// Initializes a new instance of the <see cref="IPMatchRuleCollection"/> class.
        /// </summary>
        /// <param name="rules">The rules.</param>
        public IPMatchRuleCollection(System.Collections.Generic.IEnumerable<IIPMatchRule> rules) : this()
        {
            // Rules are copied into this collection's own list, so later changes to the source
            // sequence do not affect it. A sequence that ListUtils.IsEmpty reports as empty leaves
            // the collection empty.
            if (!ListUtils.IsEmpty(rules))
            {
                foreach (IIPMatchRule item in rules)
                {
                    this._rules.Add(item);
                }

            }
        }
        /// <summary>
        /// Adds the specified item.
        /// </summary>
        /// <param name="iIPMatchRule">The ip match rule.</param>
        public void Add(IIPMatchRule iIPMatchRule)
        {
            // Duplicates are accepted; the same rule can appear more than once.
            _rules.Add(iIPMatchRule);
        }
        /// <summary>
        /// Removes the specified ip match rule.
        /// </summary>
        /// <param name="iIPMatchRule">The ip match rule.</param>
        public void Remove(IIPMatchRule iIPMatchRule)
        {
            // Only the first occurrence is removed, and removing a rule that is not present does
            // nothing.
            _rules.Remove(iIPMatchRule);
        }
        /// <summary>
        /// Determines whether the collection contains the specified ip match rule.
        /// </summary>
        /// <param name="iIPMatchRule">The ip match rule.</param>
        /// <returns></returns>
        public bool Contains(IIPMatchRule iIPMatchRule)
        {
            return _rules.Contains(iIPMatchRule);
        }
        /// <summary>
        /// Determines whether [is match ip addres] [the specified ip address string].
        /// </summary>
        /// <param name="strIPAddress">The ip address string.</param>
        /// <returns></returns>
        public bool IsMatchIPAddres(string strIPAddress)
        {
            System.Net.IPAddress ipAddress = null;
            // Text that does not parse never matches any rule.
            if (!System.Net.IPAddress.TryParse(strIPAddress, out ipAddress))
            {
                return false;
            }
            return this.IsMatchIPAddres(ipAddress);
        }
        /// <summary>
        /// Determines whether [is match ip addres] [the specified ip address].
        /// </summary>
        /// <param name="ipAddress">The ip address.</param>
        /// <returns></returns>
        public bool IsMatchIPAddres(System.Net.IPAddress ipAddress)
        {
            if (ipAddress == null)
            {
                return false;
            }
            // The address is wrapped once here, and the same IPAddressExtend is passed to every
            // rule.
            IPAddressExtend ipAddressExtend = new IPAddressExtend(ipAddress);
            bool isMatched = false;
            foreach (var item in _rules)
            {
                // Checking stops at the first matching rule. So rule order changes only how many
                // rules are evaluated, not the result.
                if (item.IsMatch(ipAddressExtend))
                {
                    isMatched = true;
                    break;
                }
            }
            return isMatched;
        }
        /// <summary>
        /// Returns an enumerator that iterates through the collection.
        /// </summary>
        /// <returns>
        /// A <see cref="T:System.Collections.Generic.IEnumerator`1" /> that can be used to iterate through the collection.
        /// </returns>
        public System.Collections.Generic.IEnumerator<IIPMatchRule> GetEnumerator()
        {
            // Enumerates the live list. Adding or removing rules during enumeration makes List
            // throw InvalidOperationException.
            foreach (var item in _rules)
            {
                yield return item;
            }
        }
        /// <summary>
        /// Returns an enumerator that iterates through the collection.
        /// </summary>
        /// <returns></returns>
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            foreach (var item in _rules)
            {
                yield return item;
            }
        }
    }
}
