/*
 * List show parameter for selection lists, with list type 3, that adds a conversion rule and two
 * values. IsBD and TargetMainOrgId are stored as strings in the inherited CustomParams dictionary
 * under the ISBD and BDUSEORGID keys, so writing those keys directly has the same effect as using
 * the properties.
 */
using System;
using Kingdee.BOS.Core.Const;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Metadata.ConvertElement;
using Kingdee.BOS.Core.Metadata.QueryElement;
using Kingdee.BOS.Util;

namespace Kingdee.BOS.Core.List
{
    [Serializable]
    public class ListSelBillShowParameter : ListShowParameter
    {
        /// <summary>
        /// CustomParams keys backing TargetMainOrgId and IsBD.
        /// </summary>
        public const string KEY_BDUseOrgId = "BDUSEORGID";
        public const string KEY_ISBD = "ISBD";
        public ListSelBillShowParameter()
        {
            this.ListType = 3;
        }

        /// <summary>
        /// 单据转换规则
        /// </summary>
        public ConvertRuleElement ConvertRule { get; set; }

        /// <summary>
        /// 是否获取BD数据
        /// </summary>
        public bool IsBD
        {
            get
            {
                string bdString = "";
                // A missing, empty or whitespace entry reads as false. Other text goes to
                // Convert.ToBoolean, which throws FormatException for anything but True or False
                // (case-insensitive).
                this.CustomParams.TryGetValue(KEY_ISBD, out bdString);
                if (string.IsNullOrWhiteSpace(bdString))
                {
                    return false;
                }
                return Convert.ToBoolean(bdString);
            }
            set
            {
                // Stored as "True" or "False", which the getter parses back.
                this.CustomParams[KEY_ISBD] = Convert.ToString(value);
            }
        }

        /// <summary>
        /// 打开基础资料界面时使用的组织Id,主要目的是在代入组织信息时，可以确保组织信息的正确性
        /// </summary>
        public long TargetMainOrgId
        {
            get
            {
                string bdString = null;
                this.CustomParams.TryGetValue(KEY_BDUseOrgId, out bdString);
                // A missing or blank entry reads as 0. Otherwise Convert.ToInt64 parses the text
                // and throws on non-numeric or out-of-range values.
                if (string.IsNullOrWhiteSpace(bdString))
                {
                    return 0;
                }
                return Convert.ToInt64(bdString);
            }
            set
            {
                // For example, 100200 is stored as "100200" and reads back as 100200.
                this.CustomParams[KEY_BDUseOrgId] = Convert.ToString(value);
            }
        }
    }
}
