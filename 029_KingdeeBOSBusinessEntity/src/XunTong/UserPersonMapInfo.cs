/*
 * Maps one user id and name to a person id, with salt strings and a salt type alongside.
 */
using Kingdee.BOS.Orm;
using Kingdee.BOS;
namespace Kingdee.BOS.BusinessEntity.XunTong
{
    public class UserPersonMapInfo
    {
        public string userId { get; set; }
        public string userName { get; set; }
        public string personId { get; set; }
        public string userSalt { get; set; }
        public string saltType { get; set; }
        public string salt { get; set; }
    }
}
