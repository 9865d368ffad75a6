/*
 * Holds a numeric FID and a passport ID string for one rejecter record.
 */
namespace Kingdee.BOS.BusinessEntity.InformationCenter
{
    public class Rejecter
    {
        public int FID { get; set; }

        public string FKDPassportId { get; set; }
    }
}
