/*
 * Describes preset filter scheme data: a list container plus one item type. SetValue fills an
 * item's PkId and Description from the dynamic object's multi-language row for the item's
 * LocaleId. A non-empty FSchemeDescription wins. Otherwise the scheme name is used, unless it is
 * "Default Scheme", in which case both values stay empty.
 */
using System;
using System.Collections.Generic;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Orm.DataEntity;

namespace Kingdee.BOS.Core.Metadata.PreInsertData.FilterScheme
{
    public class FilterSchemePreDatas_L : AbstractPreInsertData_L
    {
        public FilterSchemePreDatas_L():base()
        {
            // Starting with an empty list lets Add be called right away.
            Items = new List<FilterSchemePreData_L>();
        }

        /// <summary>
        /// 数据
        /// </summary>
        [CollectionProperty]
        public List<FilterSchemePreData_L> Items { get; set; }

        public void Add(FilterSchemePreData_L obj)
        {
            Items.Add(obj);
        }
    }

    /// <summary>
    /// 预置数据的筛选方案数据
    /// </summary>
    public class FilterSchemePreData_L : AbstractPreInsertData_L
    {
        public FilterSchemePreData_L(): base() { }

        /// <summary>
        /// 描述
        /// </summary>
        [SimpleProperty]
        [System.ComponentModel.DefaultValue("")]
        public string Description { get; set; }

        /// <summary>
        /// 设置值
        /// </summary>
        /// <param name="dynamicObject"></param>
        public override void SetValue(DynamicObject dynamicObject)
        {
            base.SetValue(dynamicObject);
            // The object must carry a MultiLanguageText collection of this type; otherwise this
            // cast yields null and the next call throws.
            LocalDynamicObjectCollection multiLanguageTextDos = dynamicObject["MultiLanguageText"] as LocalDynamicObjectCollection;
            DynamicObject languageDo = multiLanguageTextDos.GetOrCreateItemByLocaleId(LocaleId);
            // When no row is returned, PkId and Description keep their earlier values.
            if (languageDo != null)
            {
                string pkId = string.Empty;
                string description = string.Empty;
                if (languageDo["FSchemeDescription"] == null || string.IsNullOrEmpty(languageDo["FSchemeDescription"].ToString()))
                {
                    // Example: a name of " Default Scheme " trims to a match and leaves both
                    // values empty; a name of "Sales" gives the description "Sales".
                    if (dynamicObject["FSchemeName"] != null && dynamicObject["FSchemeName"].ToString().Trim() != "Default Scheme")
                    {
                        // The row's PkId is reused when present; otherwise a new lower-case GUID
                        // is used.
                        pkId = languageDo["PkId"] == null ? Guid.NewGuid().ToString().ToLowerInvariant() : languageDo["PkId"].ToString();
                        description = dynamicObject["FSchemeName"].ToString();
                    }
                }
                else
                {
                    pkId = languageDo["PkId"] == null ? Guid.NewGuid().ToString().ToLowerInvariant() : languageDo["PkId"].ToString();
                    description = languageDo["FSchemeDescription"].ToString();
                }

                // Both values are assigned even when empty, which overwrites any earlier values.
                this.PkId = pkId;
                this.Description = description;
            }

        }
    }
}
