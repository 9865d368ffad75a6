/*
 * Holds a batch of purchase price lookup args along with settings kept once for the batch:
 * business type handling, an extra filter string, a header price list id, and paired flags for
 * base data, assistant and text fields.
 */
namespace IxbeNo.Core.SCM.Args
{
    using System.Collections.Generic;

    public class PurPriceArgsPackage
    {
        /// <summary>
        /// Starts as an empty list, so items can be added without a null check.
        /// </summary>
        public List<PurPriceArgs> PriceArgs = new List<PurPriceArgs>();

        public string BusinessType { get; set; }
        public bool IsIgnoreBusinessType;
        public bool IsSumQtyByGroupData;
        public bool IsGetPriceByMG;
        public string AdditionalFilter { get; set; }
        public long HeadPriceListId { get; set; }
        public bool IsBaseDataOToBill;
        public bool IsBaseDataTToBill;
        public bool IsAssistantOToBill;
        public bool IsAssistantTToBill;
        public bool IsTextOToBill;
        public bool IsTextTToBill;
        public bool IsBaseDataOUnConfig;
        public bool IsBaseDataTUnConfig;
        public bool IsAssistantOUnConfig;
        public bool IsAssistantTUnConfig;
        public bool IsTextOUnConfig;
        public bool IsTextTUnConfig;
    }
}
