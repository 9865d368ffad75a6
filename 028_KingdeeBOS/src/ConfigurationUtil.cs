/*
 * Configuration element and collection types for .NET configuration sections. They cover
 * dynamic-password and CA authentication providers keyed by providerId, and login extension links
 * keyed by Id. The framework builds elements through CreateNewElement, stores each under the key
 * GetElementKey returns, and matches child elements by ElementName. The typed properties only read
 * and write attribute values in the element's property bag.
 */
using System;
using System.Collections.Concurrent;
using System.Configuration;
using System.Linq;

namespace Kingdee.BOS
{
    #region DynamicPasswordAuthServiceCollection
    public class DynamicPasswordAuthServiceElementCollection : ElementCollection<DynamicPasswordAuthServiceElement>
    {


        /// <summary>
        /// Gives the configuration loader an empty element to fill from each entry.
        /// </summary>
        protected override ConfigurationElement CreateNewElement()
        {
            return new DynamicPasswordAuthServiceElement();
        }

        /// <summary>
        /// Each entry's key is its providerId attribute.
        /// </summary>
        protected override object GetElementKey(ConfigurationElement element)
        {
            return (element as DynamicPasswordAuthServiceElement).ProviderId;
        }
        /// <summary>
        /// The name used to identify this collection of elements in the configuration file when overridden in a derived class.
        /// </summary>
        protected override string ElementName
        {
            get { return "add"; }
        }

        /// <summary>
        /// A use to get or set configurationElement
        /// </summary>
        /// <param name="index">index</param>
        /// <returns></returns>
        public DynamicPasswordAuthServiceElement this[int index]
        {
            get
            {
                return (DynamicPasswordAuthServiceElement)BaseGet(index);
            }
            // Replaces the entry at index by removing any current one and then adding the new
            // value at the same position.
            set
            {
                if (BaseGet(index) != null)
                {
                    BaseRemoveAt(index);
                }
                BaseAdd(index, value);
            }
        }



        /// <summary>
        /// BasicMap collections match child elements by ElementName, so each entry here is an add
        /// element.
        /// </summary>
        public override ConfigurationElementCollectionType CollectionType
        {
            get { return ConfigurationElementCollectionType.BasicMap; }
        }
    }

    /// <summary>
    /// Describes one dynamic-password provider: an optional providerId plus required type and
    /// isDefault attributes.
    /// </summary>
    public class DynamicPasswordAuthServiceElement : ConfigurationElement
    {
        /// <summary>
        /// provider
        /// </summary>
        [ConfigurationProperty("providerId")]
        public string ProviderId
        {
            get
            {
                // An as-cast, so a stored value that is not a string reads as null instead of
                // throwing.
                return this["providerId"] as string;
            }
            set
            {
                // Writes straight into the element's property bag, as every setter in these
                // classes does.
                this["providerId"] = value;
            }
        }
        /// <summary>
        /// type
        /// </summary>
        [ConfigurationProperty("type", IsRequired = true)]
        public string 
Type
        {
            get
            {
                return this["type"] as string;
            }
            set
            {
                this["type"] = value;
            }
        }
        /// <summary>
        /// isDefault
        /// </summary>
        [ConfigurationProperty("isDefault", IsRequired = true)]
        public bool
IsDefault
        {
            get
            {
                // Convert.ToBoolean turns a null value into false.
                return Convert.ToBoolean(this["isDefault"]);
            }
            set
            {
                // Stored as a bool; the getter converts it back with Convert.ToBoolean.
                this["isDefault"] = value;
            }
        }

    }
    #endregion

    #region CAAuthService
    /// <summary>
    /// Same shape as the dynamic-password collection, but holding CA authentication entries.
    /// </summary>
    public class CAAuthServiceElementCollection : ElementCollection<CAAuthServiceElement>
    {


        protected override ConfigurationElement CreateNewElement()
        {
            return new CAAuthServiceElement();
        }

        /// <summary>
        /// Each CA entry is identified by its providerId.
        /// </summary>
        protected override object GetElementKey(ConfigurationElement element)
        {
            return (element as CAAuthServiceElement).ProviderId;
        }
        /// <summary>
        /// The name used to identify this collection of elements in the configuration file when overridden in a derived class.
        /// </summary>
        protected override string ElementName
        {
            get { return "add"; }
        }

        /// <summary>
        /// A use to get or set configurationElement
        /// </summary>
        /// <param name="index">index</param>
        /// <returns></returns>
        public CAAuthServiceElement this[int index]
        {
            get
            {
                return (CAAuthServiceElement)BaseGet(index);
            }
            set
            {
                // As in the other collection, the old entry at index is removed before the new one
                // is inserted there.
                if (BaseGet(index) != null)
                {
                    BaseRemoveAt(index);
                }
                BaseAdd(index, value);
            }
        }



