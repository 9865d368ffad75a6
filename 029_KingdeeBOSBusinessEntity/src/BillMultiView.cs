/*
 * Wraps a DynamicObject describing a business object record (base and dependency object ids,
 * inheritance path, version, developer data, kernel XML and package id) as typed properties. Each
 * accessor reads or writes the DataEntity key with the same name, and the view has no fields, so
 * every read reflects the current object. For an absent entry, the string getters return
 * string.Empty, DevType returns 0 and Password returns null. Callers therefore get a default
 * instead of an exception. The type is marked Serializable.
 */
using System;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Util;

namespace Kingdee.BOS.BusinessEntity
{
    /// <summary>
    /// 单据动态视图
    /// </summary>
    [Serializable]
    public class BillMultiView : DynamicObjectView
    {
        /// <summary>
        /// Each conversion builds a new wrapper around the same object, so edits made through one
        /// view are seen by every other view of it.
        /// </summary>
        public static implicit operator BillMultiView(DynamicObject obj)
        {
            return new BillMultiView(obj);
        }

        public BillMultiView(DynamicObject obj) : base(obj)
        {
        }

        /// <summary>
        /// 业务对象ID
        /// </summary>
        public string Id
        {
            get
            {
                // ToString returns a non-string stored Id, such as a Guid, in its text form. A
                // missing entry yields string.Empty.
                return this.DataEntity["Id"] != null ? this.DataEntity["Id"].ToString() : string.Empty;
            }
            set
            {
                this.DataEntity["Id"] = value;
            }
        }

        /// <summary>
        /// 业务对象名称
        /// </summary>
        public LocaleValue Name
        {
            get
            {
                // This uses as rather than a direct cast, so a stored value that is not a
                // LocaleValue reads as null instead of throwing.
                return this.DataEntity["Name"] as LocaleValue;
            }
            set
            {
                this.DataEntity["Name"] = value;
            }
        }

        /// <summary>
        /// 基类ID
        /// </summary>
        public string BaseObjectId 
        { 
            get
            {
                return this.DataEntity["BaseObjectId"] != null ? this.DataEntity["BaseObjectId"].ToString() : string.Empty;
            }
            set
            {
                this.DataEntity["BaseObjectId"] = value;
            }
        }

        /// <summary>
        /// 依赖对象ID
        /// </summary>
        public string DependencyObjectId
        {
            get
            {
                return this.DataEntity["DependencyObjectId"] != null ? this.DataEntity["DependencyObjectId"].ToString() : string.Empty;
            }
            set
            {
                this.DataEntity["DependencyObjectId"] = value;
            }
        }

        /// <summary>
        /// 继承路径
        /// </summary>
        public string InheritPath
        {
            get
            {
                // The path is returned as one stored string; this view does not split or check it.
                return this.DataEntity["InheritPath"] != null ? this.DataEntity["InheritPath"].ToString() : string.Empty;
            }
            set
            {
                this.DataEntity["InheritPath"] = value;
            }
        }

        /// <summary>
        /// 版本
        /// </summary>
        public string Version
        {
            get
            {
                return this.DataEntity["Version"] != null ? this.DataEntity["Version"].ToString() : string.Empty;
            }
            set
            {
                this.DataEntity["Version"] = value;
            }
        }

        /// <summary>
        /// 开发模式
        /// </summary>
        public int DevType
        {
            get
            {
                // A missing entry reads as 0. A stored string such as "2" converts to 2, while a
                // non-numeric string makes Convert.ToInt32 throw FormatException.
                return this.DataEntity["DevType"] != null ? Convert.ToInt32(this.DataEntity["DevType"]) : 0;
            }
            set
            {
                this.DataEntity["DevType"] = value;
            }
        }

        /// <summary>
        /// 应用开发商名称
        /// </summary>
        public string SupplierName
        {
            get
            {
                return this.DataEntity["SupplierName"] != null ? this.DataEntity["SupplierName"].ToString() : string.Empty;
            }
            set
            {
                this.DataEntity["SupplierName"] = value;
            }
        }

        /// <summary>
        /// 密码
        /// </summary>
        public byte[] Password
        {
            get
            {
                // A missing entry reads as null. Any stored value that is not a byte array makes
                // the cast throw.
                return this.DataEntity["Password"] != null ? (byte[])this.DataEntity["Password"] : null;
            }
            set
            {
                this.DataEntity["Password"] = value;
            }
        }

        /// <summary>
        /// 修改人
        /// </summary>
        public long ModifierId {
            get
            {
                // There is no null check here, unlike the string properties; Convert.ToInt64
                // itself maps null to 0.
                return Convert.ToInt64(this.DataEntity["ModifierId"]);
            }
            set
            {
                this.DataEntity["ModifierId"] = value;
            }
        }

        /// <summary>
        /// 修改日期
        /// </summary>
        public DateTime ModifyDate
        {
            get
            {
                // A missing entry converts to DateTime.MinValue.
                return Convert.ToDateTime(this.DataEntity["ModifyDate"]);
            }
            set
            {
                this.DataEntity["ModifyDate"] = value;
            }
        }

        /// <summary>
        /// 计算机信息
        /// </summary>
        public string ComputerInfo
        {
            get
            {
                return this.DataEntity["ComputerInfo"] != null ? this.DataEntity["ComputerInfo"].ToString() : string.Empty;
            }
            set
            {
                this.DataEntity["ComputerInfo"] = value;
            }
        }

        /// <summary>
        /// KernelXml
        /// </summary>
        public string KernelXml
        {
            get
            {
                // The XML text is returned as stored; nothing here parses or validates it.
                return this.DataEntity["KernelXml"] != null ? this.DataEntity["KernelXml"].ToString() : string.Empty;
            }
            set
            {
                this.DataEntity["KernelXml"] = value;
            }
        }

        /// <summary>
        /// 包Id
        /// </summary>
        public string PackageId
        {
            get
            {
                // As with the other string properties, a null entry reads as string.Empty, so an
                // unset package and an empty id look the same.
                return this.DataEntity["PackageId"] != null ? this.DataEntity["PackageId"].ToString() : string.Empty;
            }
            set
            {
                this.DataEntity["PackageId"] = value;
            }
        }

    }
}
