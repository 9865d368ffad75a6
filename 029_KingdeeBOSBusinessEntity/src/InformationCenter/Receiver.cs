/*
 * Pairs an int id with a passport id string.
 */
namespace Kingdee.BOS.BusinessEntity.InformationCenter
{
    public class Receiver
    {
        public int FID { get; set; }

        public string FKDPassportId { get; set; }

    }
}
