/*
 * Carries the set of operation IDs that a document service run is allowed to execute. The set
 * starts empty and uses HashSet semantics, so adding the same ID twice keeps one entry.
 */
using System;
using System.Collections.Generic;
using Kingdee.BOS.Util;

namespace Kingdee.BOS.Core.DependencyRules
{
    ///<summary>
    ///单据服务执行的过程参数
    /// </summary>
    [Serializable()]
    public class ExcuteServiceParam
    {
        /// <summary>
        /// 允许执行的操作
        /// </summary>
        private HashSet<long> _allowActions;
        /// <summary>
        /// 允许执行的操作
        /// </summary>
        public HashSet<long> AllowActions
        {
            get
            {
                return this._allowActions;
            }
            set
            {
                this._allowActions = value;
            }
        }
        /// <summary>
        /// 构造函数
        /// </summary>
        public ExcuteServiceParam()
        {
            // The set is created here so a fresh instance never exposes null. The public setter
            // can still replace it with another set, or with null.
            this._allowActions = new HashSet<long>();
        }
    }
}
