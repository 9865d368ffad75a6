/*
 * Flat user record with id, name, password and salt, contact details and one organisation id, all
 * as strings.
 */
namespace Kingdee.BOS.BusinessEntity.XunTong
{
    public class UserDTOInfo
    {
        public string UserId { get; set; }
        public string Name { get; set; }
        public string Password { get; set; }
        public string PasswordSalt { get; set; }
        public string Phone { get; set; }
        public string Email { get; set; }
        public string OrgId { get; set; }
    }
}
