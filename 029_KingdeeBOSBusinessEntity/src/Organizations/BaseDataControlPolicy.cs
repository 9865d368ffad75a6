/*
 * Typed views over DynamicObject records of a base-data control policy. A policy has a creating
 * organization and a base data type, and it holds target-organization entries. Each target entry
 * in turn holds property-control rows. Every property reads or writes a named DataEntity field,
 * and the child collections are built once and cached per wrapper. The CreateOrg and BaseDataType
 * setters keep the reference field and its "_Id" field in step. Key and ControlTypeId cache their
 * first read in private fields.
 */
using Kingdee.BOS.Orm.DataEntity;
using System;
using System.Collections.Generic;

namespace Kingdee.BOS.BusinessEntity.Organizations
{
    /// <summary>
    /// 基础资料控制方案
    /// </summary>
    public class BaseDataControlPolicy : DynamicObjectView
    {
        /// <summary>
        /// Cache for TargetOrgEntrys. It is built from "TargetOrgEntrys" on first access and
        /// reused.
        /// </summary>
        private DynamicObjectViewCollection<BaseDataControlPolicyTargetOrgEntry> _targetOrgEntrys;

        public BaseDataControlPolicy(DynamicObject obj)
            : base(obj)
        {
        }

        /// <summary>
        /// Maps null to null so that a missing policy record stays null after conversion.
        /// </summary>
        public static implicit operator BaseDataControlPolicy(DynamicObject obj)
        {
            return obj == null ? null : new BaseDataControlPolicy(obj);
        }

        /// <summary>
        /// 目标组织分录集合
        /// </summary>
        public DynamicObjectViewCollection<BaseDataControlPolicyTargetOrgEntry> TargetOrgEntrys
        {
            get
            {
                if (_targetOrgEntrys == null)
                {
                    _targetOrgEntrys = new DynamicObjectViewCollection<BaseDataControlPolicyTargetOrgEntry>(this.DataEntity["TargetOrgEntrys"] as DynamicObjectCollection);
                }
                return this._targetOrgEntrys;
            }
        }

        /// <summary>
        /// 主键
        /// </summary>
        public string Id
        {
            get
            {
                // The key is a string here, not a long. ToString throws NullReferenceException
                // when the "Id" field is null.
                return this.DataEntity["Id"].ToString();
            }
            set
            {
                this.DataEntity["Id"] = value;
            }
        }

        /// <summary>
        /// 创建组织
        /// </summary>
        public Kingdee.BOS.BusinessEntity.Organizations.Organization CreateOrg
        {
            get { return (Organization)(DynamicObject)this.DataEntity["CreateOrg"]; }
            set
            {
                // Clearing the organization nulls both the reference and "CreateOrg_Id", so
                // readers of either field see no organization.
                if (value == null)
                {
                    DataEntity["CreateOrg"] = value;
                    DataEntity["CreateOrg_Id"] = null;
                }
                else
                {
                    // Stores the wrapped DynamicObject and copies its Id into "CreateOrg_Id", so
                    // the reference and the id field stay in step.
                    DataEntity["CreateOrg"] = value.DataEntity;
                    DataEntity["CreateOrg_Id"] = value.Id;
                }
            }
        }

        /// <summary>
        /// 控制方案应用的基础资料类型
        /// </summary>
        public BaseDataType BaseDataType
        {
            get { return (BaseDataType)(DynamicObject)DataEntity["BaseDataType"]; }
            set
            {
                // Clears the reference and "BaseDataType_Id" together, as CreateOrg does.
                if (value == null)
                {
                    DataEntity["BaseDataType"] = value;
                    DataEntity["BaseDataType_Id"] = null;
                }
                else
                {
                    // Stores the wrapped object and its string Id together, so BaseDataTypeId
                    // matches the assigned type.
                    DataEntity["BaseDataType"] = value.DataEntity;
                    DataEntity["BaseDataType_Id"] = value.Id;
                }
            }
        }

