/*
 * Holds a conversion rule's bill-type mappings, each pairing a source bill type with a target bill
 * type, where a blank side, "(All)" and "(None)" act as wildcards. The two query methods read the
 * same mappings from opposite sides. GetCanPushBillTypeMap answers which target types a given
 * source type may push to, and GetCanDrawBillTypeMap answers which source types a given target
 * type may draw from. Both report a list of specific mappings plus all and none flags, and both
 * treat an empty collection, or a search that matches nothing and sets no flag, as allowing
 * everything.
 */
using System;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;

namespace Kingdee.BOS.Core.Metadata.ConvertElement
{
	/// <summary>
	/// 单据类型映射策略
	/// </summary>
	[Serializable]
	[DataEntityType]
    public class BillTypeMapPolicyElement : ConvertPolicyElement
	{
		/// <summary>
		/// Initialized here so that a new element starts with an empty collection.
		/// </summary>
		private Collection<BillTypeMapElement> _billTypeMaps = new Collection<BillTypeMapElement>();

		public BillTypeMapPolicyElement() : base() { }
        public BillTypeMapPolicyElement(string key) : base(key) { }
        public BillTypeMapPolicyElement(ConvertRuleElement rule) : base(rule) { }
		[CollectionProperty]
		public Collection<BillTypeMapElement> BillTypeMaps
		{
			get { return _billTypeMaps; }
			set { _billTypeMaps = value; }
		}

		public override string ConvertPolicyTypeName
		{
			get { return "Kingdee.BOS.App.Core.Convertible.BillTypeMapPolicy,Kingdee.BOS.App.Core"; }
		}

		public override int OrderNo
		{
			get { return 2; }
		}

        /// <summary>
        /// 获取源单可推的单据类型列表
        /// </summary>
        public List<BillTypeMapElement> GetCanPushBillTypeMap(string srcBillTypeId, out bool canPushAll, out bool cannotPushAnyOne, out List<string> cannotSelectedTargetTypes)
        {
            // Every applicable mapping is checked, so both flags can end up true together.
            // Example: the mappings A to X and (None) to Y with source A give a list holding A to
            // X, cannotSelectedTargetTypes holding Y, and both flags false.
            List<BillTypeMapElement> canPushMapList = new List<BillTypeMapElement>();
            //表示可推所有
            canPushAll = false;
            cannotPushAnyOne = false;
            cannotSelectedTargetTypes = new List<string>();
            if (string.IsNullOrWhiteSpace(srcBillTypeId))
            {
                //避免区分大小写比对时的异常，此时srcBillTypeId肯定为空字符串，而不可能为null
                srcBillTypeId = string.Empty;
            }
            //没有设置任何映射表示可推所有
            if (this.BillTypeMaps.Count == 0)
            {
                canPushAll = true;
                return canPushMapList;
            }
            foreach (BillTypeMapElement item in BillTypeMaps)
            {
                // A mapping with both sides blank is ignored entirely.
                if (string.IsNullOrWhiteSpace(item.SourceBillTypeId) && string.IsNullOrWhiteSpace(item.TargetBillTypeId))
                {
                    continue;
                }
                // The mapping applies when its source is blank, (All), or the given type, compared
                // case-insensitively; mappings that name a different specific source fall through
                // to the (None) check or are skipped.
                if (string.IsNullOrWhiteSpace(item.SourceBillTypeId)
                    || StringUtils.EqualsIgnoreCase(item.SourceBillTypeId, "(All)")
                    || StringUtils.EqualsIgnoreCase(item.SourceBillTypeId, srcBillTypeId))
                {
                    //匹配
                    if (string.IsNullOrWhiteSpace(item.TargetBillTypeId) || StringUtils.EqualsIgnoreCase(item.TargetBillTypeId, "(None)"))
                    {
                        cannotPushAnyOne = true;
                        continue;
                    }
                    else if (StringUtils.EqualsIgnoreCase(item.TargetBillTypeId, "(All)"))
                    {
                        // A target of (All) sets the flag without adding the mapping, so the list
                        // holds only mappings with specific targets.
                        canPushAll = true;
                        continue;
                    }
                    canPushMapList.Add(item);
                }
                else if (StringUtils.EqualsIgnoreCase(item.SourceBillTypeId, "(None)"))
                {
                    // A (None) source blocks everything when its target is blank, (None) or (All);
                    // with a specific target it excludes only that target type.
                    if (string.IsNullOrWhiteSpace(item.TargetBillTypeId) || StringUtils.EqualsIgnoreCase(item.TargetBillTypeId, "(None)"))
                    {
                        cannotPushAnyOne = true;
                        continue;
                    }
                    else if (StringUtils.EqualsIgnoreCase(item.TargetBillTypeId, "(All)"))
                    {
                        cannotPushAnyOne = true;
                        continue;
                    }
                    cannotSelectedTargetTypes.Add(item.TargetBillTypeId);
                }
            }
            //如果没有找到，但是设置两边都为空，则表示所有都可推
            if (canPushMapList.Count == 0 && !canPushAll && !cannotPushAnyOne)
            {
                // Example: with source C and mappings that name only other source types, the list
                // stays empty and both flags stay false, so canPushAll is set. A lone (None) to Y
                // mapping also sets canPushAll while still listing Y as excluded.
                canPushAll = true;
            }
            return canPushMapList;
        }

