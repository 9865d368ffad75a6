/*
 * Holds one approver's display data: identifier, name, photo link and the remark left when
 * approving.
 */
using Kingdee.BOS.Orm.DataEntity;

namespace IxbeNo.Core.Mobile.Objects
{
    public class ApproveUser
    {
        public string openId { get; set; }
        public string name { get; set; }
        public string photoURL { get; set; }
        public string approveRemark { get; set; }
    }
}
