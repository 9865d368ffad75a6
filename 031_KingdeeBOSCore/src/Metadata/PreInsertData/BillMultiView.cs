/*
 * Maps a view's metadata record between BillMultiView and a DynamicObject: version, base object,
 * inheritance path, kernel XML and modifier data. SetValue reads each field by key.
 * BuildDynamicObject writes the fields back, treats MainVersion as optional on both sides and
 * stores a blank Password as null. BillMultiViews, BillMultiViews_L and BillMultiView_L only
 * collect items through Add.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Util;
namespace Kingdee.BOS.Core.Metadata.PreInsertData
{
    /// <summary>
    /// 视图
    /// 2013-09-12
    /// </summary>
    [Serializable]
    public class BillMultiView : AbstractPreInsertData
    {
        public BillMultiView()
        {

        }

        [SimpleProperty]
        public string Version { get; set; }

        [SimpleProperty]
        public string MainVersion { get; set; }

        [SimpleProperty]
        public string BaseObjectId { get; set; }

        [SimpleProperty]
        public string DevType { get; set; }

        /// <summary>
        /// 供应商
        /// </summary>
        [SimpleProperty]
        public string SupplierName { get; set; }

        /// <summary>
        /// 加密密码
        /// </summary>
        [SimpleProperty]
        public string Password { get; set; }

        /// <summary>
        /// 最后修改者
        /// </summary>
        [SimpleProperty]
        public long ModifierId { get; set; }

        /// <summary>
        /// 最后修改时间
        /// </summary>
        [SimpleProperty]
        public DateTime ModifyDate { get; set; }

        [SimpleProperty]
        public string ComputerInfo { get; set; }

        [SimpleProperty]
        public string DependencyObjectId { get; set; }

        [SimpleProperty]
        public string InheritPath { get; set; }

        [SimpleProperty]
        public string KernelXml { get; set; }

        public override void SetValue(DynamicObject dynamicObject)
        {
            base.SetValue(dynamicObject);

            // The id comes from the upper-case "ID" key. Like every ToString read here, it throws
            // if the value is null.
            this.Id = dynamicObject["ID"].ToString();

            this.Version = dynamicObject["Version"].ToString();

            // When the object's type has no "MainVersion" property, MainVersion copies Version, so
            // a Version of "1.0" also gives a MainVersion of "1.0".
            if(dynamicObject.DynamicObjectType.Properties.Contains("MainVersion"))
                this.MainVersion = dynamicObject["MainVersion"].ToString();
            else
                this.MainVersion = this.Version;

            this.BaseObjectId = dynamicObject["BaseObjectId"].ToString();

            this.DevType = dynamicObject["DevType"].ToString();

            this.SupplierName = dynamicObject["SupplierName"].ToString();

            // BuildDynamicObject writes null for blank passwords, so a null value is read back
            // as an empty string.
            this.Password = Convert.ToString(dynamicObject["Password"]);

            // Convert.ToInt64 turns a null ModifierId into 0, and Convert.ToDateTime turns a null
            // ModifyDate into DateTime.MinValue.
            this.ModifierId = Convert.ToInt64(dynamicObject["ModifierId"]);

            this.ModifyDate = Convert.ToDateTime(dynamicObject["ModifyDate"]);

            this.ComputerInfo = dynamicObject["ComputerInfo"].ToString();

            this.DependencyObjectId = dynamicObject["DependencyObjectId"].ToString();

            this.InheritPath = dynamicObject["InheritPath"].ToString();

            this.KernelXml = dynamicObject["KernelXml"].ToString();
        }

        /// <summary>
        /// Builds the object from the base class, then sets the view fields; the id is not assigned
        /// here.
        /// </summary>
        public override DynamicObject BuildDynamicObject(DynamicObjectType dynamicObjectType)
        {
            DynamicObject objs = base.BuildDynamicObject(dynamicObjectType);

            objs["Version"] = this.Version;

            // MainVersion is written only when the target type declares it, matching the optional
            // read in SetValue.
            if(objs.DynamicObjectType.Properties.ContainsKey("MainVersion"))
                objs["MainVersion"] = this.MainVersion;

            objs["BaseObjectId"] = this.BaseObjectId;

            objs["DevType"] = this.DevType;

            objs["SupplierName"] = this.SupplierName;

            // Null, empty and whitespace-only passwords are all stored as null, so "   " becomes
            // null.
            objs["Password"] = string.IsNullOrWhiteSpace(this.Password) ? null : this.Password;

            objs["ModifierId"] = this.ModifierId;

            objs["ModifyDate"] = this.ModifyDate;

            objs["ComputerInfo"] = this.ComputerInfo;

            objs["DependencyObjectId"] = this.DependencyObjectId;

            objs["InheritPath"] = this.InheritPath;

            objs["KernelXml"] = this.KernelXml;

            // If SupplierName equals a fixed supplier name, ignoring case, PackageId gets a fixed
            // package id; for any other supplier, PackageId stays as the base class built it.
            if (StringUtils.EqualsIgnoreCase(this.SupplierName, "kingdee"))
                objs["PackageId"] = "AlleTra_ERP";

            return objs;
        }
    }

    /// <summary>
    /// A plain list holder for views, filled through Add.
    /// </summary>
    [Serializable]
    public class BillMultiViews : AbstractPreInsertData
    {
        public BillMultiViews()
        {
            this.Items = new List<BillMultiView>();
        }

        [CollectionProperty]
        public List<BillMultiView> Items { get; set; }

        public void Add(BillMultiView obj)
        {
            this.Items.Add(obj);
        }
    }

    /// <summary>
    /// 视图多语言对象集合
    /// </summary>
    [Serializable]
    public class BillMultiViews_L : AbstractPreInsertData_L
    {
        /// <summary>
        /// Creating Items here lets Add work right after construction.
        /// </summary>
        public BillMultiViews_L()
        {
            this.Items = new List<BillMultiView_L>();
        }

        [CollectionProperty]
        public List<BillMultiView_L> Items { get; set; }

        public void Add(BillMultiView_L obj)
        {
            this.Items.Add(obj);
        }
    }

    /// <summary>
    /// 视图多语言对象
    /// </summary>
    [Serializable]
    public class BillMultiView_L : AbstractPreInsertData_L
    {
        /// <summary>
        /// Items holds nested objects of this same type, and creating the list here lets Add work
        /// at once.
        /// </summary>
        public BillMultiView_L()
        {
            this.Items = new List<BillMultiView_L>();
        }

        [SimpleProperty]
        public string KernelXmlLang { get; set; }

        [CollectionProperty]
        public List<BillMultiView_L> Items { get; set; }

        public void Add(BillMultiView_L obj)
        {
            this.Items.Add(obj);
        }
    }
}
