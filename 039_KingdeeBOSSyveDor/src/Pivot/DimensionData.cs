/*
 * One value of a pivot dimension: its type id, id, number and name, flex name and number, group
 * number, row ids and flags, plus extra properties kept in a case-insensitive dictionary. ShowName
 * builds a display text from the name followed by those extra values.
 */
using Kingdee.BOS.Util;
using System;
using System.Collections.Generic;

namespace Kingdee.BOS.SyveDor.Pivot
{
    [Serializable]
    public class DimensionData
    {

        /// <summary>
        /// Keys match ignoring case while this dictionary is in place; ExtendPropertyData reads and
        /// replaces this same field, and ShowName walks it.
        /// </summary>
        public Dictionary<string, object> _extendPropertyData = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);

        /// <summary>
        /// Written into ShowName in place of each extra property whose value is null or empty.
        /// </summary>
        public const string strSep = "/";
        public long TypeID { get; set; }
        /// <summary>
        /// 基类资料内码,核算项目为核算项目组合
        /// </summary>
        public string ID { get; set; }
        /// <summary>
        /// 只有基类资料才有编码。名称似是而非 基础资料代表编码，
        /// </summary>
        public string Number { get; set; }
        /// <summary>
        /// ，，核算项目组合名称
        /// </summary>
        public string Name { get; set; }
        /// <summary>
        /// 10 核算项目名称
        /// </summary>
        public string FlexName { get; set; }

        public string FlexNumber { get; set; }

        public string  OrginBaseTypeId { get; set; }

        public bool IsPeriod { get; set; }

        public bool IsTotal { get; set; }

        /// <summary>
        /// 标签组 e==0  
        /// </summary>
        public string DimensionGroupNumber { get; set; }

        public bool IsAttribute { get; set; }

        /// <summary>
        /// 2.6 明细行编码 核算项目明细编码，或基础资料编码
        /// </summary>
        public string RowId { get; set; }

        /// <summary>
        /// 2.7 父行编码 我认为，就为名称，因为在少多级时。
        /// </summary>
        public string RowParentId { get; set; }

        public Dictionary<string, object> ExtendPropertyData
        {
            get
            {
                return _extendPropertyData;
            }
            set
            {
                _extendPropertyData = value;
            }
        }

        public DimensionData()
        {
        }
        public DimensionData(string id, string number, string name, string attribute)
        {
            ID = id;
            Number = number;
            Name = name;
        }

        public string ShowName
        {
            get
            {
                // Appends each extra value in the dictionary's enumeration order, or "/" where the
                // value is null or converts to an empty string; e.g. Name "Cash" with values "01",
                // null and "A" gives "Cash01/A". No separator goes between non-empty values.
                string result = Name;
                foreach (var item in _extendPropertyData)
                {
                    if (item.Value != null && !string.IsNullOrEmpty(Convert.ToString(item.Value)))
                    {
                        result += Convert.ToString(item.Value);
                    }
                    else
                    {
                        result += strSep;
                    }
                }
                return result;
            }
        }
    }
}
