/*
 * Wraps a bill numbering rule stored as a DynamicObject and exposes its fields as typed properties
 * and its entries as BillCodeRuleEntry views. Each property reads or writes the underlying
 * DataEntity by key and turns missing values into empty strings, false or zero. Reference setters
 * keep the matching "_Id" key in step. The entry collection view is created on first use and is
 * shared by RuleEntryList, the lookups and the add, insert and remove methods, and IsDirty checks
 * entries only once that view exists. BillNoInfo is a plain holder of bill number data with
 * defaults set in its constructor. BillCodeRuleEntry wraps one entry row the same way the rule
 * wraps its header.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Kingdee.BOS.Orm.DataEntity;
using System.Data;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Util;

namespace Kingdee.BOS.Core.Metadata.FormElement
{
    /// <summary>单据规则类
    /// 
    /// </summary>
    [Serializable]
    public class BillCodeRule : DynamicObjectView
    {
        /// <summary>
        /// Filled on the first read of RuleEntryList or on the first entry lookup below.
        /// </summary>
        private DynamicObjectViewCollection<BillCodeRuleEntry> _entryList;
        /// <summary>单据规则类隐式转换器
        /// 
        /// </summary>
        /// <param name="obj">动态对象</param>
        /// <returns>单据规则类</returns>
        public static implicit operator BillCodeRule(DynamicObject obj)
        {
            // Lets a DynamicObject be used wherever a BillCodeRule is expected; each conversion
            // creates a new wrapper, so the cached entry view is not shared between conversions of
            // the same object.
            return new BillCodeRule(obj);
        }
        /// <summary>单据规则类构造器
        /// 
        /// </summary>
        /// <param name="obj">动态对象</param>
        public BillCodeRule(DynamicObject obj)
            : base(obj)
        {
        }
        /// <summary>获取单据单据规则类实体集合
        /// 
        /// </summary>
        /// <returns>单据单据规则类实体集合</returns>
        public List<BillCodeRuleEntry> RuleEntryList
        {
            get
            {
                // The view wraps the "BillCodeRuleEntry" collection of the data entity; if that
                // key holds something other than a DynamicObjectCollection, the as cast hands null
                // to the view.
                if (_entryList == null)
                {
                    _entryList = new DynamicObjectViewCollection<BillCodeRuleEntry>(this.DataEntity["BillCodeRuleEntry"] as DynamicObjectCollection);
                }
                // Each read returns a new list sorted by Seq, so adding to or removing from the
                // returned list does not change the rule; AddRuleEntry, InsertRuleEntry and
                // RemoveRuleEntry change the shared view instead.
                return _entryList.OrderBy(e => e.Seq).ToList();
            }
        }
        /// <summary>主键信息
        /// 
        /// </summary>
        public string Id
        {
            get
            {
                // A missing id reads as an empty string, and ToString turns an id of any stored
                // type into text.
                if (this.DataEntity["Id"] != null)
                {
                    return this.DataEntity["Id"].ToString();
                }
                return "";
            }
            set
            {
                // The value is stored as given, so assigning null stores null, and the getter then
                // returns an empty string.
                this.DataEntity["Id"] = value;
            }
        }
        /// <summary>规则名称
        /// 
        /// </summary>
        public LocaleValue Name
        {
            get
            {
                // The as cast returns null when the stored value is missing or is not a
                // LocaleValue.
                return this.DataEntity["Name"] as LocaleValue;
            }
            set
            {
                this.DataEntity["Name"] = value;
            }
        }
        /// <summary>描述
        /// 
        /// </summary>
        public LocaleValue Description
        {
            get
            {
                return this.DataEntity["Description"] as LocaleValue;
            }
            set
            {
                this.DataEntity["Description"] = value;
            }
        }
        /// <summary>单据类型
        /// 
        /// </summary>
        public string BillFormID
        {
            get
            {
                if (this.DataEntity["BillFormID"] != null)
                {
                    return this.DataEntity["BillFormID"].ToString();
                }
                return "";
            }
            set
            {
                this.DataEntity["BillFormID"] = value;
            }
        }
        /// <summary>新开分配模拟展示
        /// 
        /// </summary>
        public bool NewSimulation
        {
            get
            {
                // The boolean getters share one pattern: a missing value is false, and anything
                // else goes through Convert.ToBoolean, so a stored 1 reads as true and a string
                // other than "true" or "false" throws FormatException.
                return this.DataEntity["NewSimulation"] != null && Convert.ToBoolean(this.DataEntity["NewSimulation"]);
            }
            set
            {
                this.DataEntity["NewSimulation"] = value;
            }
        }
        /// <summary>允许调整号码
        /// 
        /// </summary>
        public bool AllowAdjust
        {
            get
            {
                return this.DataEntity["AllowAdjust"] != null && Convert.ToBoolean(this.DataEntity["AllowAdjust"]);
            }
            set
            {
                this.DataEntity["AllowAdjust"] = value;
            }
        }
        /// <summary>默认规则
        /// 
        /// </summary>
        public bool IsDefault
        {
            get
            {
                return this.DataEntity["IsDefault"] != null && Convert.ToBoolean(this.DataEntity["IsDefault"]);
            }
            set
            {
                this.DataEntity["IsDefault"] = value;
            }
        }
        /// <summary>允许补号
        /// 
        /// </summary>
        public bool IsRepairBillNo
        {
            get
            {
                return this.DataEntity["IsRepairBillNo"] != null && Convert.ToBoolean(this.DataEntity["IsRepairBillNo"]);
            }
            set
            {
                this.DataEntity["IsRepairBillNo"] = value;
            }
        }
        /// <summary>自动补号
        /// 
        /// </summary>
        public bool IsAutoBillNo
        {
            get
            {
                return this.DataEntity["IsAutoBillNo"] != null && Convert.ToBoolean(this.DataEntity["IsAutoBillNo"]);
            }
            set
            {
                this.DataEntity["IsAutoBillNo"] = value;
            }
        }
        /// <summary>版本号
        /// 
        /// </summary>
        public string Version
        {
            get
            {
                if (this.DataEntity["Version"] != null)
                {
                    return this.DataEntity["Version"].ToString();
                }
                return string.Empty;
            }
            set
            {
                this.DataEntity["Version"] = value;
            }
        }
        /// <summary>固定长度
        /// 
        /// </summary>
        public bool IsConstLen
        {
            get
            {
                return this.DataEntity["IsConstLen"] != null && Convert.ToBoolean(this.DataEntity["IsConstLen"]);
            }
            set
            {
                this.DataEntity["IsConstLen"] = value;
            }
        }
        /// <summary>保留原流水码长度
        /// 
        /// </summary>
        public bool AddLenWithCodeBy
        {
            get
            {
                // Stored under "FAddLenWithCodeBy", not under the property name;
                // IsClearRepairPool, CtrlType and InitialFlowLen likewise use keys starting with
                // "F".
                return this.DataEntity["FAddLenWithCodeBy"] != null && Convert.ToBoolean(this.DataEntity["FAddLenWithCodeBy"]);
            }
            set
            {
                this.DataEntity["FAddLenWithCodeBy"] = value;
            }
        }
        /// <summary>清除号码池
        /// 
        /// </summary>
        public bool IsClearRepairPool
        {
            get
            {
                return this.DataEntity["FIsClearRepairPool"] != null && Convert.ToBoolean(this.DataEntity["FIsClearRepairPool"]);
            }
            set
            {
                this.DataEntity["FIsClearRepairPool"] = value;
            }
        }
        /// <summary>管控类型
        /// 
        /// </summary>
        public string CtrlType
        {
            get
            {
                if (this.DataEntity["FCtrlType"] != null)
                {
                    return this.DataEntity["FCtrlType"].ToString();
                }
                return string.Empty;
            }
            set
            {
                this.DataEntity["FCtrlType"] = value;
            }
        }
        /// <summary>系统管控
        /// 
        /// </summary>
        public bool IsSysPreSet
        {
            get
            {
                return this.DataEntity["IsSysPreSet"] != null && Convert.ToBoolean(this.DataEntity["IsSysPreSet"]);
            }
            set
            {
                this.DataEntity["IsSysPreSet"] = value;
            }
        }
        /// <summary>初始流水码长度
        /// 
        /// </summary>
        public short InitialFlowLen
        {
            get
            {
                if (this.DataEntity["FInitialFlowLen"] != null)
                {
                    // Convert.ToInt16 throws OverflowException for stored values outside -32768 to
                    // 32767.
                    return Convert.ToInt16(this.DataEntity["FInitialFlowLen"]);
                }
                return 0;
            }
            set
            {
                this.DataEntity["FInitialFlowLen"] = value;
            }
        }
        /// <summary>创建日期
        /// 
        /// </summary>
        public DateTime CreateDate
        {
            get
            {
                // Convert.ToDateTime turns a null value into DateTime.MinValue, so an unset
                // creation date reads as that value instead of failing.
                return Convert.ToDateTime(this.DataEntity["CreateDate"]);
            }
            set
            {
                this.DataEntity["CreateDate"] = value;
            }
        }
        /// <summary>修改日期
        /// 
        /// </summary>
        public DateTime ModifyDate
        {
            get
            {
                return Convert.ToDateTime(this.DataEntity["ModifyDate"]);
            }
            set
            {
                this.DataEntity["ModifyDate"] = value;
            }
        }
        /// <summary>创建人
        /// 
        /// </summary>
        public DynamicObject CreatorID
        {
            get
            {
                return this.DataEntity["CreatorID"] as DynamicObject;
            }
            set
            {
                // The referenced object and its "CreatorID_Id" key are written together; clearing
                // the reference stores 0 as the id.
                this.DataEntity["CreatorID"] = value;
                if (value != null)
                {
                    this.DataEntity["CreatorID_Id"] = value["Id"];
                }
                else
                {
                    this.DataEntity["CreatorID_Id"] = 0;
                }
            }
        }
        /// <summary>修改人
        /// 
        /// </summary>
        public DynamicObject ModifierID
        {
            get
            {
                return this.DataEntity["ModifierID"] as DynamicObject;
            }
            set
            {
                // Same pairing as CreatorID: the object and "ModifierID_Id" change together, with
                // 0 when cleared.
                this.DataEntity["ModifierID"] = value;
                if (value != null)
                {
                    this.DataEntity["ModifierID_Id"] = value["Id"];
                }
                else
                {
                    this.DataEntity["ModifierID_Id"] = 0;
                }
            }
        }
        /// <summary>单据状态
        /// 
        /// </summary>
        public string DocumentStatus
        {
            get
            {
                if (this.DataEntity["DocumentStatus"] != null)
                {
                    return this.DataEntity["DocumentStatus"].ToString();
                }
                return "";
            }
            set
            {
                this.DataEntity["DocumentStatus"] = value;
            }
        }
        /// <summary>审核日期
        /// 
        /// </summary>
        public DateTime AuditDate
        {
            get
            {
                // Like the other non-nullable dates, a missing audit date reads as
                // DateTime.MinValue.
                return Convert.ToDateTime(this.DataEntity["AuditDate"]);
            }
            set
            {
                this.DataEntity["AuditDate"] = value;
            }
        }
        /// <summary>审核人
        /// 
        /// </summary>
        public DynamicObject AuditorID
        {
            get
            {
                if (this.DataEntity["AuditorID"] != null)
                {
                    return this.DataEntity["AuditorID"] as DynamicObject;
                }
                return null;
            }
            set
            {
                // The auditor reference and "AuditorID_Id" are set together in the same way as the
                // creator.
                this.DataEntity["AuditorID"] = value;
                if (value != null)
                {
                    this.DataEntity["AuditorID_Id"] = value["Id"];
                }
                else
                {
                    this.DataEntity["AuditorID_Id"] = 0;
                }
            }
        }
        /// <summary>禁用状态
        /// 
        /// </summary>
        public string ForbidStatus
        {
            get
            {
                if (this.DataEntity["ForbidStatus"] != null)
                {
                    return this.DataEntity["ForbidStatus"].ToString();
                }
                return "";
            }
            set
            {
                this.DataEntity["ForbidStatus"] = value;
            }
        }
        /// <summary>禁用日期
        /// 
        /// </summary>
        public DateTime? ForbidDate
        {
            get
            {
                if (this.DataEntity["ForbidDate"] != null)
                {
                    // Unlike the other dates, a missing forbid date is returned as null rather
                    // than DateTime.MinValue.
                    return Convert.ToDateTime(this.DataEntity["ForbidDate"]);
                }
                return null;
            }
            set
            {
                this.DataEntity["ForbidDate"] = value;
            }
        }
        /// <summary>禁用人
        /// 
        /// </summary>
        public DynamicObject ForbidderID
        {
            get
            {
                return this.DataEntity["ForbidderID"] as DynamicObject;
            }
            set
            {
                this.DataEntity["ForbidderID"] = value;
                if (value != null)
                {
                    this.DataEntity["ForbidderID_Id"] = value["Id"];
                }
                else
                {
                    this.DataEntity["ForbidderID_Id"] = 0;
                }
            }
        }
        /// <summary>
        /// Changes to the creator, modifier, auditor and audit date alone do not make the rule
        /// dirty. Entries are checked only after the entry list has been loaded.
        /// </summary>
        public bool IsDirty
        {
            get
            {
                // Walks the properties that the data entity state reports as dirty and returns
                // true on the first one outside the four bookkeeping names.
                foreach (IDataEntityProperty prop in this.DataEntity.DataEntityState.GetDirtyProperties())
                {
                    if (prop.Name.Equals("CreatorID") || prop.Name.Equals("ModifierID") || prop.Name.Equals("AuditorID") || prop.Name.Equals("AuditDate")) continue;
                    return true;
                }
                if (_entryList != null)
                {
                    // Each loaded entry is judged by its own DataEntityDirty flag, and the first
                    // dirty entry ends the check.
                    foreach (BillCodeRuleEntry entry in _entryList)
                    {
                        if (entry.DataEntity.DataEntityState.DataEntityDirty)
                        {
                            return true;
                        }
                    }
                }
                return false;
            }
        }
        public bool AddRuleEntry(BillCodeRuleEntry newEntry)
        {
            bool reValue = false;
            // GetRuleEntry loads the entry view first, so _entryList is set before Add runs. An
            // entry whose Seq is already taken is refused; for example, with entries at Seq 1 and
            // 2, adding an entry with Seq 2 returns false and leaves the list unchanged.
            if (this.GetRuleEntry(newEntry.Seq) == null)
            {
                this._entryList.Add(newEntry);
                reValue = true;
            }
            return reValue;
        }
        public bool InsertRuleEntry(int index, BillCodeRuleEntry newEntry)
        {
            bool reValue = false;
            if (this.GetRuleEntry(newEntry.Seq) == null)
            {
                // index is a position in the underlying collection, not in Seq order;
                // RuleEntryList re-sorts by Seq on every read, so the index does not change the
                // order it returns.
                this._entryList.Insert(index, newEntry);
                reValue = true;
            }
            return reValue;
        }
        public bool RemoveRuleEntry(BillCodeRuleEntry ruleEntry)
        {
            bool reValue = false;
            // The presence check is by Seq, while Remove takes the given instance, so the result
            // tells whether an entry with that Seq was found.
            if (this.GetRuleEntry(ruleEntry.Seq) != null)
            {
                this._entryList.Remove(ruleEntry);
                reValue = true;
            }
            return reValue;
        }
        /// <summary>
        /// Creates the view the same way as the RuleEntryList getter, but returns the unsorted view
        /// itself so the methods above can change it.
        /// </summary>
        private DynamicObjectViewCollection<BillCodeRuleEntry> EnsureEntryList()
        {
            if (_entryList == null)
            {
                _entryList = new DynamicObjectViewCollection<BillCodeRuleEntry>(this.DataEntity["BillCodeRuleEntry"] as DynamicObjectCollection);
            }
            return _entryList;
        }
        public BillCodeRuleEntry GetRuleEntry(string entryID)
        {
            // EntryId never returns null, so a null entryID matches nothing; the first match in
            // collection order is returned, or null.
            return this.EnsureEntryList().Where(p => p.EntryId.Equals(entryID)).FirstOrDefault();
        }
        public BillCodeRuleEntry GetRuleEntry(int entrySeq)
        {
            // Searches in collection order, not Seq order; if several entries share a Seq, only
            // the first one is returned.
            return this.EnsureEntryList().Where(p => p.Seq == entrySeq).FirstOrDefault();
        }
        public BillCodeRuleEntry GetFlowEntry()
        {
            // Returns the first entry in Seq order whose ProjectType is 16, or null when no entry
            // has that type.
            return this.RuleEntryList.Where(p => p.ProjectType == 16).FirstOrDefault();
        }
    }
    /// <summary>单据编号
    /// 
    /// </summary>
    [Serializable]
    public class BillNoInfo
    {
        /// <summary>空提示
        /// 
        /// </summary>
        public string EmptyTip { get; set; }
        /// <summary>编号
        /// 
        /// </summary>
        public string BillNo { get; set; }
        /// <summary>规则ID
        /// 
        /// </summary>
        public string RuleID { get; set; }
        /// <summary>状态
        /// 
        /// </summary>
        public int Status { get; set; }
        /// <summary>自动补号
        /// 
        /// </summary>
        public bool IsAutoRepair { get; set; }
        /// <summary>通过获取编码创建
        /// 
        /// </summary>
        public bool IsCreateByGetBillNo { get; set; }
        /// <summary>单据编号构造器
        /// 
        /// </summary>
        public BillNoInfo()
        {
            // Starts with empty strings, Status 1 and both flags off, so a new instance has no
            // null strings.
            this.EmptyTip = string.Empty;
            this.RuleID = string.Empty;
            this.BillNo = string.Empty;
            this.Status = 1;
            this.IsAutoRepair = false;
            this.IsCreateByGetBillNo = false;
        }
    }
    /// <summary>单据规则类
    /// 
    /// </summary>
    [Serializable]
    public class BillCodeRuleEntry : DynamicObjectView
    {
        /// <summary>单据规则类隐式转换器
        /// 
        /// </summary>
        /// <param name="obj">动态对象</param>
        /// <returns>单据规则类</returns>
        public static implicit operator BillCodeRuleEntry(DynamicObject obj)
        {
            // As with BillCodeRule, each conversion creates a new view over the given row.
            return new BillCodeRuleEntry(obj);
        }
        /// <summary>单据规则类构造器
        /// 
        /// </summary>
        /// <param name="obj">动态对象</param>
        public BillCodeRuleEntry(DynamicObject obj)
            : base(obj)
        {
        }
        /// <summary>ID
        /// 
        /// </summary>
        public string EntryId
        {
            get
            {
                // Entry ids are stored under "Id", the same key the rule header uses for its own
                // id.
                if (this.DataEntity["Id"] != null)
                {
                    return this.DataEntity["Id"].ToString();
                }
                return "";
            }
            set
            {
                this.DataEntity["Id"] = value;
            }
        }
        /// <summary>序号
        /// 
        /// </summary>
        public short Seq
        {
            get
            {
                if (this.DataEntity["Seq"] != null)
                {
                    // Seq is the key used by the rule's add, insert, remove and lookup methods and
                    // the sort key of RuleEntryList; a missing value reads as 0.
                    return Convert.ToInt16(this.DataEntity["Seq"]);
                }
                return 0;
            }
            set
            {
                this.DataEntity["Seq"] = value;
            }
        }
        /// <summary>项目类别
        /// 
        /// </summary>
        public int ProjectType
        {
            get
            {
                if (this.DataEntity["ProjectType"] != null)
                {
                    // A missing type reads as 0; GetFlowEntry selects entries by this value.
                    return Convert.ToInt32(this.DataEntity["ProjectType"]);
                }
                return 0;
            }
            set
            {
                this.DataEntity["ProjectType"] = value;
            }
        }
        /// <summary>项目ID
        /// 
        /// </summary>
        public string ProjectID
        {
            get
            {
                if (this.DataEntity["ProjectID"] != null)
                {
                    return this.DataEntity["ProjectID"].ToString();
                }
                return "";
            }
            set
            {
                this.DataEntity["ProjectID"] = value;
            }
        }
        /// <summary>项目长度
        /// 
        /// </summary>
        public short Length
        {
            get
            {
                if (this.DataEntity["Length"] != null)
                {
                    // As with Seq, Convert.ToInt16 throws OverflowException for stored lengths
                    // outside the short range.
                    return Convert.ToInt16(this.DataEntity["Length"]);
                }
                return 0;
            }
            set
            {
                this.DataEntity["Length"] = value;
            }
        }
        /// <summary>截取方式   ---1从左截取 ．0表示从右截取
        /// 
        /// </summary>
        public bool CutStyle
        {
            get
            {
                // A missing value reads as false, which the summary maps to cutting from the
                // right.
                return this.DataEntity["CutStyle"] != null && Convert.ToBoolean(this.DataEntity["CutStyle"]);
            }
            set
            {
                this.DataEntity["CutStyle"] = value;
            }
        }
        /// <summary>连接符号
        /// 
        /// </summary>
        public string Seperator
        {
            get
            {
                if (this.DataEntity["Seperator"] != null)
                {
                    return this.DataEntity["Seperator"].ToString();
                }
                return "";
            }
            set
            {
                this.DataEntity["Seperator"] = value;
            }
        }
        /// <summary>格式字符串
        /// 
        /// </summary>
        public string Format
        {
            get
            {
                if (this.DataEntity["Format"] != null)
                {
                    return this.DataEntity["Format"].ToString();
                }
                return "";
            }
            set
            {
                this.DataEntity["Format"] = value;
            }
        }
        /// <summary>添加字符
        /// 
        /// </summary>
        public string AddChar
        {
            get
            {
                if (this.DataEntity["AddChar"] != null)
                {
                    return this.DataEntity["AddChar"].ToString();
                }
                return "";
            }
            set
            {
                this.DataEntity["AddChar"] = value;
            }
        }
        /// <summary>替换字符
        /// 
        /// </summary>
        public string ReChar
        {
            get
            {
                if (this.DataEntity["ReChar"] != null)
                {
                    return this.DataEntity["ReChar"].ToString();
                }
                return "";
            }
            set
            {
                this.DataEntity["ReChar"] = value;
            }
        }
        /// <summary>1左边．0右边
        /// 
        /// </summary>
        public bool AddStyle
        {
            get
            {
                // A missing value reads as false, the right-hand choice in the summary.
                return this.DataEntity["AddStyle"] != null && Convert.ToBoolean(this.DataEntity["AddStyle"]);
            }
            set
            {
                this.DataEntity["AddStyle"] = value;
            }
        }
        /// <summary>项目属性
        /// 
        /// </summary>
        public short ProjectProperty
        {
            get
            {
                // Unlike the other numeric getters, this one checks IsNullOrEmptyOrWhiteSpace
                // before Convert.ToInt16 instead of making a plain null check.
                if (!this.DataEntity["ProjectProperty"].IsNullOrEmptyOrWhiteSpace())
                {
                    return Convert.ToInt16(this.DataEntity["ProjectProperty"]);
                }
                return 0;
            }
            set
            {
                this.DataEntity["ProjectProperty"] = value;
            }
        }
        /// <summary>项目值
        /// 
        /// </summary>
        public string ProjectValue
        {
            get
            {
                if (this.DataEntity["ProjectValue"] != null)
                {
                    return this.DataEntity["ProjectValue"].ToString();
                }
                return "";
            }
            set
            {
                this.DataEntity["ProjectValue"] = value;
            }
        }
        /// <summary>种子
        /// 
        /// </summary>
        public decimal Seed
        {
            get
            {
                if (this.DataEntity["Seed"] != null)
                {
                    // Seed and Increment are read as decimal; Convert.ToDecimal throws
                    // FormatException for a stored string that is not a number.
                    return Convert.ToDecimal(this.DataEntity["Seed"]);
                }
                return 0;
            }
            set
            {
                this.DataEntity["Seed"] = value;
            }
        }
        /// <summary>增长量
        /// 
        /// </summary>
        public decimal Increment
        {
            get
            {
                if (this.DataEntity["Increment"] != null)
                {
                    return Convert.ToDecimal(this.DataEntity["Increment"]);
                }
                return 0;
            }
            set
            {
                this.DataEntity["Increment"] = value;
            }
        }
        /// <summary>流水号依据
        /// 
        /// </summary>
        public bool CodeOnlyBy
        {
            get
            {
                return this.DataEntity["CodeOnlyBy"] != null && Convert.ToBoolean(this.DataEntity["CodeOnlyBy"]);
            }
            set
            {
                this.DataEntity["CodeOnlyBy"] = value;
            }
        }
        /// <summary>生成过程
        /// 
        /// </summary>
        public bool CodeElement
        {
            get
            {
                return this.DataEntity["CodeElement"] != null && Convert.ToBoolean(this.DataEntity["CodeElement"]);
            }
            set
            {
                this.DataEntity["CodeElement"] = value;
            }
        }
    }
}
