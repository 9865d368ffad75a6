/*
 * Pairs a PaperOrientationWay value with a localized display name for it.
 */
using System.IO.Compression;
using Kingdee.BOS.JSON;
using Newtonsoft.Json.Linq;
using Kingdee.BOS.Resource;

namespace Kingdee.BOS.DataEntity.KDPrint
{
    public class PaperOrientationWayEntity
    {
        public PaperOrientationWay Id { get; set; }

        public string Name
        {
            get
            {
                // Only Landscape gets the landscape label. Every other value, including one not
                // named in the enum, gets the portrait label.
                if (Id != PaperOrientationWay.Landscape)
                {
                    return ResManager.LoadKDString("纵向", "014002000001114");
                }
                return ResManager.LoadKDString("横向", "014002000001111");
            }
        }

        public PaperOrientationWayEntity(PaperOrientationWay id)
        {
            Id = id;
        }
    }
}
