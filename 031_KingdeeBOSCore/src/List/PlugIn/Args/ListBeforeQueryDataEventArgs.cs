/*
 * Pairs an expression string with the fields it depends on, each dependency recording a field key
 * and whether it is a base data property.
 */
using System;
using System.Collections.Generic;
using Kingdee.BOS.Core.CommonFilter;
using Kingdee.BOS.Core.Metadata.FieldElement;

namespace Kingdee.BOS.Core.List.PlugIn.Args
{
    [Serializable]
    public class FieldExpression
    {
        public string Expression
        {
            get;set;
        }

        public List<ExpressionRelyOnField> RelyOnFields
        {
            get;set;
        }

        /// <summary>
        /// The list reference is stored as given, so later changes the caller makes to it show
        /// through here.
        /// </summary>
        public FieldExpression(string expression, List<ExpressionRelyOnField> relyOnFields)
        {
            this.Expression = expression;
            this.RelyOnFields = relyOnFields;
        }
    }

    [Serializable]
    public class ExpressionRelyOnField
    {
        /// <summary>
        /// Flag taken from the constructor marking this dependency as a base data property.
        /// </summary>
        public bool IsBaseDataProperty { get; set; }

        public string FieldKey { get; set; }

        public ExpressionRelyOnField(string fieldKey, bool isBaseDataProperty)
        {
            this.FieldKey = fieldKey;
            this.IsBaseDataProperty = isBaseDataProperty;
        }
    }
}
