/*
 * Maps a bill code rule between this serializable object and an ORM DynamicObject. SetValue copies
 * the header fields out of a loaded DynamicObject. BuildDynamicObject writes them back and also
 * turns each CodeRuleEntry in RuleEntryList into a row of the "BillCodeRuleEntry" collection. Both
 * methods call the base implementation first, so the base class handles its shared data before the
 * rule's own keys are read or written. BillCodeRuleCollection only gathers several rules in one
 * list.
 */
using System;
using System.Collections.Generic;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
namespace Kingdee.BOS.Core.Metadata.PreInsertData
{
    /// <summary>
    /// 单据编码
    /// 2013-09-12
    /// </summary>
    [Serializable]
    public class BillCodeRuleObject : AbstractPreInsertData
    {
        /// <summary>
        /// Creating the list here keeps RuleEntryList non-null, so Add calls and the foreach in
        /// BuildDynamicObject work on a fresh object.
        /// </summary>
        public BillCodeRuleObject()
        {
            this.RuleEntryList = new List<CodeRuleEntry>();
        }

        /// <summary>
        /// List order is kept: BuildDynamicObject appends the entry rows in this same order.
        /// </summary>
        [CollectionProperty]
        public List<CodeRuleEntry> RuleEntryList { get; set; }

        [SimpleProperty]
        public LocaleValue Name { get; set; }

        /// <summary>
        /// 描述
        /// </summary>
        [SimpleProperty]
        public LocaleValue Description { get; set; }

        /// <summary>
        /// 单据类型
        /// </summary>
        [SimpleProperty]
        public string BillFormID { get; set; }

        [SimpleProperty]
        public bool NewSimulation { get; set; }

        [SimpleProperty]
        public bool AllowAdjust { get; set; }

        [SimpleProperty]
        public bool IsDefault { get; set; }

        [SimpleProperty]
        public bool IsSysPreSet { get; set; }

        [SimpleProperty]
        public bool IsRepairBillNo { get; set; }

        [SimpleProperty]
        public bool IsAutoBillNo { get; set; }

        [SimpleProperty]
        public bool IsConstLen { get; set; }
        [SimpleProperty]
        public bool AddLenWithCodeBy { get; set; }
        [SimpleProperty]
        public string Version { get; set; }
        [SimpleProperty]
        public Int16 InitialFlowLen { get; set; }

        [SimpleProperty]
        public int CreatorID { get; set; }

        [SimpleProperty]
        public DateTime CreateDate { get; set; }

        [SimpleProperty]
        public int ModifierID { get; set; }

        [SimpleProperty]
        public DateTime ModifyDate { get; set; }

        [SimpleProperty]
        public string DocumentStatus { get; set; }

        [SimpleProperty]
        public int AuditorID { get; set; }

        [SimpleProperty]
        public DateTime? AuditDate { get; set; }

        [SimpleProperty]
        public string ForbidStatus { get; set; }

        [SimpleProperty]
        public int ForbidderID { get; set; }

