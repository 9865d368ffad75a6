/*
 * Brand provider whose BrandInfo is a localized resource string, loaded once for each instance.
 * The setter only reads the field, so assigning BrandInfo leaves it unchanged.
 */
using Kingdee.BOS.Resource;

namespace Kingdee.BOS.Core.VelvaLia.CollaborativeCloud
{
    public class CollaborativeCloud : ICollaborativeCloud
    {
        private string _BrandInfo = ResManager.LoadKDString("协同云", $"00215199000006743", SubSystemType.BOS, new object[0]);

        public string BrandInfo
        {
            get
            {
                return this._BrandInfo;
            }
            set
            {
                string brandInfo = this._BrandInfo;
            }
        }
    }
}
