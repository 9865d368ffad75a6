/*
 * Holds one key/value entry with six string flags and is serialized as an ORM data entity. On
 * every construction path, each flag that is not passed in explicitly is set to "0", matching the
 * declared DefaultValue attributes.
 */
using Kingdee.BOS.Orm.DataEntity;
using System;
using System.ComponentModel;

namespace Kingdee.BOS.Core.Metadata.FormValidationElement.EntryEntity
{
    [Serializable]
    [DataEntityType]
    public class SerialInputFieldStruct
    {
        /// 默认构造函数
        public SerialInputFieldStruct()
        {
            // Sets all six flags to "0" so a default instance agrees with the DefaultValue
            // attributes; Key and Value stay null.
            this.IsFilterOut = "0";
            this.IsReturnOut = "0";
            this.IsFilterIn = "0";
            this.IsReturnIn = "0";
            this.IsFilterNonStock = "0";
            this.IsReturnNonStock = "0";
        }

        /// <summary>
        /// Chains to the eight-argument constructor and passes "0" for both non-stock flags, so
        /// six-flag callers get the default for those two.
        /// </summary>
        public SerialInputFieldStruct(string key, string value, string isFilterOut, string isReturnOut, string isFilterIn,
            string isReturnIn)
            : this(key, value, isFilterOut, isReturnOut, isFilterIn, isReturnIn, "0", "0")
        {
        }

        /// <summary>
        /// Assigns each argument as given, so a null flag argument stays null rather than falling
        /// back to "0".
        /// </summary>
        public SerialInputFieldStruct(string key, string value, string isFilterOut, string isReturnOut, string isFilterIn,
            string isReturnIn, string isFilterNonStock, string isReturnNonStock)
        {
            this.Key = key;
            this.Value = value;
            this.IsFilterOut = isFilterOut;
            this.IsReturnOut = isReturnOut;
            this.IsFilterIn = isFilterIn;
            this.IsReturnIn = isReturnIn;
            this.IsFilterNonStock = isFilterNonStock;
            this.IsReturnNonStock = isReturnNonStock;
        }

        [SimpleProperty(true)]
        public string Key { get; set; }

        [SimpleProperty]
        public string Value { get; set; }

        [SimpleProperty]
        [DefaultValue("0")]
        public string IsFilterOut { get; set; }

        [SimpleProperty]
        [DefaultValue("0")]
        public string IsReturnOut { get; set; }

        [SimpleProperty]
        [DefaultValue("0")]
        public string IsFilterIn { get; set; }

        [SimpleProperty]
        [DefaultValue("0")]
        public string IsReturnIn { get; set; }

        [SimpleProperty]
        [DefaultValue("0")]
        public string IsFilterNonStock
        {
            get;
            set;
        }

        [SimpleProperty]
        [DefaultValue("0")]
        public string IsReturnNonStock
        {
            get;
            set;
        }
    }
}
