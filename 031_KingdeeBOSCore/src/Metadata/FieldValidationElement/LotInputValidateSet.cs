/*
 * Holds lot-input validation settings as serializable simple properties on a DynamicObjectView.
 * They cover the keys of the AuxOrg, produce-date and expiry-date fields, a usable-status string,
 * condition strings, check options, and whether a new lot may be created. Each of the four
 * condition strings is paired with a LocaleValue description named with a Desc suffix.
 */
using Kingdee.BOS.Orm.DataEntity;
using System;

namespace Kingdee.BOS.Core.Metadata.FieldValidationElement
{
    [Serializable]
    public class LotInputValidateSet : DynamicObjectView
    {
        [SimpleProperty]
        public string AuxOrgFieldKey { get; set; }

        [SimpleProperty]
        public string ProduceDateFieldKey { get; set; }

        [SimpleProperty]
        public string ExpiryDateFieldKey { get; set; }

        [SimpleProperty]
        public string UseableStatus { get; set; }

        [SimpleProperty]
        public string UseCancelCondition { get; set; }

        [SimpleProperty]
        public LocaleValue UseCancelConditionDesc { get; set; }

        [SimpleProperty]
        public string TotalCondition { get; set; }

        [SimpleProperty]
        public LocaleValue TotalConditionDesc { get; set; }

        [SimpleProperty]
        public string LotMustInputCondition { get; set; }

        [SimpleProperty]
        public LocaleValue LotMustInputConditionDesc { get; set; }

        [SimpleProperty]
        public string ExpMustInputCondition { get; set; }

        [SimpleProperty]
        public LocaleValue ExpMustInputConditionDesc { get; set; }

        [SimpleProperty]
        public string CheckOptions { get; set; }

        [SimpleProperty]
        public bool CanCreateNewLot { get; set; }
    }
}