        [SimpleProperty]
        public DateTime? ForbidDate { get; set; }
        /// <summary>
        /// 映射的动态对象是否有修改
        /// </summary>
        [SimpleProperty]
        public bool IsDirty { get; set; }
        /// <summary>
        /// Reads only the keys assigned below. Name, Description, RuleEntryList and the other
        /// properties keep whatever values they already held.
        /// </summary>
        public override void SetValue(DynamicObject dynamicObject)
        {
            base.SetValue(dynamicObject);

            // ToString throws on a null value, so "Id", "BillFormId", "DocumentStatus" and
            // "ForbidStatus" must be present and non-null; the Convert calls below accept null.
            this.Id = dynamicObject["Id"].ToString();

            this.BillFormID = dynamicObject["BillFormId"].ToString();

            // Convert.ToBoolean turns a null value into false, so a missing flag reads as off.
            this.NewSimulation = Convert.ToBoolean(dynamicObject["NewSimulation"]);
            this.AllowAdjust = Convert.ToBoolean(dynamicObject["AllowAdjust"]);

            this.IsDefault = Convert.ToBoolean(dynamicObject["IsDefault"]);

            this.IsSysPreSet = Convert.ToBoolean(dynamicObject["IsSysPreSet"]);

            this.IsRepairBillNo = Convert.ToBoolean(dynamicObject["IsRepairBillNo"]);

            // The creator id is read from the "CreatorId_Id" key, not "CreatorId"; the modifier,
            // auditor and forbidder ids follow the same pattern, and a null id becomes 0.
            this.CreatorID = Convert.ToInt32(dynamicObject["CreatorId_Id"]);

            // Convert.ToDateTime turns a null value into DateTime.MinValue instead of throwing, so
            // a missing CreateDate is not a null date.
            this.CreateDate = Convert.ToDateTime(dynamicObject["CreateDate"]);

            this.ModifierID = Convert.ToInt32(dynamicObject["ModifierId_Id"]);

            this.ModifyDate = Convert.ToDateTime(dynamicObject["ModifyDate"]);

            this.DocumentStatus = dynamicObject["DocumentStatus"].ToString();

            this.AuditorID = Convert.ToInt32(dynamicObject["AuditorId_Id"]);

            // A null AuditDate stays null, so an unaudited rule comes back without a date.
            this.AuditDate = dynamicObject["AuditDate"] == null ? (DateTime?)null : Convert.ToDateTime(dynamicObject["AuditDate"]);

            this.ForbidStatus = dynamicObject["ForbidStatus"].ToString();

            this.ForbidderID = Convert.ToInt32(dynamicObject["ForbidderId_Id"]);

            // Same as AuditDate: a null ForbidDate stays null.
            this.ForbidDate = dynamicObject["ForbidDate"] == null ? (DateTime?)null : Convert.ToDateTime(dynamicObject["ForbidDate"]);

        }

        /// <summary>
        /// Writes the same keys that SetValue reads, in the same form, so a rule read and then
        /// rebuilt carries the same header values.
        /// </summary>
        public override DynamicObject BuildDynamicObject(DynamicObjectType dynamicObjectType)
        {
            DynamicObject objs = base.BuildDynamicObject(dynamicObjectType);
            objs["Id"] = this.Id;
            objs["BillFormId"] = this.BillFormID;

            objs["NewSimulation"] = this.NewSimulation;
            objs["AllowAdjust"] = this.AllowAdjust;

            objs["IsDefault"] = this.IsDefault;

            objs["IsSysPreSet"] = this.IsSysPreSet;

            objs["IsRepairBillNo"] = this.IsRepairBillNo;

            objs["CreatorId_Id"] = this.CreatorID;

            objs["CreateDate"] = this.CreateDate;

            objs["ModifierId_Id"] = this.ModifierID;

            objs["ModifyDate"] = this.ModifyDate;

            objs["DocumentStatus"] = this.DocumentStatus;

            objs["AuditorId_Id"] = this.AuditorID;

            // A null AuditDate is written as null, which keeps an unaudited rule without a date
            // after the round trip.
            objs["AuditDate"] = this.AuditDate;

            objs["ForbidStatus"] = this.ForbidStatus;

            objs["ForbidderId_Id"] = this.ForbidderID;

            objs["ForbidDate"] = this.ForbidDate;

            // The built object must have a "BillCodeRuleEntry" property holding a
            // DynamicObjectCollection; otherwise the cast throws.
            DynamicObjectCollection objsColl = (DynamicObjectCollection)objs["BillCodeRuleEntry"];

            // If RuleEntryList is empty, no rows are added and the collection stays as the base
            // class built it.
            foreach (CodeRuleEntry item in RuleEntryList)
            {
                // The row type is taken from the type that declares "ProjectID" in the
                // collection's item type, and each entry fills a new row of that type.
                DynamicObject entryItem = item.BuildDynamicObject(objsColl.DynamicCollectionItemPropertyType.Properties["ProjectID"].ReflectedType);
                objsColl.Add(entryItem);
            }
            return objs;
        }
    }

    /// <summary>
    /// A plain list holder for several rules; it adds no mapping of its own.
    /// </summary>
    [Serializable]
    public class BillCodeRuleCollection : AbstractPreInsertData
    {
        public BillCodeRuleCollection()
        {
            this.BillCodeRules = new List<BillCodeRuleObject>();
        }

        [CollectionProperty]
        public List<BillCodeRuleObject> BillCodeRules { get; set; }

        /// <summary>
        /// Appends without checking for duplicates, so adding the same rule twice stores it twice.
        /// </summary>
        public void Add(BillCodeRuleObject obj)
        {
            this.BillCodeRules.Add(obj);
        }
    }
}
