/*
 * Holds data-rule group entries and two indexes over them. GroupDataRule ties an org and data rule
 * to a group field key and the chosen group ids. GroupDataRuleFieldKeyList buckets rules by
 * GroupFieldKey, ignoring case. GroupDataRuleIdList keys a GroupDataRuleFieldKeyList by
 * DataRuleId, using the default case-sensitive comparer, and also keeps a flat per-id list that
 * ignores case; its add methods write both. The Get...Values methods return the live dictionaries,
 * so callers share and can change this state.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.Objects.Permission;
using Kingdee.BOS.Core.Objects.Permission.Objects;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Util;

namespace Kingdee.BOS.Core.Permission
{
	public class GroupDataRule
	{
		public long OrgId { get; set; }

		public DataRule DataRule { get; set; }

		public string GroupFieldKey { get; set; }

		public List<long> GroupIds { get; set; }

		public string DataRuleId { get; set; }

		public GroupDataRule()
		{
			GroupIds = new List<long>();
		}
	}
	public class GroupDataRuleFieldKeyList
	{
		private Dictionary<string, List<GroupDataRule>> _keyValues;

		public GroupDataRuleFieldKeyList()
		{
			_keyValues = new Dictionary<string, List<GroupDataRule>>(StringComparer.OrdinalIgnoreCase);
		}

		/// <summary>
		/// Counts every key, including one created with an empty list through the string overload
		/// of AddGroupDataRule.
		/// </summary>
		public int KeysCount => _keyValues.Keys.Count;

		/// <summary>
		/// Counts keys whose list is non-empty and whose every rule has at least one group id; keys
		/// A with ids [1],[2] and B with [1],[] give 1.
		/// </summary>
		public int GetValidRuleKeysCount()
		{
			int num = 0;
			foreach (KeyValuePair<string, List<GroupDataRule>> keyValue in _keyValues)
			{
				List<GroupDataRule> value = keyValue.Value;
				if (value.Count != 0 && value.All((GroupDataRule c) => c.GroupIds != null && c.GroupIds.Count > 0))
				{
					num++;
				}
			}
			return num;
		}

		public List<GroupDataRule> GetAllDataRules()
		{
			List<GroupDataRule> list = new List<GroupDataRule>();
			foreach (KeyValuePair<string, List<GroupDataRule>> keyValue in _keyValues)
			{
				list.AddRange(keyValue.Value);
			}
			return list;
		}

		/// <summary>
		/// Returns the live bucket, so changes by the caller alter this index; a missing key gives
		/// null.
		/// </summary>
		public List<GroupDataRule> GetGroupFiledRules(string groupFieldkey)
		{
			List<GroupDataRule> value = null;
			if (_keyValues.TryGetValue(groupFieldkey, out value))
			{
				return value;
			}
			return null;
		}

		public Dictionary<string, List<GroupDataRule>> GetKeyValues()
		{
			return _keyValues;
		}

		/// <summary>
		/// Rules that are null or have an empty field key are skipped silently; duplicates are not
		/// checked, so adding one rule twice stores it twice.
		/// </summary>
		public void AddGroupDataRule(GroupDataRule groupDataRule)
		{
			if (groupDataRule == null || StringUtils.IsEmpty(groupDataRule.GroupFieldKey))
			{
				return;
			}
			string groupFieldKey = groupDataRule.GroupFieldKey;
			List<GroupDataRule> value = null;
			if (!_keyValues.TryGetValue(groupFieldKey, out value))
			{
				value = new List<GroupDataRule>();
				_keyValues.Add(groupFieldKey, value);
			}
			value.Add(groupDataRule);
		}

		public void AddGroupDataRule(List<GroupDataRule> groupDataRules)
		{
			foreach (GroupDataRule groupDataRule in groupDataRules)
			{
				AddGroupDataRule(groupDataRule);
			}
		}

		/// <summary>
		/// Buckets all given rules under groupFieldkey without reading each rule's own
		/// GroupFieldKey; an empty list still creates the key.
		/// </summary>
		public void AddGroupDataRule(string groupFieldkey, List<GroupDataRule> groupDataRules)
		{
			if (groupDataRules == null || StringUtils.IsEmpty(groupFieldkey))
			{
				return;
			}
			List<GroupDataRule> value = null;
			if (!_keyValues.TryGetValue(groupFieldkey, out value))
			{
				value = new List<GroupDataRule>();
				_keyValues.Add(groupFieldkey, value);
			}
			value.AddRange(groupDataRules);
		}

		/// <summary>
		/// The list is cleared before the key is dropped, so any list handed out earlier by
		/// GetGroupFiledRules is emptied too.
		/// </summary>
		public void Remove(string groupFieldkey)
		{
			List<GroupDataRule> value = null;
			if (_keyValues.TryGetValue(groupFieldkey, out value))
			{
				value.Clear();
				_keyValues.Remove(groupFieldkey);
			}
		}

		/// <summary>
		/// Only the keys are dropped here; lists handed out earlier keep their contents.
		/// </summary>
		public void Clear()
		{
			_keyValues.Clear();
		}
	}
	public class GroupDataRuleIdList
	{
		private Dictionary<string, List<GroupDataRule>> _keyValues;

		private Dictionary<string, GroupDataRuleFieldKeyList> _fieldKeyValues;

		public GroupDataRuleIdList()
		{
			_keyValues = new Dictionary<string, List<GroupDataRule>>(StringComparer.OrdinalIgnoreCase);
			_fieldKeyValues = new Dictionary<string, GroupDataRuleFieldKeyList>();
		}

		/// <summary>
		/// Largest number of field keys under any one rule id, 0 when empty; ids with 2 and 3 keys
		/// give 3.
		/// </summary>
		public int GetFieldKeyMaxCount()
		{
			int num = 0;
			foreach (KeyValuePair<string, GroupDataRuleFieldKeyList> fieldKeyValue in _fieldKeyValues)
			{
				int keysCount = fieldKeyValue.Value.KeysCount;
				if (keysCount > num)
				{
					num = keysCount;
				}
			}
			return num;
		}

		public int GetValidRuleKeysMaxCount()
		{
			int num = 0;
			foreach (KeyValuePair<string, GroupDataRuleFieldKeyList> fieldKeyValue in _fieldKeyValues)
			{
				int validRuleKeysCount = fieldKeyValue.Value.GetValidRuleKeysCount();
				if (validRuleKeysCount > num)
				{
					num = validRuleKeysCount;
				}
			}
			return num;
		}

		/// <summary>
		/// Collects the rules for one field key across every rule id, in dictionary enumeration
		/// order.
		/// </summary>
		public List<GroupDataRule> GetRuleListByGroupFiledKey(string fieldKey)
		{
			List<GroupDataRule> list = new List<GroupDataRule>();
			foreach (KeyValuePair<string, GroupDataRuleFieldKeyList> fieldKeyValue in _fieldKeyValues)
			{
				List<GroupDataRule> groupFiledRules = fieldKeyValue.Value.GetGroupFiledRules(fieldKey);
				if (groupFiledRules != null)
				{
					list.AddRange(groupFiledRules);
				}
			}
			return list;
		}

		public GroupDataRuleFieldKeyList GetGroupDataRuleFieldKeyList(string key)
		{
			GroupDataRuleFieldKeyList value = null;
			if (_fieldKeyValues.TryGetValue(key, out value))
			{
				return value;
			}
			return null;
		}

		/// <summary>
		/// Flattens the field-key lists of one rule id; a missing id gives an empty list, while
		/// GetGroupRuleList returns null.
		/// </summary>
		public List<GroupDataRule> GetGroupFiledRules(string ruleId)
		{
			GroupDataRuleFieldKeyList value = null;
			if (_fieldKeyValues.TryGetValue(ruleId, out value))
			{
				List<GroupDataRule> allDataRules = value.GetAllDataRules();
				return allDataRules;
			}
			return new List<GroupDataRule>();
		}

		/// <summary>
		/// Reads the flat index, so it also returns rules with an empty GroupFieldKey that the
		/// field-key lists skipped.
		/// </summary>
		public List<GroupDataRule> GetAllRuleList()
		{
			List<GroupDataRule> list = new List<GroupDataRule>();
			foreach (KeyValuePair<string, List<GroupDataRule>> keyValue in _keyValues)
			{
				List<GroupDataRule> value = keyValue.Value;
				list.AddRange(value);
			}
			return list;
		}

		public List<GroupDataRule> GetGroupRuleList(string key)
		{
			GroupDataRuleFieldKeyList value = null;
			if (_fieldKeyValues.TryGetValue(key, out value))
			{
				return value.GetAllDataRules();
			}
			return null;
		}

		public Dictionary<string, List<GroupDataRule>> GetKeyValues()
		{
			return _keyValues;
		}

		public Dictionary<string, GroupDataRuleFieldKeyList> GetFieldKeyValues()
		{
			return _fieldKeyValues;
		}

		public void AddGroupDataRule(GroupDataRule groupDataRule)
		{
			if (groupDataRule == null)
			{
				return;
			}
			// A null DataRuleId is stored under the empty-string key.
			string key = groupDataRule.DataRuleId ?? string.Empty;
			GroupDataRuleFieldKeyList value = null;
			if (!_fieldKeyValues.TryGetValue(key, out value))
			{
				value = new GroupDataRuleFieldKeyList();
				_fieldKeyValues.Add(key, value);
			}
			value.AddGroupDataRule(groupDataRule);
			// The flat index gets the rule even when the inner list skipped it for an empty field
			// key.
			Add(key, groupDataRule);
		}

		/// <summary>
		/// Rules go under the given ruleId and are not checked against their own DataRuleId; a null
		/// or empty list returns before any key is created.
		/// </summary>
		public void AddGroupDataRules(string ruleId, List<GroupDataRule> groupDataRules)
		{
			if (groupDataRules == null || groupDataRules.Count == 0)
			{
				return;
			}
			string key = ruleId;
			GroupDataRuleFieldKeyList value = null;
			if (!_fieldKeyValues.TryGetValue(key, out value))
			{
				value = new GroupDataRuleFieldKeyList();
				_fieldKeyValues.Add(key, value);
			}
			value.AddGroupDataRule(groupDataRules);
			AddRange(key, groupDataRules);
		}

		public void AddGroupDataRules(List<GroupDataRule> groupDataRules)
		{
			if (groupDataRules == null || groupDataRules.Count == 0)
			{
				return;
			}
			foreach (GroupDataRule groupDataRule in groupDataRules)
			{
				AddGroupDataRule(groupDataRule);
			}
		}

		/// <summary>
		/// Writes only the flat index, so rules added directly here are not seen by the field-key
		/// lookups or the count methods.
		/// </summary>
		public void Add(string ruleId, GroupDataRule groupDataRule)
		{
			List<GroupDataRule> value = null;
			if (!_keyValues.TryGetValue(ruleId, out value))
			{
				value = new List<GroupDataRule>();
				_keyValues.Add(ruleId, value);
			}
			value.Add(groupDataRule);
		}

		public void AddRange(string ruleId, List<GroupDataRule> groupDataRules)
		{
			List<GroupDataRule> value = null;
			if (!_keyValues.TryGetValue(ruleId, out value))
			{
				value = new List<GroupDataRule>();
				_keyValues.Add(ruleId, value);
			}
			value.AddRange(groupDataRules);
		}

		/// <summary>
		/// Empties both entries but keeps their keys, so IsExists still returns true and
		/// GetFieldKeyMaxCount sees this id with zero keys.
		/// </summary>
		public void Remove(string ruleId)
		{
			GroupDataRuleFieldKeyList value = null;
			if (_fieldKeyValues.TryGetValue(ruleId, out value))
			{
				value.Clear();
			}
			List<GroupDataRule> cachedRules = null;
			if (_keyValues.TryGetValue(ruleId, out cachedRules))
			{
				cachedRules.Clear();
			}
		}

		public void Clear()
		{
			foreach (KeyValuePair<string, GroupDataRuleFieldKeyList> fieldKeyValue in _fieldKeyValues)
			{
				fieldKeyValue.Value.Clear();
			}
			_fieldKeyValues.Clear();
			_keyValues.Clear();
		}

		/// <summary>
		/// Checks only key presence in the flat index, ignoring case, even when its list is empty
		/// after Remove.
		/// </summary>
		public bool IsExists(string ruleId)
		{
			List<GroupDataRule> value = null;
			if (_keyValues.TryGetValue(ruleId, out value))
			{
				return true;
			}
			return false;
		}
	}
}
