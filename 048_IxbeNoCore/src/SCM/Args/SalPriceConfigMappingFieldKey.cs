/*
 * Maps each sales-price value to the key of the field that holds it, with one string property per
 * value. The type is marked Serializable, and each property holds null until it is set.
 */
using System;

namespace IxbeNo.Core.SCM.Args
{
    [Serializable]
    public class SalPriceConfigMappingFieldKey
    {
        public string FDateKey { get; set; }
        public string FPriceCategoryKey { get; set; }
        public string FMaterialKey { get; set; }
        public string FUnitIdKey { get; set; }

        public string FAuxPropKey { get; set; }

        public string FQtyKey { get; set; }

        public string FIsFreeKey { get; set; }

        public string FPriceKey { get; set; }

        public string FTaxPriceKey { get; set; }

        public string FPriceRatioKey { get; set; }
       
        public string FDefPriceKey { get; set; }

        public string FUpperPriceKey { get; set; }

        public string FLowerPriceKey { get; set; }

        public string FPriceUnitIdKey { get; set; }

        public string FTaxRateKey { get; set; }

        public string FBomIdKey { get; set; }

        public string FLotKey { get; set; }


        /// <summary>
        /// The six Def keys come in O and T pairs for base data, assistant and text, in the same
        /// order as the Def fields of PriceResult.
        /// </summary>
        public string FDefBaseDataOKey { get; set; }

        public string FDefBaseDataTKey { get; set; }

        public string FDefAssistantOKey { get; set; }

        public string FDefAssistantTKey { get; set; }

        public string FDefTextOKey { get; set; }

        public string FDefTextTKey { get; set; }
    }
}
