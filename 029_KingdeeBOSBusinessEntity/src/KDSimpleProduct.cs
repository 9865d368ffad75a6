/*
 * Holds product data read from JSON, together with its license entries and its accounts. Most
 * properties are bound to JSON names through JsonProperty, and most of those names carry an F
 * prefix. The constructor gives the lists and ProductID empty values. When the private Deserialize
 * method gets a JSON object, it walks the object's keys: it rebuilds the ProductLicInfo array into
 * a read-only collection, and it hands every other key to KDJsonConverterHelper.SetPropertyValue
 * with converters taken from the serializer. GetLicType derives a license type code from Deadline
 * and Type.
 */
using Kingdee.BOS.BusinessEntity.Lic;
using Kingdee.BOS.JSON;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;

namespace Kingdee.BOS.BusinessEntity
{
    [Serializable]
    [JsonSelfDeserialize]
    public class KDSimpleProduct
    {
        [JsonProperty("FProductRegNO")]
        public string ProductRegNO { get; set; }

        [JsonProperty("FProductID")]
        public string ProductID { get; set; }

        [JsonProperty("FCells")]
        public string Cells { get; set; }

        [JsonProperty("FAdditionalInfo")]
        public string AdditionalInfo { get; set; }

        [JsonProperty("FMode")]
        public string Mode { get; set; }

        [JsonProperty("FType")]
        public string Type { get; set; }

        [JsonProperty("FPeriod")]
        public string Period { get; set; }

        [JsonProperty("Deadline")]
        public DateTime Deadline { get; set; }

        [JsonProperty("FEntries")]
        public List<Account> Accounts { get; set; }

        [JsonProperty("ServiceEndDate")]
        public DateTime ServiceEndDate { get; set; }

        /// <summary>
        /// The checks run in order and the first match wins. A Deadline in the year 2099 gives "1"
        /// whatever Type holds. Otherwise a null or empty Type gives "2", a Type of "1" gives "3",
        /// and any other Type, such as "5", is returned unchanged.
        /// </summary>
        public string GetLicType()
        {
            if (Deadline.Year == 2099)
            {
                return "1";
            }

            if ((Type == null) || (Type == string.Empty))
            {
                return "2";
            }

            if (Type == "1")
            {
                return "3";
            }

            return Type;
        }

        /// <summary>
        /// The setter is internal, so code outside this assembly cannot assign it. JsonProperty
        /// still lets Json.NET set it, and Deserialize replaces it with a new collection.
        /// </summary>
        [JsonProperty]
        public ReadOnlyCollection<ProductLicInfo> ProductLicInfo { get; internal set; }

        [JsonProperty("NotShowWaterMark")]
        public bool NotShowWaterMark { get; set; }

        [JsonProperty("LicExpireDate")]
        public DateTime LicExpireDate { get; set; }

        [JsonProperty("LastValidateDate")]
        public DateTime LastValidateDate { get; set; }

		[JsonProperty("LicSourceType")]
		public string LicSourceType { get; set; }

		/// <summary>
		/// Starts Accounts and ProductLicInfo empty and ProductID as an empty string, so a freshly
		/// built or partly filled object has no null in these three.
		/// </summary>
		public KDSimpleProduct()
        {
            Accounts = new List<Account>();
            ProductID = string.Empty;
            ProductLicInfo = new ReadOnlyCollection<ProductLicInfo>(new List<ProductLicInfo>());
        }


        /// <summary>
        /// 反序列化
        /// </summary>
        /// <param name="jobj"></param>
        /// <param name="serializer"></param>
        private void Deserialize(JSONObject jobj, JsonSerializer serializer)
        {
            try
            {
                // A null object leaves every property at its constructor default.
                if (jobj != null)
                {
                    // The converters are fetched once and reused for every key, including the
                    // nested license list.
                    var converters = KDJsonConverterHelper.GetReadConverters(serializer);
                    foreach (var key in jobj.Keys)
                    {

                        switch (key)
                        {
                            case "ProductLicInfo":
                                // If the value is not a JArray, the cast gives null and the
                                // existing collection is kept, so an odd ProductLicInfo value
                                // leaves it as it was.
                                var dataArray = jobj[key] as Newtonsoft.Json.Linq.JArray;
                                if (dataArray != null)
                                {
                                    // The array is written back to text, parsed as a list, and
                                    // that list is wrapped read-only without being copied.
                                    var v2 = JsonConvert.DeserializeObject<List<ProductLicInfo>>(dataArray.ToString(), converters);
                                    ProductLicInfo = new ReadOnlyCollection<ProductLicInfo>(v2);
                                }
                                break;
                            default:
                                // Every other key, known or not, goes to the helper with its raw
                                // value.
                                KDJsonConverterHelper.SetPropertyValue(this, key, jobj[key], converters);
                                break;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
    }

    /// <summary>
    /// License details, all strings with internal setters; JsonProperty lets Json.NET fill them
    /// when Deserialize parses the list.
    /// </summary>
    [Serializable]
    public class ProductLicInfo
    {
        [JsonProperty]
        public string ProductName { get; internal set; }

        [JsonProperty]
        public string ExpireDate { get; internal set; }

        [JsonProperty]
        public string UserInfo { get; internal set; }

        [JsonProperty]
        public string UserName { get; internal set; }

        [JsonProperty]
        public string Cells { get; internal set; }

        [JsonProperty]
        public string LicenceVersion { get; internal set; }

        [JsonProperty]
        public string LicenseCreateDate { get; internal set; }

        [JsonProperty]
        public string LicenseUpdateDate { get; internal set; }

        [JsonProperty]
        public string LicenceCopyright { get; internal set; }

        [JsonProperty]
        public string InitialDate { get; internal set; }

        [JsonProperty]
        public string LicenseTo { get; internal set; }

        [JsonProperty]
        public string ServiceDate { get; internal set; }

        [JsonProperty]
        public string ControlPolicy { get; internal set; }

        [JsonProperty]
        public string RegUsers { get; internal set; }

        [JsonProperty]
        public string ProductInstanceID { get; internal set; }

		[JsonProperty]
		public string IdentityCode { get; internal set; }
	}

    /// <summary>
    /// One row of the FEntries array, which is bound to Accounts.
    /// </summary>
    [Serializable]
    public class Account
    {
        [JsonProperty("FAccountName")]
        public string AccountName { get; set; }

        [JsonProperty("FProductVer")]
        public string ProductVer { get; set; }

        [JsonProperty("FCustomName")]
        public string CustomName { get; set; }
    }
}
