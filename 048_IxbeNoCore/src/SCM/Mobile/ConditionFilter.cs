/*
 * Describes one entry of a mobile condition-filter list: sequence, key, names, filter text, a date
 * choice and a selected flag.
 */
using System;

namespace IxbeNo.Core.SCM.Mobile
{
    /// <summary>
    /// 条件过滤列表字段
    /// </summary>
    [Serializable]
    public class ConditionFilter
    {
        private bool isSelect;
        public int FSeq { get; set; }
        public string FKey { get; set; }
        public string FilterName { get; set; }
        public string FilterString { get; set; }
        public SCMEnums.MobDateEnum DateFilterString { get => dateFilterString; set => dateFilterString = value; }
        public bool IsSelect { get => isSelect; set => isSelect = value; }

        /// <summary>
        /// Starts at None until a date choice is set.
        /// </summary>
        private SCMEnums.MobDateEnum dateFilterString = SCMEnums.MobDateEnum.None;
    }
}
