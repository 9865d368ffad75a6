/*
 * Brand provider whose BrandInfo is a localized resource string, loaded once for each instance.
 * The setter only reads the field, so assigning BrandInfo leaves it unchanged.
 */
using Kingdee.BOS.Resource;

namespace Kingdee.BOS.Core.VelvaLia.CollaborativeCloud
{
    public class VelvaLiaCloud : ICollaborativeCloud
    {
        private string _BrandInfo = ResManager.LoadKDString("云之家", "00215199000007492", SubSystemType.BOS, new object[0]);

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
