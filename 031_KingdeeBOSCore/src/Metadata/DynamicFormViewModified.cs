/*
 * Provides item shapes for a list view and typed wrappers over a DynamicObject that describe an
 * object type. A plain item carries id, text and icon strings, and a group item adds a child list
 * that starts empty. ObjectType stores nothing itself except FirstNonExtendObjectID, and each
 * other property reads or writes a named key of the wrapped DataEntity. Some accessors first check
 * whether the dynamic type declares the key and fall back to a default, while the rest index the
 * entity directly. ObjectTypeExt reuses all of this and adds the Xml and XmlLang keys.
 */
using Kingdee.BOS.Orm.DataEntity;
using System;
using System.Collections.Generic;

namespace Kingdee.BOS.Core.Metadata
{
    public class ListViewItem
    {
        public string id { get; set; }
        public string text { get; set; }
        public string icon { get; set; }
    }

    public class ListViewGroupItem : ListViewItem
    {
        /// <summary>
        /// The setter is private and the list is created in the constructor, so callers add
        /// children to this list rather than replacing it.
        /// </summary>
        public List<ListViewItem> items { get; private set; }
        public ListViewGroupItem()
        {
            this.items = new List<ListViewItem>();
        }
    }

    public class ObjectType : DynamicObjectView, IBusinessMetadata
    {
        public ObjectType(DynamicObject obj) : base(obj)
        {
        }

        /// <summary>
        /// Lets a DynamicObject be used wherever an ObjectType is expected, and each conversion
        /// builds a new wrapper around the same object.
        /// </summary>
        public static implicit operator ObjectType(DynamicObject obj)
        {
            return new ObjectType(obj);
        }

        public string Id
        {
            get { return (string)DataEntity["Id"]; }
            set { DataEntity["Id"] = value; }
        }

        /// <summary>
        /// Unlike the other properties, this value is held on the wrapper and is not written into
        /// DataEntity.
        /// </summary>
        public string FirstNonExtendObjectID { get; set; }

        public LocaleValue Name
        {
            get { return (LocaleValue)DataEntity["Name"]; }
            set { DataEntity["Name"] = value; }
        }

        public int ModelTypeId
        {
            get { return Convert.ToInt32(DataEntity["ModelTypeId"]); }
            set { DataEntity["ModelTypeId"] = value; }
        }

        public string SubSystemId
        {
            get 
            {
                // When the SubSystemId slot holds a referenced DynamicObject, the plain id is read
                // from the companion "SubSystemId_Id" key, and otherwise the slot itself holds the
                // id string.
                if (DataEntity["SubSystemId"] is DynamicObject)
                    return (string)DataEntity["SubSystemId_Id"];
                else
                    return (string)DataEntity["SubSystemId"]; 
            }
            set 
            {
                // This mirrors the getter, so a referenced subsystem object keeps its place and
                // only its id key changes.
                if (DataEntity["SubSystemId"] is DynamicObject)
                    DataEntity["SubSystemId_Id"] =  value;
                else
                    DataEntity["SubSystemId"] = value; 
            }
        }

        public int ModelTypeSubId
        {
            get { return Convert.ToInt32(DataEntity["ModelTypeSubId"]); }
            set { DataEntity["ModelTypeSubId"] = value; }
        }

        public Enu_DevType DevType
        {
            // DevType is stored as a number, so it is converted to int before the cast to the
            // enum, and the property has no setter.
            get { return (Enu_DevType)Convert.ToInt32(DataEntity["DevType"]); }
        }

        public string BaseObjectId
        {
            get
            {
                // A missing base object id comes back as an empty string rather than null.
                string id = DataEntity["BaseObjectId_Id"]== null ? "" : DataEntity["BaseObjectId_Id"].ToString();
                return id;
            }
        }

        public string BaseObjectName
        {
            get
            {
                if (DataEntity["BaseObjectId"] != null)
                {
                    DynamicObject baseDyn = (DynamicObject)DataEntity["BaseObjectId"];
                    // The referenced base object's Name is a LocaleValue, and the cast turns it
                    // into a string.
                    return (string)(LocaleValue)baseDyn["Name"];
                }
                else
                {
                    return "";
                }
            }
        }

        public string PackageId
        {
            get { return (string)DataEntity["PackageId"]; }
            set { DataEntity["PackageId"] = value; }
        }

        public bool IsTemplate
        {
            get
            {
                // A missing ISTEMPLATE property or a null value gives false, while a stored 1
                // passes through Convert.ToInt32 and Convert.ToBoolean to give true.
                if (this.DataEntity.DynamicObjectType.Properties.ContainsKey("ISTEMPLATE"))
                {
                    return Convert.ToBoolean(this.DataEntity["ISTEMPLATE"] == null ? 0 : Convert.ToInt32(this.DataEntity["ISTEMPLATE"]));
                }
                return false;
            }
            // The setter writes the key without the existence check that the getter makes.
            set { DataEntity["ISTEMPLATE"] = value; }
        }

        public int Seq
        {
            get
            {
                // A missing Seq property or a null value reads as 0, and in that case the setter
                // below silently does nothing.
                if (!this.DataEntity.DynamicObjectType.Properties.ContainsKey("Seq"))
                    return 0;
                object value = DataEntity["Seq"];
                if (value == null)
                    return 0;
                return Convert.ToInt32(value);
            }
            set
            {
                if (this.DataEntity.DynamicObjectType.Properties.ContainsKey("Seq"))
                    DataEntity["Seq"] = value;
            }
        }
    }

    public class ObjectTypeExt : ObjectType
    {
        public ObjectTypeExt(DynamicObject obj) : base(obj)
        {
        }

        public static implicit operator ObjectTypeExt(DynamicObject obj)
        {
            return new ObjectTypeExt(obj);
        }

        public string Xml
        {
            get { return (string)DataEntity["Xml"]; }
            set { DataEntity["Xml"] = value; }
        }

        public LocaleValue XmlLang
        {
            get { return (LocaleValue)DataEntity["XmlLang"]; }
            set { DataEntity["XmlLang"] = value; }
        }
    }
}