        /// <summary>
        /// 控制方案应用的基础资料类型
        /// </summary>
        public string BaseDataTypeId
        {
            // Convert.ToString gives an empty string for a null field. The setter writes only the
            // id and leaves the "BaseDataType" reference as it was.
            get { return Convert.ToString(DataEntity["BaseDataType_Id"]); }
            set
            {
                DataEntity["BaseDataType_Id"] = value;
            }
        }
    }

    /// <summary>
    /// 基础资料类型
    /// </summary>
    public class BaseDataType : DynamicObjectView
    {

        public BaseDataType(DynamicObject obj)
            : base(obj)
        {
        }

        /// <summary>
        /// A null DynamicObject converts to a null BaseDataType.
        /// </summary>
        public static implicit operator BaseDataType(DynamicObject obj)
        {
            return obj == null ? null : new BaseDataType(obj);
        }

        /// <summary>
        /// 主键
        /// </summary>
        public string Id
        {
            // A direct cast, so it returns null for a null field but throws InvalidCastException
            // if the stored value is not a string.
            get { return (string)this.DataEntity["Id"]; }
            set
            {
                this.DataEntity["Id"] = value;
            }
        }

        /// <summary>
        /// 编码
        /// </summary>
        public string Number
        {
            // Accepts either storage form. A LocaleValue goes through its conversion to string,
            // and anything else is cast directly, which throws if it is neither string nor null.
            get { object number = this.DataEntity["Number"]; return number is LocaleValue ? (string)((LocaleValue)number) : (string)number; }
            set
            {
                this.DataEntity["Number"] = value;
            }
        }

        /// <summary>
        /// 基础资料类型名称
        /// </summary>
        public LocaleValue Name
        {
            get { return (LocaleValue)this.DataEntity["Name"]; }
            set
            {
                this.DataEntity["Name"] = value;
            }
        }

        /// <summary>
        /// 策略类型（分配策略，使用策略）
        /// </summary>
        public Int16 StrategyType
        {
            // Convert.ToInt16 gives 0 for a null field. Values outside the short range throw
            // OverflowException.
            get { return Convert.ToInt16(this.DataEntity["StrategyType"]); }
            set
            {
                this.DataEntity["StrategyType"] = value;
            }
        }

        /// <summary>
        /// 资料类型(BillType,List)
        /// </summary>
        public Int16 DataType
        {
            // Converted the same way as StrategyType. A null field reads as 0.
            get { return Convert.ToInt16(this.DataEntity["DataType"]); }
            set
            {
                this.DataEntity["DataType"] = value;
            }
        }
    }

    /// <summary>
    /// 控制方案目标组织分录
    /// </summary>
    public class BaseDataControlPolicyTargetOrgEntry : DynamicObjectView
    {
        /// <summary>
        /// Cache for PropertyEntrys. It is built from "PropertyEntrys" on first access and reused.
        /// </summary>
        private DynamicObjectViewCollection<BaseDataControlPolicyPropertyEntry> _propertyEntrys;

        public BaseDataControlPolicyTargetOrgEntry(DynamicObject obj)
            : base(obj)
        {
        }

        /// <summary>
        /// Returns null for a null DynamicObject, so a missing row stays null.
        /// </summary>
        public static implicit operator BaseDataControlPolicyTargetOrgEntry(DynamicObject obj)
        {
            return obj == null ? null : new BaseDataControlPolicyTargetOrgEntry(obj);
        }

        /// <summary>
        /// 目标组织
        /// </summary>
        public Organization TargetOrg
        {
            // Read-only. The cast through DynamicObject applies the Organization conversion, and a
            // non-DynamicObject value throws InvalidCastException.
            get { return (Organization)(DynamicObject)this.DataEntity["TargetOrg"]; }
        }

        /// <summary>
        /// 目标组织ID
        /// </summary>
        public long TargetOrgId
        {
            // Read-only view of "TargetOrg_Id". A null field gives 0.
            get { return Convert.ToInt64(this.DataEntity["TargetOrg_Id"]); }
        }

