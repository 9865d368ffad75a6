/*
 * Empty class with only a parameterless constructor; it holds no state.
 */
namespace Kingdee.BOS.BusinessEntity.UserManager
{
    public class UserLock
    {
        public UserLock()
        {

        }
    }
}
