/*
 * Declares two operation validations that differ only in the validator they name. Each one returns
 * an assembly-qualified type string, in "type, assembly" form, that points at the class that
 * performs the check.
 */
using System;

namespace Kingdee.BOS.Core.Metadata.FormValidationElement
{
    /// <summary>
    /// <para>操作校验：必录校验</para>
    /// </summary>
    public class RequiredValidation : SingleFieldValidation
    {
        public override string ValidatorClass
        {
            get
            {
                // This string points at the RequiredValidator class inside the
                // Kingdee.BOS.App.Core assembly.
                return @"Kingdee.BOS.App.Core.Validation.RequiredValidator,Kingdee.BOS.App.Core";
            }
        }
    }

    namespace EntryEntity
    {
        /// <summary>
        /// <para>操作校验：分录至少有一行</para>
        /// </summary>
        [Serializable]
        public class SelectARowAtLeastValidation : SingleFieldValidation
        {
            public override string ValidatorClass
            {
                get
                {
                    // The nested EntryEntity namespace shows up in the validator's type name in
                    // the same way as it does in this class's namespace.
                    return @"Kingdee.BOS.App.Core.Validation.EntryEntity.SelectARowAtLeastValidator,Kingdee.BOS.App.Core";
                }
            }
        }
    }
}
