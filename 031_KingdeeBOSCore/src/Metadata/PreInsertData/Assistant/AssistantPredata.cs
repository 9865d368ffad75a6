/*
 * Preset data types for AssistantPreData records, their entries, multilingual counterparts and two
 * plain containers. AssistantPreData and AssistantPreDataEntry copy named fields out of a
 * DynamicObject in SetValue. In BuildDynamicObject they write those fields back into an object
 * built by the base class, so the keys used on both sides must match. Constructors set defaults
 * that mirror the DefaultValue attributes where these are given. AssistantPreDataEntry_L and
 * AssistantPreData_L read localized text for their LocaleId.
 */
using System;
using System.Collections.Generic;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using System.ComponentModel;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Util;
using Kingdee.BOS.Resource;

namespace Kingdee.BOS.Core.Metadata.PreInsertData.Assistant
{
    [Serializable]
    public class  AssistantPreData : AbstractPreInsertData
    {
        /// <summary>
        /// ParentId starts as a single space, the same as its DefaultValue, rather than null or
        /// empty.
        /// </summary>
        public AssistantPreData() {
            items = new List<AssistantPreDataEntry>();
            IsSysPreset = false;
            IsBaseDataTypeControl = false;
            ParentId = " ";
        }
        [CollectionProperty]
        public List<AssistantPreDataEntry> items { get; set; }
        [SimpleProperty]
        public string Number { get; set; }
        [SimpleProperty]
        [DefaultValue(" ")]
        public string ParentId { get; set; }
        [SimpleProperty]
        public string SubSystemId { get; set; }
        [SimpleProperty]
        public string TopClassId { get; set; }
        [SimpleProperty]
        [DefaultValue(false)]
        public bool IsSysPreset { get; set; }
        [DefaultValue(false)]
        [SimpleProperty]
        public bool IsBaseDataTypeControl { get; set; }

        

        public override void SetValue(DynamicObject dynamicObject) {
            // base.SetValue runs first. Number, ParentId_Id, TopClassId_Id, IsSysPreset and
            // IsBaseDataTypeControl must be present, because ToString on a null value or a bool
            // cast of null throws.
            base.SetValue(dynamicObject);
            Number = dynamicObject["Number"].ToString();
            ParentId = dynamicObject["ParentId_Id"].ToString();
            // A null or empty subsystem value leaves SubSystemId as it was instead of overwriting
            // it.
            if (!ObjectUtils.IsNullOrEmpty(dynamicObject["SubSystemId_Id"])) {
                SubSystemId = dynamicObject["SubSystemId_Id"].ToString();
            }
            TopClassId = dynamicObject["TopClassId_Id"].ToString();
            IsSysPreset = (bool)dynamicObject["IsSysPreset"];
            IsBaseDataTypeControl = (bool)dynamicObject["IsBaseDataTypeControl"];
        }

        /// <summary>
        /// Starts from the object the base class builds and sets this class's fields on it.
        /// SubSystemId is written even when it is null.
        /// </summary>
        public override DynamicObject BuildDynamicObject(DynamicObjectType dynamicObjectType) {
            DynamicObject newObj = base.BuildDynamicObject(dynamicObjectType);

            newObj["Number"] = Number;
            newObj["ParentId_Id"] = ParentId;
            newObj["SubSystemId_Id"] = SubSystemId;
            // TopClassId_Id is written only when the target type declares it, so types without
            // that property still build. Every other key is written without such a check.
            if (dynamicObjectType.Properties.ContainsKey("TopClassId_Id")) {
                newObj["TopClassId_Id"] = TopClassId;
            }
            newObj["IsSysPreset"] = IsSysPreset;
            newObj["IsBaseDataTypeControl"] = IsBaseDataTypeControl;
            return newObj;
        }


        
    }

    [Serializable]
   public class AssistantPreDataEntry : AbstractPreInsertData
    {
        /// <summary>
        /// These defaults cover values the source does not supply. FId_Id starts empty, which makes
        /// BuildDynamicObject return null until FId_Id is set.
        /// </summary>
        public AssistantPreDataEntry() {
            CreatorId = 16394;
            ModifierId = 16394;
            CreateOrgId = 0;
            UseOrgId = 0;
            ForbidStatus = "A";
            ForbiderId = 0;
            IsSysPreset = false;
            FId_Id = "";
            ParentId = " ";
            ApproverId = 16394;
            DocumentStatus = "C";
            ApproveDate = "1993-08-08";
        }

        /// <summary>
        /// 服务端特有
        /// </summary>
        [SimpleProperty]
        public string EntryId { get; set; }

        /// <summary>
        /// 服务端特有
        /// </summary>
        [SimpleProperty]
        public string MasterId { get; set; }
        