        /// <summary>
        /// BasicMap again, so entries are add elements.
        /// </summary>
        public override ConfigurationElementCollectionType CollectionType
        {
            get { return ConfigurationElementCollectionType.BasicMap; }
        }
    }

    /// <summary>
    /// Describes one CA authentication provider: its id, service address, type, default flag, and
    /// the script and driver file paths.
    /// </summary>
    public class CAAuthServiceElement : ConfigurationElement
    {
        /// <summary>
        /// provider
        /// </summary>
        [ConfigurationProperty("providerId")]
        public string ProviderId
        {
            get
            {
                return this["providerId"] as string;
            }
            set
            {
                this["providerId"] = value;
            }
        }
        /// <summary>
        /// baseAddress
        /// </summary>
        [ConfigurationProperty("serviceUrl")]
        public string ServiceUrl
        {
            // Address of the CA service, read the same way as ProviderId.
            get
            {
                return this["serviceUrl"] as string;
            }
            set
            {
                this["serviceUrl"] = value;
            }
        }
        /// <summary>
        /// type
        /// </summary>
        [ConfigurationProperty("type", IsRequired = true)]
        public string Type
        {
            get
            {
                return this["type"] as string;
            }
            set
            {
                this["type"] = value;
            }
        }
        /// <summary>
        /// isDefault
        /// </summary>
        [ConfigurationProperty("isDefault", IsRequired = true)]
        public bool IsDefault
        {
            get
            {
                // Same Convert.ToBoolean reading as the dynamic-password element, so null reads as
                // false.
                return Convert.ToBoolean(this["isDefault"]);
            }
            set
            {
                this["isDefault"] = value;
            }
        }

        /// <summary>
        /// A file Path For JS File Header
        /// </summary>
        [ConfigurationProperty("jsFileName", IsRequired = true)]
        public string JsFileName
        {
            get
            {
                return this["jsFileName"].ToString();
            }
            set
            {
                this["jsFileName"] = value;
            }
        }

        /// <summary>
        /// A file Path of CA Driver File 
        /// </summary>
        [ConfigurationProperty("caOcxFilePath", IsRequired = true)]
        public string CAOcxFilePath
        {
            get
            {
                return this["caOcxFilePath"].ToString();
            }
            set
            {
                this["caOcxFilePath"] = value;
            }
        }
    }
    #endregion

    #region LoginExtLink
    /// <summary>
    /// Collection of login extension links, stored as link elements.
    /// </summary>
    public class LoginExtLinkCollection : ElementCollection<LoginExtLink>
    {
        public LoginExtLink GetLinks()
        {
            // Returns the one enabled link, or null when none is enabled; SingleOrDefault throws
            // InvalidOperationException if more than one is enabled.
            return this.Where(item => item.Enabled).SingleOrDefault();
        }

        /// <summary>
        /// Keyed by Id, which the element also marks as IsKey.
        /// </summary>
        protected override object GetElementKey(System.Configuration.ConfigurationElement element)
        {
            return ((LoginExtLink)element).Id;
        }

        protected override string ElementName
        {
            get
            {
                return "link";
            }
        }
    }

    /// <summary>
    /// One login extension link with its id, enabled flag, icon, URL, title, optional description
    /// and size.
    /// </summary>
    public class LoginExtLink : ConfigurationElement
    {
        [ConfigurationProperty("Id", IsRequired = true, IsKey = true)]
        public string Id
        {
            get { return (string)this["Id"]; }
            set { this["Id"] = value; }
        }

        [ConfigurationProperty("Enabled", IsRequired = true)]
        public bool Enabled
        {
            // The value arrives already converted to bool from the property's declared type, so
            // the direct cast holds.
            get { return (bool)this["Enabled"]; }
            set { this["Enabled"] = value; }
        }

        [ConfigurationProperty("Icon", IsRequired = true)]
        public string Icon
        {
            get { return (string)this["Icon"]; }
            set { this["Icon"] = value; }
        }

        [ConfigurationProperty("Url", IsRequired = true)]
        public string Url
        {
            get { return (string)this["Url"]; }
            set { this["Url"] = value; }
        }

        [ConfigurationProperty("Title", IsRequired = true)]
        public string Title
        {
            get { return (string)this["Title"]; }
            set { this["Title"] = value; }
        }

        [ConfigurationProperty("Description")]
        public string Description
        {
            // Description is the only optional attribute of a link.
            get { return (string)this["Description"]; }
            set { this["Description"] = value; }
        }

        [ConfigurationProperty("Height", IsRequired = true)]
        public int Height
        {
            // Height and Width are required ints, cast the same way as Enabled.
            get { return (int)this["Height"]; }
            set { this["Height"] = value; }
        }

        [ConfigurationProperty("Width", IsRequired = true)]
        public int Width
        {
            get { return (int)this["Width"]; }
            set { this["Width"] = value; }
        }
    }
    #endregion
}