        /// <summary>
        /// 属性控制分录
        /// </summary>
        public DynamicObjectViewCollection<BaseDataControlPolicyPropertyEntry> PropertyEntrys
        {
            get
            {
                if (_propertyEntrys == null)
                {
                    // Created once from "PropertyEntrys". If that field is absent, null is passed
                    // to the collection constructor.
                    _propertyEntrys = new DynamicObjectViewCollection<BaseDataControlPolicyPropertyEntry>(this.DataEntity["PropertyEntrys"] as DynamicObjectCollection);
                }
                return this._propertyEntrys;
            }
        }

        public Boolean PropertyLoaded
        {
            get
            {
                // Convert.ToBoolean gives false for a null field, so a row without this flag reads
                // as not loaded.
                return Convert.ToBoolean(this.DataEntity["PropertyLoaded"]);
            }
            set
            {
                this.DataEntity["PropertyLoaded"] = value;
            }
        }
    }

    /// <summary>
    /// 基础资料控制属性
    /// </summary>
    public class BaseDataControlPolicyPropertyEntry : DynamicObjectView
    {
        /// <summary>
        /// Cache for Key. Empty means the field has not yet been read, or that it was read as
        /// empty.
        /// </summary>
        private string strKey = string.Empty;
        public BaseDataControlPolicyPropertyEntry(DynamicObject obj)
            : base(obj)
        {
        }

        public static implicit operator BaseDataControlPolicyPropertyEntry(DynamicObject obj)
        {
            return obj == null ? null : new BaseDataControlPolicyPropertyEntry(obj);
        }

        /// <summary>
        /// 关键字
        /// </summary>
        public string Key
        {
            get
            {
                // Reads DataEntity only while the cache is empty. An empty or null stored key is
                // therefore re-read on every call, and a non-empty one is read only once.
                if (strKey.Length == 0)
                {
                    strKey = Convert.ToString(this.DataEntity["Key"]);
                }
                return strKey;
            }
            // Writes only the DataEntity field and leaves strKey unchanged, so after a non-empty
            // first read the getter keeps returning the cached key.
            set { this.DataEntity["Key"] = value; }
        }

        /// <summary>
        /// 属性名称
        /// </summary>
        public string PropertyName
        {
            get
            {
                // Convert.ToString gives an empty string for a null field, so this never returns
                // null.
                return Convert.ToString(this.DataEntity["PropertyName"]);
            }
            set { this.DataEntity["PropertyName"] = value; }
        }

        /// <summary>
        /// 属性分组
        /// </summary>
        public string PropertyGroup
        {
            get
            {
                return Convert.ToString(this.DataEntity["PropertyGroup"]);
            }
            set { this.DataEntity["PropertyGroup"] = value; }
        }

        /// <summary>
        /// Cache for ControlTypeId, where -1 means not yet read.
        /// </summary>
        private short controlTypeId = -1;
        /// <summary>
        /// 显示控件类型
        /// </summary>
        public Int16 ControlTypeId
        {
            get
            {
                // A stored value of -1 cannot be told apart from the unread state, so it is
                // re-read each time. Any other value is read once.
                if (controlTypeId == -1)
                {
                    controlTypeId = Convert.ToInt16(this.DataEntity["ControlTypeId"]);
                }
                return controlTypeId;
            }
            // Writes only the DataEntity field and does not refresh controlTypeId, so a getter
            // that has already cached a value keeps returning it.
            set { this.DataEntity["ControlTypeId"] = value; }
        }

        /// <summary>
        /// 默认值
        /// </summary>
        public string DefaultValue
        {
            get { return Convert.ToString(this.DataEntity["DefaultValue"]); }
            set { this.DataEntity["DefaultValue"] = value; }
        }

        /// <summary>
        /// 锁定
        /// </summary>
        public Int16 Locked
        {
            // Convert.ToInt16 gives 0 for a null field, and any other short value is returned
            // unchanged.
            get { return Convert.ToInt16(this.DataEntity["Locked"]); }
            set { this.DataEntity["Locked"] = value; }
        }
    }
}