        [SimpleProperty]
        public int CreateOrgId { get; set; }
        [SimpleProperty]
        public int UseOrgId { get; set; }
        [DefaultValue(16394)]
        [SimpleProperty]
        public int CreatorId { get; set; }
        [SimpleProperty]
        public DateTime CreateDate { get; set; }
        [DefaultValue(16394)]
        [SimpleProperty]
        public int ApproverId { get; set; }
        [DefaultValue("1993-08-08")]
        [SimpleProperty]
        public string ApproveDate { get; set; }
        [DefaultValue("C")]
        [SimpleProperty]
        public string DocumentStatus { get; set; }

        [DefaultValue(16394)]
        [SimpleProperty]
        public int ModifierId { get; set; }
        [SimpleProperty]
        public DateTime ModifyDate { get; set; }
        [DefaultValue("A")]
        [SimpleProperty]
        public string ForbidStatus { get; set; }
        [SimpleProperty]
        public int ForbiderId { get; set; }
        [SimpleProperty]
        public DateTime? ForbidDate { get; set; }
        [DefaultValue(" ")]
        [SimpleProperty]
        public string ParentId { get; set; }
        [SimpleProperty]
        public string Number { get; set; }
        [SimpleProperty]
        public Int32 Seq { get; set; }
        [SimpleProperty]
        [DefaultValue(false)]
        public bool IsSysPreset { get; set; }
        [SimpleProperty]
        [DefaultValue("")]
        public string FId_Id { get; set; }

        public override void SetValue(DynamicObject dynamicObject) {
            // Unlike AssistantPreData, this method does not call base.SetValue. Id is read here
            // and copied to EntryId.
            Id = dynamicObject["Id"].ToString();
            FId_Id = (dynamicObject["FId_Id"]).ToString();
            
            EntryId = Id;
            // The keys msterID, FModifyDate and ApproverID_Id are used with exactly this spelling
            // both here and in BuildDynamicObject.
            MasterId = (dynamicObject["msterID"]).ToString();
            ParentId = (dynamicObject["ParentId"]).ToString();
            Number = (dynamicObject["Number"]).ToString();
            // Convert.ToInt32 turns a null id into 0, while the DateTime casts for CreateDate and
            // FModifyDate throw on null.
            CreateOrgId = Convert.ToInt32(dynamicObject["CreateOrgId_Id"]);
            UseOrgId = Convert.ToInt32(dynamicObject["UseOrgId_Id"]);
            CreatorId = Convert.ToInt32(dynamicObject["CreatorId_Id"]);
            ForbiderId = Convert.ToInt32(dynamicObject["ForbiderId_Id"]);
            ModifierId = Convert.ToInt32(dynamicObject["ModifierId_Id"]);
            Seq = Convert.ToInt32(dynamicObject["Seq"]);
            CreateDate = (DateTime)dynamicObject["CreateDate"];
            ModifyDate = (DateTime)dynamicObject["FModifyDate"];
            // A null ApproveDate or DocumentStatus keeps the constructor default instead of
            // becoming null.
            if (dynamicObject["ApproveDate"] != null) {
                ApproveDate = dynamicObject["ApproveDate"].ToString();
            }
            if (dynamicObject["ForbidDate"] == null) {
                ForbidDate = null;
            }
            else {
                ForbidDate = (DateTime)dynamicObject["ForbidDate"];
            }
            ForbidStatus = dynamicObject["ForbidStatus"].ToString();
            IsSysPreset = (bool)dynamicObject["IsSysPreset"];
            if (dynamicObject["DocumentStatus"] != null) {
                DocumentStatus = dynamicObject["DocumentStatus"].ToString();
            }
            ApproverId = Convert.ToInt32(dynamicObject["ApproverID_Id"]);
            // Approver and creator ids of 0 are replaced by the default id 16394. A modifier or
            // forbidder id of 0 is kept.
            if (ApproverId == 0) {
                ApproverId = 16394;
            }
            //如果谁创建为0，则设置成Administrator
            if (CreatorId == 0) {
                CreatorId = 16394;
            }
        }


