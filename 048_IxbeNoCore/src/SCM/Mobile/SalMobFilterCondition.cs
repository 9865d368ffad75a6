/*
 * Builds the option lists for a mobile sales list filter from three enums, pairing each enum
 * member with a stored value and a display description, and starts with an empty current user
 * filter.
 */
using System;
using System.Collections.Generic;

namespace IxbeNo.Core.SCM.Mobile
{
    /// <summary>
    /// 列表筛选条件
    /// </summary>
    public class SalMobFilterCondition
    {
        /// <summary>
        /// 当前筛选条件值
        /// </summary>
        public SalMobUserFilterCondition CurrentFilter { get; set; }
        /// <summary>
        /// 状态列表
        /// </summary>
        public List<FilterConditionInfo> DocumentStatusList { get; set; }
        /// <summary>
        /// 执行情况列表
        /// </summary>
        public List<FilterConditionInfo> ProgressStatusList { get; set; }
        /// <summary>
        /// 销售组织列表
        /// </summary>
        public List<FilterConditionInfo> OrderScopeList { get; set; }
        public SalMobFilterCondition()
        {
            CurrentFilter = new SalMobUserFilterCondition();
            DocumentStatusList = new List<FilterConditionInfo>();
            ProgressStatusList = new List<FilterConditionInfo>();
            OrderScopeList = new List<FilterConditionInfo>();
            FilterConditionInfo Item;
            // Enum.GetValues yields members in ascending order of their underlying values, which
            // sets the order the options appear in each list.
            foreach (SCMMobEnums.ORDERSTATE state in Enum.GetValues(typeof(SCMMobEnums.ORDERSTATE)))
            {
                // A new FilterConditionInfo is created for each member; the shared Item variable
                // only holds the latest one, so the list entries stay distinct objects.
                Item = new FilterConditionInfo();
                Item.Key = state.ToString();
                // Document status values are the enum's integer cast to a single character, unlike
                // the other two lists, which use the member name; for example, a member with value
                // 65 gets Value "A".
                Item.Value = ((char)state).ToString();
                // Display names come from the enum description looked up by the member's integer
                // key.
                Item.Name = Kingdee.BOS.Util.EnumHelper.GetEnumDescByKey<SCMMobEnums.ORDERSTATE>((int)state);
                this.DocumentStatusList.Add(Item);
            }
            foreach (SCMMobEnums.ORDERPROGRESS state in Enum.GetValues(typeof(SCMMobEnums.ORDERPROGRESS)))
            {
                Item = new FilterConditionInfo();
                Item.Key = state.ToString();
                Item.Value = state.ToString();
                Item.Name = Kingdee.BOS.Util.EnumHelper.GetEnumDescByKey<SCMMobEnums.ORDERPROGRESS>((int)state);
                this.ProgressStatusList.Add(Item);
            }
            foreach (SCMMobEnums.ORDERSCOPE state in Enum.GetValues(typeof(SCMMobEnums.ORDERSCOPE)))
            {
                Item = new FilterConditionInfo();
                Item.Key = state.ToString();
                Item.Value = state.ToString();
                Item.Name = Kingdee.BOS.Util.EnumHelper.GetEnumDescByKey<SCMMobEnums.ORDERSCOPE>((int)state);
                this.OrderScopeList.Add(Item);
            }
        }
    }
}
