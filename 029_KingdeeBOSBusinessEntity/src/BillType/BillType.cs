/*
 * Wraps a DynamicObject as a bill type record and exposes its fields through string-keyed reads
 * and writes on DataEntity, with fallbacks for missing values. Reference fields are written
 * together with a companion "_Id" key so the object and its id stay in step. The field-control
 * entries live in the entity's "BillTypeFieldControl" collection. A wrapper over that collection
 * is created lazily and cached in _fieldControlEntry, and the add, clear and remove helpers depend
 * on the FieldControlEntries getter having created it first. Copy wraps a copy of the entity in a
 * new instance.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Collections.Generic;

namespace Kingdee.BOS.BusinessEntity.BillType
{
    /// <summary>
    /// 单据类型对象
    /// </summary>
    [Serializable]
    public class BillType : DynamicObjectView
    {
        /// <summary>
        /// Lets any DynamicObject be used where a BillType is expected; each conversion creates a
        /// new wrapper with its own empty entry cache.
        /// </summary>
        public static implicit operator BillType(DynamicObject obj)
        {
            return new BillType(obj);
        }

        public BillType(DynamicObject obj) : base(obj) { }

        /// <summary>
        /// Cached view over the entity's entry collection; it stays null until FieldControlEntries
        /// is first read or set.
        /// </summary>
        private DynamicObjectViewCollection<BillTypeFieldControl> _fieldControlEntry = null;
        /// <summary>
        /// 变量控制
        /// </summary>
        public List<BillTypeFieldControl> FieldControlEntries
        {
            // Builds the wrapper on first use, then returns a List made by LINQ ToList. Adding to
            // or removing from the returned list therefore leaves the stored entries unchanged;
            // use the Add, Clear and Remove methods instead.
            get
            {
                if (_fieldControlEntry == null)
                {
                    _fieldControlEntry = new DynamicObjectViewCollection<BillTypeFieldControl>((DynamicObjectCollection)(DataEntity["BillTypeFieldControl"]));
                }
                return _fieldControlEntry.ToList<BillTypeFieldControl>();
            }
            set
            {
                // A null value only discards the cached wrapper; the entries in DataEntity are not
                // cleared and come back on the next get.
                if (value == null)
                {
                    _fieldControlEntry = null;
                    return;
                }
                if (_fieldControlEntry == null)
                {
                    _fieldControlEntry = new DynamicObjectViewCollection<BillTypeFieldControl>((DynamicObjectCollection)(DataEntity["BillTypeFieldControl"]));
                }
                // Replaces the wrapper's contents: it is cleared and each item is added in the
                // given order, so passing a list of two entries leaves exactly those two.
                _fieldControlEntry.Clear();
                foreach (var item in value)
                {
                    _fieldControlEntry.Add(item);
                }
            }
        }
        /// <summary>
        /// 内码
        /// </summary>
        public string Id
        {
            get
            {
                // A missing Id reads as an empty string rather than null.
                if (DataEntity["Id"] != null)
                {
                    return DataEntity["Id"].ToString();
                }

                return "";
            }
            set
            {
                DataEntity["Id"] = value;
            }
        }
        /// <summary>
        /// 编码
        /// </summary>
        public string Number
        {
            get
            {
                return DataEntity["Number"].ToString();
            }
            set
            {
                DataEntity["Number"] = value;
            }
        }
        /// <summary>
        /// 名称
        /// </summary>
        public LocaleValue Name
        {
            get
            {
                return DataEntity["Name"] as LocaleValue;
            }
            set
            {
                DataEntity["Name"] = value;
            }
        }
        /// <summary>
        /// 描述
        /// </summary>
        public LocaleValue Description
        {
            get
            {
                return DataEntity["Description"] as LocaleValue;
            }
            set
            {
                DataEntity["Description"] = value;
            }
        }
        /// <summary>
        /// 单据表单内码
        /// </summary>
        public DynamicObject BillFormID
        {
            get
            {
                if (DataEntity["BillFormID"] != null)
                {
                    return (DynamicObject)DataEntity["BillFormID"];
                }
                return null;
            }
            // Keeps BillFormID_Id in step with the reference: an object whose "Id" is "X" writes
            // "X", and null writes an empty string, unlike the user references below, which reset
            // their id to 0.
            set
            {
                DataEntity["BillFormID"] = value;
                if (value != null)
                {
                    DataEntity["BillFormID_Id"] = value["Id"];
                }
                else
                {
                    DataEntity["BillFormID_Id"] = "";
                }
            }
        }
        /// <summary>
        ///是否默认值类型
        /// </summary>
        public bool IsDefault
        {
            // A missing value reads as false; otherwise Convert.ToBoolean decides, so a stored
            // true or a non-zero number reads as true. The other flags in this class follow the
            // same rule.
            get
            {
                return DataEntity["IsDefault"] != null && Convert.ToBoolean(DataEntity["IsDefault"]);
            }
            set
            {
                DataEntity["IsDefault"] = value;
            }
        }
        /// <summary>
        /// 系统预置
        /// </summary>
        public bool IsSysPreSet
        {
            get
            {
                return DataEntity["IsSysPreSet"] != null && Convert.ToBoolean(DataEntity["IsSysPreSet"]);
            }
            set
            {
                DataEntity["IsSysPreSet"] = value;
            }
        }
        /// <summary>
        /// 编码规则
        /// </summary>
        public DynamicObject BillCodeRuleID
        {
            get
            {
                if (DataEntity["BillCodeRuleID"] != null)
                {
                    return (DynamicObject)DataEntity["BillCodeRuleID"];
                }
                return null;
            }
            set
            {
                // Same pairing as BillFormID: the companion key gets the referenced "Id", or an
                // empty string for null.
                DataEntity["BillCodeRuleID"] = value;
                if (value != null)
                {
                    DataEntity["BillCodeRuleID_Id"] = value["Id"];
                }
                else
                {
                    DataEntity["BillCodeRuleID_Id"] = "";
                }
            }
        }
        /// <summary>
        /// 检查打印次数
        /// </summary>
        public bool ControlPrintCount
        {
            get
            {
                return DataEntity["ControlPrintCount"] != null && Convert.ToBoolean(DataEntity["ControlPrintCount"]);
            }
            set
            {
                DataEntity["ControlPrintCount"] = value;
            }
        }
        /// <summary>
        /// 最高打印数
        /// </summary>
        public Int32 MaxPrintCount
        {
            // A missing value means 0; a stored number is converted with Convert.ToInt32.
            get
            {
                if (DataEntity["MaxPrintCount"] != null)
                {
                    return Convert.ToInt32(DataEntity["MaxPrintCount"]);
                }

                return 0;
            }
            set
            {
                DataEntity["MaxPrintCount"] = value;
            }
        }
        /// <summary>
        /// 审核后才能打印
        /// </summary>
        public bool PrintAfterAudit
        {
            get
            {
                return DataEntity["PrintAfterAudit"] != null && Convert.ToBoolean(DataEntity["PrintAfterAudit"]);
            }
            set
            {
                DataEntity["PrintAfterAudit"] = value;
            }
        }
        /// <summary>
        /// 创建时间
        /// </summary>
        public DateTime CreateDate
        {
            get
            {
                // Convert.ToDateTime returns DateTime.MinValue for null, so an unset date reads as
                // that value instead of failing. The modify, audit and forbid dates behave the
                // same way.
                return Convert.ToDateTime(DataEntity["CreateDate"]);
            }
            set
            {
                DataEntity["CreateDate"] = value;
            }
        }
        /// <summary>
        /// 最后修改日期
        /// </summary>
        public DateTime ModifyDate
        {
            get
            {
                return Convert.ToDateTime(DataEntity["ModifyDate"]);
            }
            set
            {
                DataEntity["ModifyDate"] = value;
            }
        }
        /// <summary>
        /// 创建人
        /// </summary>
        public DynamicObject CreatorID
        {
            get
            {
                // The stored key is "CreatorId", cased differently from the property name; the
                // lookup uses that exact key string.
                if (DataEntity["CreatorId"] != null)
                {
                    return (DynamicObject)DataEntity["CreatorId"];
                }
                return null;
            }
            set
            {
                // The companion CreatorId_Id gets the referenced "Id", or 0 for null; ModifierID,
                // AuditorID and ForbidderID follow the same pattern.
                DataEntity["CreatorId"] = value;
                if (value != null)
                {
                    DataEntity["CreatorId_Id"] = value["Id"];
                }
                else
                {
                    DataEntity["CreatorId_Id"] = 0;
                }
            }
        }
        /// <summary>
        /// 最后修改人
        /// </summary>
        public DynamicObject ModifierID
        {
            get
            {
                if (DataEntity["ModifierId"] != null)
                {
                    return (DynamicObject)DataEntity["ModifierId"];
                }
                return null;
            }
            set
            {
                DataEntity["ModifierId"] = value;
                if (value != null)
                {
                    DataEntity["ModifierId_Id"] = value["Id"];
                }
                else
                {
                    DataEntity["ModifierId_Id"] = 0;
                }
            }
        }
        /// <summary>
        /// 审核状态
        /// </summary>
        public string DocumentStatus
        {
            get
            {
                // A missing status reads as an empty string; ForbidStatus does the same.
                if (DataEntity["DocumentStatus"] != null)
                {
                    return DataEntity["DocumentStatus"].ToString();
                }
                return "";
            }
            set
            {
                DataEntity["DocumentStatus"] = value;
            }
        }
        /// <summary>
        /// 禁用状态
        /// </summary>
        public string ForbidStatus
        {
            get
            {
                if (DataEntity["ForbidStatus"] != null)
                {
                    return DataEntity["ForbidStatus"].ToString();
                }
                return "";
            }
            set
            {
                DataEntity["ForbidStatus"] = value;
            }
        }
        /// <summary>
        /// 审核日期
        /// </summary>
        public DateTime AuditDate
        {
            get
            {
                return Convert.ToDateTime(DataEntity["AuditDate"]);
            }
            set
            {
                DataEntity["AuditDate"] = value;
            }
        }
        /// <summary>
        /// 禁用日期
        /// </summary>
        public DateTime ForbidDate
        {
            get
            {
                return Convert.ToDateTime(DataEntity["ForbidDate"]);
            }
            set
            {
                DataEntity["ForbidDate"] = value;
            }
        }
        /// <summary>
        /// 审核人
        /// </summary>
        public DynamicObject AuditorID
        {
            get
            {
                if (DataEntity["AuditorID"] != null)
                {
                    return (DynamicObject)DataEntity["AuditorID"];
                }
                return null;
            }
            set
            {
                DataEntity["AuditorID"] = value;
                if (value != null)
                {
                    DataEntity["AuditorID_Id"] = value["Id"];
                }
                else
                {
                    DataEntity["AuditorID_Id"] = 0;
                }
            }
        }
        /// <summary>
        /// 禁用人
        /// </summary>
        public DynamicObject ForbidderID
        {
            get
            {
                if (DataEntity["ForbidderID"] != null)
                {
                    return (DynamicObject)DataEntity["ForbidderID"];
                }
                return null;
            }
            set
            {
                DataEntity["ForbidderID"] = value;
                if (value != null)
                {
                    DataEntity["ForbidderID_Id"] = value["Id"];
                }
                else
                {
                    DataEntity["ForbidderID_Id"] = 0;
                }
            }
        }
        /// <summary>
        /// 根据key获取变量控制节点信息
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public BillTypeFieldControl GetFieldControlByKey(string key)
        {
            // Searches a fresh copy of the entries for the first one whose FieldKey matches
            // exactly, using case-sensitive ordinal equality, and returns null when none match.
            // FieldKey never yields null, so the comparison cannot fail on an entry that has no
            // key stored.
            return FieldControlEntries.Where(p => p.FieldKey.Equals(key)).FirstOrDefault();
        }
        /// <summary>
        /// 添加变量控制节点
        /// </summary>
        /// <param name="fieldControl"></param>
        public void AddFieldControlEntry(BillTypeFieldControl fieldControl)
        {
            // Reading the entries through GetFieldControlByKey also creates _fieldControlEntry, so
            // the Add below has a wrapper even on a fresh instance.
            BillTypeFieldControl item = GetFieldControlByKey(fieldControl.FieldKey);
            // An entry whose key is already present is skipped silently: adding a second entry
            // with key "F" leaves the first one in place.
            if (item == null)
            {
                _fieldControlEntry.Add(fieldControl);
            }
        }
        /// <summary>
        /// 清空所有变量控制节点
        /// </summary>
        public void ClearFieldControlEntry()
        {
            // Evaluating the getter here builds the cached wrapper, if needed, before Clear is
            // called on it.
            if (FieldControlEntries != null)
            {
                _fieldControlEntry.Clear();
            }
        }
        /// <summary>
        /// 删除变量控制节点
        /// </summary>
        /// <param name="index"></param>
        public void RemoveFieldControlEntry(int index)
        {
            // Acts only on indexes below the current count: with three entries, index 2 removes
            // the last one and index 3 does nothing. Each FieldControlEntries read builds a new
            // list, so this condition builds two.
            if (FieldControlEntries != null && FieldControlEntries.Count > index)
            {
                _fieldControlEntry.RemoveAt(index);
            }
        }
        /// <summary>
        /// 复制对象
        /// </summary>
        /// <returns></returns>
        public BillType Copy()
        {
            // The cached entry wrapper is not carried over; the new instance builds its own from
            // the copied entity on first access.
            object _copy = Kingdee.BOS.Util.ObjectUtils.CreateCopy(this.DataEntity);
            return new BillType((DynamicObject)_copy);
        }
    }
}
