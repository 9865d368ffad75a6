/*
 * Holds one string in a public field rather than a property.
 */
namespace Kingdee.BOS.BusinessEntity.CloudPlatform
{
    public class Member
    {
        public string member;
    }
}