         public override DynamicObject BuildDynamicObject(DynamicObjectType dynamicObjectType) {
            // An entry without an Id builds nothing, and this check comes before
            // base.BuildDynamicObject is called.
            if (StringUtils.IsEmpty(Id)) {
                return null;
            }
            DynamicObject obj = base.BuildDynamicObject(dynamicObjectType);

            // Fields are written in the same form SetValue reads them: ids as ints, dates as
            // DateTime, and a null ForbidDate stays null.
            obj["msterID"] = MasterId;
            obj["ParentId"] = ParentId;
            obj["Number"] = Number;
            obj["CreateOrgId_Id"] = CreateOrgId;
            obj["UseOrgId_Id"] = UseOrgId;
            obj["CreatorId_Id"] = CreatorId;
            obj["ForbiderId_Id"] = ForbiderId;
            obj["ModifierId_Id"] = ModifierId;
            obj["ParentId"] = ParentId;
            obj["Seq"] = Seq;
            obj["CreateDate"] = CreateDate;
            obj["FModifyDate"] = ModifyDate;
            obj["ForbidDate"] = ForbidDate;
            obj["ForbidStatus"] = ForbidStatus;
            obj["IsSysPreset"] = IsSysPreset;
            obj["FId_Id"] = FId_Id;
            obj["DocumentStatus"] = DocumentStatus;
            obj["ApproverID_Id"] = ApproverId;
            //修复在使用Access维护多语言信息出现报错的问题。Access不支持null为时间赋值
            if (StringUtils.IsEmpty(ApproveDate)) {
                obj["ApproveDate"] = Convert.ToDateTime("1993-08-08");
            }
            else {
                // Convert.ToDateTime parses the stored text with the current culture and throws if
                // it cannot.
                obj["ApproveDate"] = Convert.ToDateTime(ApproveDate);
            }
            //明细ID为空白的组织隔离明细属于无效的明细，当作空处理。
            if (StringUtils.IsEmpty(FId_Id)) {
                return null;
            }
            return obj;
        }
    }

    public class AssistantPreDataEntry_L : AbstractPreInsertData_L
    {
        public AssistantPreDataEntry_L() {
            // Description starts empty, so it is not null before SetValue runs.
            Description = "";
        }

        /// <summary>
        /// 服务器端特有
        /// </summary>
        [SimpleProperty]
        public string EntryId { get; set; }
        [DefaultValue("")]
        [SimpleProperty]
        public string Description { get; set; }
        [SimpleProperty]
        public string DataValue { get; set; }


       

        public override void SetValue(DynamicObject dynamicObject) {

            base.SetValue(dynamicObject);
            // EntryId mirrors the Id that base.SetValue set.
            EntryId = this.Id;
            // Both values are read for the current LocaleId. A value with no text for that locale
            // reads as an empty string.
            Description = ((LocaleValue)dynamicObject["Description"])[LocaleId]?.ToString() ?? string.Empty;
            DataValue = ((LocaleValue)dynamicObject["DataValue"])[LocaleId]?.ToString() ?? string.Empty;
        }
    }

    /// <summary>
    /// These containers' items lists accept any IPreInsertData, so records and entries of different
    /// types can be held together.
    /// </summary>
    [Serializable]
    public class AssistantPreDatas :AbstractPreInsertData
    {
        public AssistantPreDatas() {
            items = new List<IPreInsertData>();
        }
        [CollectionProperty]
        public List<IPreInsertData> items { get; set; }

        /// <summary>
        /// A linear scan using each item's own Equals. It returns false for an empty list.
        /// </summary>
        public bool ContainItem(IPreInsertData data) {
            foreach (var item in items) {
                if (item.Equals(data)) {
                    return true;
                }
            }
            return false;
        }
    }

    [Serializable]
    public class AssistantPreDatas_L : AbstractPreInsertData_L
    {
        public AssistantPreDatas_L() {
            items = new List<IPreInsertData>();
        }
        [CollectionProperty]
        public List<IPreInsertData> items { get; set; }

        /// <summary>
        /// The same scan as AssistantPreDatas.ContainItem, for the multilingual container.
        /// </summary>
        public bool ContainItem(IPreInsertData data) {
            foreach (var item in items) {
                if (item.Equals(data)) {
                    return true;
                }
            }
            return false;
        }
    }

    [Serializable]
    public class AssistantPreData_L : AbstractPreInsertData_L
    {
        public AssistantPreData_L()
        {
            // Description starts empty and items starts as an empty list, so both can be used
            // without a null check.
            Description = "";
            items = new List<AssistantPreDataEntry_L>();
        }
        [DefaultValue("")]
        [SimpleProperty]
        public string Description { get; set; }
        [CollectionProperty]
        public List<AssistantPreDataEntry_L> items { get; set; }

        public override void SetValue(DynamicObject dynamicObject)
        {
            // base.SetValue runs first, and Name is then overwritten with the text for this
            // object's LocaleId.
            base.SetValue(dynamicObject);
            // Name and Description are read for the current LocaleId. A value with no text for
            // that locale reads as an empty string.
            Name = ((LocaleValue)dynamicObject["Name"])[LocaleId]?.ToString() ?? string.Empty;
            Description = ((LocaleValue)dynamicObject["Description"])[LocaleId]?.ToString() ?? string.Empty;
        }
    }
}