        /// <summary>
        /// 获取目标单可选单据的类型列表，目标单在看单据体时调用
        /// </summary>
        public List<BillTypeMapElement> GetCanDrawBillTypeMap(string trgBillTypeId, out bool canDrawAll, out bool cannotDrawAnyOne, out List<string> cannotSelectedSourceTypes)
        {
            // Unlike the push check, a mapping whose target is blank or (None) is evaluated no
            // matter which target type is given.
            List<BillTypeMapElement> canDrawMapList = new List<BillTypeMapElement>();
            //表示可推所有
            canDrawAll = false;
            cannotDrawAnyOne = false;
            cannotSelectedSourceTypes = new List<string>();
            // Set when a mapping with a blank or (All) source names some other specific target; it
            // later turns an empty result into cannotDrawAnyOne.
            bool isExistEmptySrcTypeWithTarget = false;//源单据类型为空(all)，目标单据类型的情况
            
            if (string.IsNullOrWhiteSpace(trgBillTypeId))
            {
                //避免区分大小写比对时的异常，此时trgBillTypeId肯定为空字符串，而不可能为null
                trgBillTypeId = string.Empty;
            }
            //没有设置任何映射表示可推所有
            if (this.BillTypeMaps.Count == 0)
            {
                canDrawAll = true;
                return canDrawMapList;
            }
            foreach (BillTypeMapElement item in BillTypeMaps)
            {
                if (string.IsNullOrWhiteSpace(item.SourceBillTypeId) && string.IsNullOrWhiteSpace(item.TargetBillTypeId))
                {
                    continue;
                }
                if (string.IsNullOrWhiteSpace(item.TargetBillTypeId) || StringUtils.EqualsIgnoreCase(item.TargetBillTypeId, "(None)"))
                {
                    //不可被下推，也就是在单据体的格式为:...--单据体级--【Right】--不可被下推--不可被下推（源单据类型）
                    if (string.IsNullOrWhiteSpace(item.SourceBillTypeId) || StringUtils.EqualsIgnoreCase(item.SourceBillTypeId, "(All)"))
                    {
                        cannotDrawAnyOne = true;
                    }
                    else if (StringUtils.EqualsIgnoreCase(item.SourceBillTypeId, "(None)"))
                    {
                        cannotDrawAnyOne = true;
                    }
                    else
                    {
                        // A specific source with no target excludes that source type from
                        // selection.
                        cannotSelectedSourceTypes.Add(item.SourceBillTypeId);
                    }
                }
                else if (StringUtils.EqualsIgnoreCase(item.TargetBillTypeId, "(All)")
                        || StringUtils.EqualsIgnoreCase(item.TargetBillTypeId, trgBillTypeId))
                {
                    //能下推所有,在单据体的格式为:订单单据--单据体级--【Left】--可被选到转换的类型(目标单据类型)
                    if (string.IsNullOrWhiteSpace(item.SourceBillTypeId) || StringUtils.EqualsIgnoreCase(item.SourceBillTypeId, "(All)"))
                    {
                        // A blank or (All) source on a matching target allows every source; the
                        // early return after the loop then skips the empty-list checks.
                        canDrawAll = true;
                    }
                    else if (StringUtils.EqualsIgnoreCase(item.SourceBillTypeId, "(None)"))
                    {
                        cannotDrawAnyOne = true;
                    }
                    else
                    {
                        canDrawMapList.Add(item);
                    }
                }
                else if (string.IsNullOrWhiteSpace(item.SourceBillTypeId) || StringUtils.EqualsIgnoreCase(item.SourceBillTypeId, "(All)"))
                {
                    //此种情况下当前目标单属性类型则肯定不可被下推任何的单据
                    isExistEmptySrcTypeWithTarget = true;
                }
            }
            // cannotDrawAnyOne may already be true here, and it is returned unchanged alongside
            // canDrawAll.
            if (canDrawAll)
            {
                return canDrawMapList;
            }
            // Example: a lone (All) to Y mapping with target Z sets the flag and leaves the list
            // empty, so cannotDrawAnyOne is set; the same mapping with target Y sets canDrawAll
            // instead.
            if (canDrawMapList.Count == 0 && isExistEmptySrcTypeWithTarget != false)
            {
                cannotDrawAnyOne = true;
            }
            else if (canDrawMapList.Count == 0 && !canDrawAll && !cannotDrawAnyOne)
            {
                //如果没有找到，但是设置两边都为空，则表示所有都可推
                canDrawAll = true;
            }
            return canDrawMapList;
        }

	}
}
