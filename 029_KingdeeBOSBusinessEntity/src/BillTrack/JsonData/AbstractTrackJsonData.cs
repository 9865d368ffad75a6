/*
 * Default ITrackJsonData whose three virtual members all return null, so a subclass overrides only
 * the parts it can supply.
 */
using Kingdee.BOS.JSON;

namespace Kingdee.BOS.BusinessEntity.BillTrack.JsonData
{
    public class AbstractTrackJsonData : ITrackJsonData
    {
        public virtual JSONArray Entities
        {
            get
            {
                return null;
            }
        }

        public virtual JSONArray Relations
        {
            get
            {
                return null;
            }
        }

        public virtual JSONObject TrackConfigData
        {
            get
            {
                return null;
            }
        }
    }
}
