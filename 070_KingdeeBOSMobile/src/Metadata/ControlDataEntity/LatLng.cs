/*
 * Coordinate types: LatLng's default constructor fills in fixed coordinates rather than zeros, and
 * MarkerOptions adds a title to them.
 */
namespace Kingdee.BOS.Mobile.Metadata.ControlDataEntity
{
    /// <summary>
    /// 经纬度
    /// </summary>
    public class LatLng
    {
        public LatLng()
        {
            //深圳坐标
            this.latitude = 22.534776;
            this.longitude = 113.955612;
        }

        /// <summary>
        /// 纬度
        /// </summary>
        public double latitude { get; set; }

        /// <summary>
        /// 经度
        /// </summary>
        public double longitude { get; set; }
    }

    public class MarkerOptions : LatLng
    {
        public string title { get; set; }
    }
}
