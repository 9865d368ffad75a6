/*
 * Describes one basic-data form used by an initialization guide: form ID, name, description,
 * numeric FID, locale, strategy type and a string elastic-domain flag.
 */
namespace Kingdee.BOS.BusinessEntity.InitImplementation
{
    public class InitGuideBasicData
    {
        public string BasicDataFormId { get; set; }
        public string IsElasticDomain { get; set; }
        public int StrategyType { get; set; }
        public int BasicDataFID { get; set; }
        public int LocaleID { get; set; }
        public string BasicDataFormName { get; set; }

        public string Description { get; set; }
    }
}
