/*
 * Turns one parameter row of a custom function into an object holding a sequence, a parameter id
 * and a default-value rule. The rule is stored as JSON text and is split into a rule type and a
 * long value when the object is built. The two GetFlexNumber overloads use that pair to pick a
 * default from a set of dimension data: they answer only for rule type "2", and return the number
 * of the entry whose id equals the stored value, or an empty string when nothing matches.
 */
using Kingdee.BOS.JSON;
using Kingdee.BOS.SyveDor.Pivot;
using Kingdee.BOS.SyveDor.Model;
using Kingdee.BOS.Orm.DataEntity;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Kingdee.BOS.SyveDor.BusinessClass
{
    /// <summary>
    /// 自定义函数参数
    /// </summary>
    [Serializable]
    public class CustomFunctionParameter
    {
        public CustomFunctionParameter(DynamicObject data)
        {
            Init(data);
        }

        #region property
        /// <summary>
        ///  顺序
        /// </summary>
        public int Seq { get; private set; }
        /// <summary>
        ///  默认值规则
        /// </summary>
        public string DefValRule { get; private set; }

        /// <summary>
        /// 默认值类型:0:空白;1:常量;2:表间维度
        /// </summary>
        public string DefValRuleType { get; private set; }

        /// <summary>
        /// 默认值:常量为空
        /// （当默认值规则类型为表间维度时，存储表间维度级次ID；否则存储为空）
        /// </summary>
        public long DefValRuleValue { get; private set; }

        /// <summary>
        /// 参数Id
        /// </summary>
        public int ParameterId { get; set; }

        #endregion

        private void Init(DynamicObject data)
        {
            Seq = Convert.ToInt32(data["FParameterEntry_FSeq"]);
            DefValRule =Convert.ToString(data["FDefValueRule"]);
            ParameterId = Convert.ToInt32(data["FParameterId"]);
            // A blank or whitespace rule skips JSON parsing and leaves an empty type and a value
            // of 0, which makes both GetFlexNumber overloads return an empty string.
            if (string.IsNullOrWhiteSpace(DefValRule))
            {
                DefValRuleType = string.Empty;
                DefValRuleValue = 0;
                return;
            }

            // A non-blank rule must parse as a JSON object whose ValueType and Value keys are
            // read; Value is converted to a long for the id comparisons below.
            var json = KDObjectConverter.DeserializeObject<JSONObject>(DefValRule);
            DefValRuleType = Convert.ToString(json["ValueType"]);
            DefValRuleValue = Convert.ToInt64(json["Value"]);
        }

        /// <summary>
        ///     获取Flex默认值
        /// </summary>
        /// <returns></returns>
        public string GetFlexNumber(List<DimensionData> dimensionDataGroup)
        {
            // Any rule type other than "2", including the empty type left by a blank rule, yields
            // an empty string; the comparison is ordinal, so only the exact text "2" matches.
            if (DefValRuleType != "2") { return string.Empty; }

            // When several entries share the same TypeID, the first one in list order wins.
            var dimension = dimensionDataGroup.FirstOrDefault(p => p.TypeID == DefValRuleValue);
            if (dimension == null) { return string.Empty; }
            return dimension.Number;
        }

        /// <summary>
        /// The same rule over a dynamic dimension group: the item whose dimension id is the stored value gives its number.
        /// </summary>
        public string GetFlexNumber(KDDynamicDimensionDataGroup dimensionDataGroup)
        {
            if (DefValRuleType != "2" || dimensionDataGroup == null) { return string.Empty; }
            var dimension = dimensionDataGroup.FirstOrDefault(p => p.DimensionItem != null && p.DimensionItem.DimensionId == DefValRuleValue);
            if (dimension == null) { return string.Empty; }
            return dimension.Number ?? string.Empty;
        }
    }
}
