/*
 * Maps a filter scheme pre-insert record to and from a DynamicObject. The DynamicObject uses
 * F-prefixed property names and holds the SchemeEntity as text. BuildDynamicObject serializes
 * Scheme, and SetValue deserializes it. Both use DcxmlSerializer with PreInsertDataDcxmlBinder, so
 * text written by one can be read by the other. FilterSchemePreDatas groups such schemes under one
 * form id.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;

using Kingdee.BOS;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Core.CommonFilter;
using Kingdee.BOS.Util;
using Kingdee.BOS.Serialization;

namespace Kingdee.BOS.Core.Metadata.PreInsertData.FilterScheme
{
    [Serializable]
    public class FilterSchemePreData : AbstractPreInsertData
    {
        /// <summary>
        /// Init
        /// </summary>
        public FilterSchemePreData() : base()
        {
            // These are the same values as the DefaultValue attributes, so a new object starts at
            // its declared defaults.
            this.SchemeName = "Default Scheme";
            this.UserId = -1;
            this.IsDefault = true;
            this.IsShare = 0;
            this.NextEntryScheme = false;
            this.Seq = 0;
        }
        /// <summary>
        /// SchemeId
        /// </summary>
        [SimpleProperty]
        public string SchemeId { get; set; }
        /// <summary>
        /// Form Id
        /// </summary>
        [SimpleProperty]
        public string FormId { get; set; }
        /// <summary>
        /// Scheme Name
        /// </summary>
        [SimpleProperty, DefaultValue("Default Scheme")]
        public string SchemeName { get; set; }
        /// <summary>
        /// UserId
        /// </summary>
        [SimpleProperty, DefaultValue(-1)]
        public int UserId { get; set; }

        /// <summary>
        /// IsShare
        /// </summary>
        [SimpleProperty, DefaultValue(0)]
        public int IsShare { get; set; }
        /// <summary>
        /// IsDefault
        /// </summary>
        [SimpleProperty, DefaultValue(true)]
        public bool IsDefault { get; set; }
        /// <summary>
        /// Seq
        /// </summary>
        [SimpleProperty, DefaultValue(0)]
        public int Seq { get; set; }
        /// <summary>
        /// NextEntryScheme
        /// </summary>
        [SimpleProperty,DefaultValue(false)]
        public bool NextEntryScheme { get; set; }
        /// <summary>
        /// Filter Scheme
        /// </summary>
        [ComplexProperty]
        public SchemeEntity Scheme { get; set; }

        public override DynamicObject BuildDynamicObject(DynamicObjectType dynamicObjectType)
        {
            DynamicObject dyo = base.BuildDynamicObject(dynamicObjectType);
            dyo["FFormId"] = this.FormId;
            dyo["FSchemeName"] = this.SchemeName;
            dyo["FUserID"] = this.UserId;
            dyo["FIsDefault"] = this.IsDefault;
            dyo["FIsShare"] = this.IsShare;
            // Seq is written only when the target type declares it, so types without a Seq
            // property still build.
            if (dynamicObjectType.Properties.ContainsKey("Seq"))
            {
                dyo["Seq"] = this.Seq;
            }
            dyo["FNextEntryScheme"] = this.NextEntryScheme;
            // An empty string is written first, so a null Scheme gives "". SetValue then skips
            // deserializing that value and leaves Scheme unchanged.
            dyo["Scheme"] = "";
            if (this.Scheme != null)
            {
                DcxmlSerializer s = new DcxmlSerializer(new PreInsertDataDcxmlBinder());
                dyo["Scheme"] = s.SerializeToString(this.Scheme, null);
            }
            return dyo;
        }

        public override void SetValue(DynamicObject dy)
        {
            base.SetValue(dy);

            // ToString requires FFormId and FSchemeName to be non-null, and the bool casts require
            // FIsDefault and FNextEntryScheme to hold boxed bools; otherwise these lines throw.
            this.FormId = dy["FFormId"].ToString();
            this.UserId = Convert.ToInt32(dy["FUserID"]);
            this.IsDefault = (bool)dy["FIsDefault"];
            // Convert.ToInt32 turns a null Seq into 0.
            this.Seq = Convert.ToInt32(dy["Seq"]);
            this.IsShare = Convert.ToInt32(dy["FIsShare"]);
            this.NextEntryScheme = (bool)dy["FNextEntryScheme"];
            this.SchemeName = dy["FSchemeName"].ToString();
            // Deserializes only when the stored Scheme value is neither null nor empty.
            if (!ObjectUtils.IsNullOrEmpty(dy["Scheme"]))
            {
                DcxmlSerializer s = new DcxmlSerializer(new PreInsertDataDcxmlBinder());
                this.Scheme = (SchemeEntity)s.DeserializeFromString(dy["Scheme"].ToString(), null);
            }
        }
    }

    public class FilterSchemePreDatas : AbstractPreInsertData
    {
        /// <summary>
        /// Init
        /// </summary>
        public FilterSchemePreDatas() : base()
        {
            // The list is created here, so schemes can be added without a null check.
            this.items = new List<FilterSchemePreData>();
        }

        /// <summary>
        /// Form Id
        /// </summary>
        [SimpleProperty]
        public string FormId { get; set; }
        /// <summary>
        /// SchemeItems
        /// </summary>
        [CollectionProperty]
        public List<FilterSchemePreData> items { get; set; }
    }
}
