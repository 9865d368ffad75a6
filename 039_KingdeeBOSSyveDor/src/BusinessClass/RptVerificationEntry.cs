/*
 * Describes in-report check rules and a collection to hold them. Each entry carries control node
 * and strength codes, a code, a name, a formula, a failure message and a sheet index.
 * RptVerificationCollection wraps a private list that can be counted, appended to, read by
 * position and enumerated in insertion order.
 */
using System;
using System.Collections.Generic;

namespace Kingdee.BOS.SyveDor.BusinessClass
{
    /// <summary>
    /// 表内校审规则实体
    /// </summary>
    [Serializable]
    public class RptVerificationEntry
    {
        /// <summary>
        /// 控制方式：FCONTROLNODE
        /// 审核通过报表校审 
        /// 自动校验重算前校审
        /// 工作流提交前校审
        /// </summary>
        public int CONTROLNODE { get; set; }

        /// <summary>
        /// 控制强度：FCONTROLSTRENGTH
        /// 强控：校审不通报表不让提交
        /// 弱控：校验不通报表允许提交
        /// </summary>
        public int CONTROLSTRENGTH { get; set; }

        /// <summary>
        /// 编码
        /// </summary>
        public string Code { get; set; }

        /// <summary>
        /// 名称
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// 表达式
        /// </summary>
        public string Formula { get; set; }

        /// <summary>
        /// 不通过提示信息TIPINFO
        /// </summary>
        public string Message { get; set; }

        /// <summary>
        /// 页签位置
        /// </summary>
        public int SheetIndex { get; set; }
    }

    [Serializable]
    public class RptVerificationCollection : IEnumerable<RptVerificationEntry>
    {
        public int Count
        {
            get
            {
                return _rptVerificationEntries.Count;
            }
        }

        /// <summary>
        /// The list is created at declaration, so a new collection is empty rather than null and
        /// Count starts at 0.
        /// </summary>
        private List<RptVerificationEntry> _rptVerificationEntries = new List<RptVerificationEntry>();

        public void Add(RptVerificationEntry item)
        {
            _rptVerificationEntries.Add(item);
        }

        /// <summary>
        /// AddRange keeps the given order and any duplicates; a null list throws
        /// ArgumentNullException.
        /// </summary>
        public void Add(List<RptVerificationEntry> items)
        {
            _rptVerificationEntries.AddRange(items);
        }

        /// <summary>
        /// Access is read-only by position; an index outside 0 to Count - 1 throws
        /// ArgumentOutOfRangeException from the list.
        /// </summary>
        public RptVerificationEntry this[int i]
        {
            get
            {
                return _rptVerificationEntries[i];
            }
        }

        /// <summary>
        /// Yields the stored entries lazily; adding entries while an enumeration is in progress
        /// makes the list's enumerator throw InvalidOperationException.
        /// </summary>
        public IEnumerator<RptVerificationEntry> GetEnumerator()
        {
            foreach (var item in _rptVerificationEntries)
                yield return item;
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            foreach (var item in _rptVerificationEntries)
                yield return item;
        }
    }
}
