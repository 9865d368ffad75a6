/*
 * Print, preview and export scheme settings held as plain properties. Each JSON-facing property is
 * bound by a JsonProperty attribute to a public JsonKey_ constant. The static Deserialize method
 * reads the very same constants from a loosely typed dictionary, so Newtonsoft.Json serialization
 * and the manual path share one set of names. Deserialize assigns only the keys that are present,
 * leaving the rest at null for strings and false for flags. It rejects dictionaries that do not
 * carry the marker value.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Kingdee.BOS.Log;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;

namespace Kingdee.BOS.Core.NotePrint
{
    /// <summary>
    /// 打印、预览、导出尊享方案设置
    /// </summary>
    public class AdvantageSetting
    {
        /// <summary>
        /// 方案Id
        /// </summary>
        [NonSerialized]
        private string _id;

        /// <summary>
        /// Id has no JsonKey_ constant and is never read by Deserialize, so a setting built from a
        /// dictionary has a null Id until the caller assigns one.
        /// </summary>
        public string Id
        {
            get
            {
                return _id;
            }
            set
            {
                _id = value;
            }
        }

        /// <summary>
        /// JSON数据中尊享参数NamedProperty名
        /// </summary>
        public const string JsonKey_EnableAdvantage = "enableadvantage";

        /// <summary>
        /// JSON数据中名称NamedProperty名
        /// </summary>
        public const string JsonKey_Title = "title";

        /// <summary>
        /// 是否启用尊享
        /// </summary>
        [JsonProperty(JsonKey_EnableAdvantage)]
        public bool EnableAdvantege { get; set; }

        /// <summary>
        /// 打印、导出、预览名称
        /// </summary>
        [JsonProperty(JsonKey_Title)]
        public string Title { get; set; }

        /// <summary>
        /// JSON数据中查询条件NamedProperty名
        /// </summary>
        public const string JsonKey_FilterString = "filter";

        /// <summary>
        /// 加工完成sql查询条件字符串
        /// </summary>
        private string _filterString;

        /// <summary>
        /// SQL查询条件字符顺序化/反序列化字符串
        /// </summary>
        [JsonProperty(JsonKey_FilterString)]
        public string FilterString
        {
            // Holds the filter text exactly as supplied; nothing here checks or rewrites it, so
            // later code receives whatever Deserialize or a setter stored.
            get
            {
                return _filterString;
            }
            set
            {
                _filterString = value;
            }
        }

        /// <summary>
        /// SQL查询条件保存默认方式的字符串
        /// </summary>
        public const string JsonKey_FilterSetting = "filterSetting";

        /// <summary>
        /// 模板Id
        /// </summary>
        public const string JsonKey_TemplateId = "templateValue";

        /// <summary>
        /// 模板Id
        /// </summary>
        private string _templateId;

        /// <summary>
        /// 模板ID
        /// </summary>
        [JsonProperty(JsonKey_TemplateId)]
        public string TemplateId
        {
            // Serialized under the name held by JsonKey_TemplateId, which differs from the
            // property name. Renaming that constant changes the serialized form and the key
            // Deserialize looks for at the same time.
            get
            {
                return _templateId;
            }
            set
            {
                _templateId = value;
            }
        }

        /// <summary>
        /// JSON数据中报表模版ID字段名
        /// </summary>
        public const string JsonKey_RptTemplateId = "rptValue";

        /// <summary>
        /// 报表模板Id
        /// </summary>
        [JsonProperty(JsonKey_RptTemplateId)]
        public string ReportTemplateId { get; set; }

        /// <summary>
        /// SQL查询条件保存默认方式的字符串
        /// </summary>
        [JsonProperty(JsonKey_FilterSetting)]
        public string FilterSetting { get; set; }

        /// <summary>
        /// JSON数据中打印机Id的NamedProperty名
        /// </summary>
        public const string JsonKey_Printer = "printerFID";

        /// <summary>
        /// 打印机Id
        /// </summary>
        private string _printer;

        /// <summary>
        /// 打印机 Key
        /// </summary>
        [JsonProperty(JsonKey_Printer)]
        public string Printer
        {
            // Serialized under the JsonKey_Printer name rather than "Printer"; the getter and
            // setter add nothing beyond the backing field.
            get
            {
                return _printer;
            }
            set
            {
                _printer = value;
            }
        }

        /// <summary>
        /// 一对多关联的子单据体标识字段名
        /// </summary>
        public const string JsonKey_SelectEntity = "selectentity";

        /// <summary>
        /// 选择的一对多关联的子单据体标识。
        /// </summary>
        [JsonProperty(JsonKey_SelectEntity)]
        public string SelectEntity { get; set; }

        /// <summary>
        /// JSON数据中条件表达式的NamedProperty名
        /// </summary>
        public const string JsonKey_SortString = "sortString";

        /// <summary>
        /// 排序条件表达式
        /// </summary>
        [JsonProperty(JsonKey_SortString)]
        public string SortString { get; set; }

        /// <summary>
        /// JSON数据中SQL表达式的NamedProperty名
        /// </summary>
        public const string JsonKey_EtySortSql = "sortsqlString";

        /// <summary>
        /// 数数据库排序的SOL表达式
        /// </summary>
        private string _etySortSql;

        /// <summary>
        /// 排序Sql表达式
        /// </summary>
        [JsonProperty(JsonKey_EtySortSql)]
        public string EtySortSql
        {
            // Deserialize reads this from the JsonKey_EtySortSql entry through
            // ObjectUtils.Object2String, in the same way as the other sort fields SortString and
            // SortCondition.
            get
            {
                return _etySortSql;
            }
            set
            {
                _etySortSql = value;
            }
        }

        /// <summary>
        /// JSON数据中条件表达式的NamedProperty名
        /// </summary>
        public const string JsonKey_SortCondition = "sortConditon";

        /// <summary>
        /// 排序条件
        /// </summary>
        [JsonProperty(JsonKey_SortCondition)]
        public string SortCondition { get; set; }

        /// <summary>
        /// JSON数据中是否连续打印的NamedProperty名
        /// </summary>
        public const string JsonKey_IsEconomizePaper = "economizePaper";

        /// <summary>
        /// 是否连续打印
        /// </summary>
        private bool _isEconomizePaper;


        /// <summary>
        /// 是否连续打印
        /// </summary>
        [JsonProperty(JsonKey_IsEconomizePaper)]
        public bool IsEconomizePaper
        {
            // Defaults to false, which is also the value Deserialize leaves when the
            // JsonKey_IsEconomizePaper entry is absent.
            get
            {
                return _isEconomizePaper;
            }
            set
            {
                _isEconomizePaper = value;
            }
        }

        /// <summary>
        /// 使用纸张信息
        /// </summary>
        public const string JsonKey_UsePaperInfo = "usePaperInfo";

        /// <summary>
        /// 是否有使用纸纸张信息
        /// </summary>
        private bool _usePaperInfo;

        /// <summary>
        /// 使用纸张信息
        /// </summary>
        [JsonProperty(JsonKey_UsePaperInfo)]
        public bool UsePaperInfo
        {
            // Follows the same pattern as IsEconomizePaper: it stays false unless a
            // JsonKey_UsePaperInfo entry is present and ObjectUtils.Object2Bool converts it to
            // true.
            get
            {
                return _usePaperInfo;
            }
            set
            {
                _usePaperInfo = value;
            }
        }


        /// <summary>
        /// JSON数据中分组条件表达式的NamedProperty名
        /// </summary>
        public const string JsonKey_GroupString = "groupString";

        /// <summary>
        /// 分组条件表达式
        /// </summary>
        private string _groupString;

        /// <summary>
        /// 分组条件表达式
        /// </summary>
        [JsonProperty(JsonKey_GroupString)]
        public string GroupString
        {
            // Deserialize reads this alongside GroupSettingName and GroupSortString, which are
            // declared after that method.
            get
            {
                return _groupString;
            }
            set
            {
                _groupString = value;
            }
        }

        /// <summary>
        /// Builds a setting from a dictionary, such as one parsed from JSON. The dictionary must
        /// not be null and must contain, under any key, a value equal to the string
        /// "advantageSetting"; otherwise KDException is thrown. Each known key is then copied if
        /// present. For example, {"type":"advantageSetting","title":"A4"} gives Title "A4", with
        /// every other property left null or false.
        /// </summary>
        public static AdvantageSetting Deserialize(Dictionary<string, Object> json)
        {
            // ContainsValue compares with object.Equals, which for a boxed string is string
            // equality. A string value "advantageSetting" under any key therefore passes this
            // check; the key itself is not inspected.
            if (!json.ContainsValue((object)"advantageSetting"))
            {
                throw new KDException("Kingdee.BOS.Core.NotePrint.AdvantageSetting",
                    "This json object is not AdvantageSetting object，Deserialize Error");
            }
            AdvantageSetting advantageSetting = new AdvantageSetting();
            // Each lookup uses the dictionary's own key comparer. The order of these blocks does
            // not matter, because each block writes a different property.
            if (json.ContainsKey(JsonKey_EnableAdvantage))
            {
                // Boolean entries go through ObjectUtils.Object2Bool and string entries through
                // ObjectUtils.Object2String, so the stored value need not already be of the target
                // type.
                advantageSetting.EnableAdvantege = ObjectUtils.Object2Bool(json[JsonKey_EnableAdvantage]);
            }
            if (json.ContainsKey(JsonKey_Title))
            {
                advantageSetting.Title = ObjectUtils.Object2String(json[JsonKey_Title]);
            }
            if (json.ContainsKey(JsonKey_TemplateId))
            {
                advantageSetting.TemplateId = ObjectUtils.Object2String(json[JsonKey_TemplateId]);
            }
            if (json.ContainsKey(JsonKey_RptTemplateId))
            {
                advantageSetting.ReportTemplateId = ObjectUtils.Object2String(json[JsonKey_RptTemplateId]);
            }
            if (json.ContainsKey(JsonKey_FilterString))
            {
                advantageSetting.FilterString = ObjectUtils.Object2String(json[JsonKey_FilterString]);
            }
            if (json.ContainsKey(JsonKey_FilterSetting))
            {
                advantageSetting.FilterSetting = ObjectUtils.Object2String(json[JsonKey_FilterSetting]);
            }
            if (json.ContainsKey(JsonKey_Printer))
            {
                advantageSetting.Printer = ObjectUtils.Object2String(json[JsonKey_Printer]);
            }
            if (json.ContainsKey(JsonKey_SelectEntity))
            {
                advantageSetting.SelectEntity = ObjectUtils.Object2String(json[JsonKey_SelectEntity]);
            }
            if (json.ContainsKey(JsonKey_SortString))
            {
                advantageSetting.SortString = ObjectUtils.Object2String(json[JsonKey_SortString]);
            }
            if (json.ContainsKey(JsonKey_EtySortSql))
            {
                advantageSetting.EtySortSql = ObjectUtils.Object2String(json[JsonKey_EtySortSql]);
            }
            if (json.ContainsKey(JsonKey_SortCondition))
            {
                advantageSetting.SortCondition = ObjectUtils.Object2String(json[JsonKey_SortCondition]);
            }
            if (json.ContainsKey(JsonKey_IsEconomizePaper))
            {
                advantageSetting.IsEconomizePaper = ObjectUtils.Object2Bool(json[JsonKey_IsEconomizePaper]);
            }
            if (json.ContainsKey(JsonKey_UsePaperInfo))
            {
                advantageSetting.UsePaperInfo = ObjectUtils.Object2Bool(json[JsonKey_UsePaperInfo]);
            }
            // The group keys are read here although their constants are declared below the method;
            // constants are visible throughout the class, so the placement has no effect.
            if (json.ContainsKey(JsonKey_GroupSettingName))
            {
                advantageSetting.GroupSettingName = ObjectUtils.Object2String(json[JsonKey_GroupSettingName]);
            }
            if (json.ContainsKey(JsonKey_GroupString))
            {
                advantageSetting.GroupString = ObjectUtils.Object2String(json[JsonKey_GroupString]);
            }
            if (json.ContainsKey(JsonKey_GroupSortString))
            {
                advantageSetting.GroupSortString = ObjectUtils.Object2String(json[JsonKey_GroupSortString]);
            }
            // Keys not listed above, including any key for Id, are ignored.
            return advantageSetting;
        }

        /// <summary>
        /// 分组设置名称
        /// </summary>
        public const string JsonKey_GroupSettingName = "groupSettingName";

        /// <summary>
        /// Shares the JsonKey_GroupSettingName constant with Deserialize, like the other JSON-bound
        /// properties.
        /// </summary>
        [JsonProperty(JsonKey_GroupSettingName)]
        public string GroupSettingName { get; set; }

        /// <summary>
        /// 分组排序规则
        /// </summary>
        public const string JsonKey_GroupSortString = "GroupSortString";
        /// <summary>
        /// Carries no JsonProperty attribute, so Newtonsoft.Json names it GroupSortString by
        /// default. That matches the JsonKey_GroupSortString constant Deserialize reads.
        /// </summary>
        public string GroupSortString { get; set; }

    }
}
