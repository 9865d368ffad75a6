/*
 * Holds an FBillNo and an FNAME together with two script texts, FSQLSCRIPT and FORACLESCRIPT, for
 * the same entry.
 */
namespace Kingdee.BOS.BusinessEntity.ThirdSystem
{
    public class ThirdClearInfo
    {
        public string FBillNo { get; set; }

        public string FNAME { get; set; }

        public string FSQLSCRIPT { get ;set; }

        public string FORACLESCRIPT { get; set; }
    }
}
