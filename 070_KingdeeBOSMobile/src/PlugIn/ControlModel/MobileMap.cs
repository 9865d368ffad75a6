/*
 * Map control model. Each method forwards a named call to the client map through
 * FormState.InvokeControlMethod and wraps its arguments in an object array.
 */
using Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel;
using Kingdee.BOS.Mobile.Metadata.ControlDataEntity;
using System.Linq;

namespace Kingdee.BOS.Mobile.PlugIn.ControlModel
{
    /// <summary>
    /// 地图表单控件对象
    /// </summary>
    public class MobileMap : Control
    {
        /// <summary>
        /// 比例标尺的经纬值
        /// </summary>
        /// <param name="location">指定要显示点的经纬度坐标</param>
        public void MoveCamera(LatLng location = null)
        {
            // The location is optional and is passed on as given, including null.
            this.FormState.InvokeControlMethod(this.ControlAppearance, "MoveCamera", new object[]
                {
                    location
                });
        }

        /// <summary>
        /// 添加多段折线
        /// </summary>
        /// <param name="markers">折线要显示的点集</param>
        public void AddPolyline(params MarkerOptions[] markers)
        {
            // The params array is turned into a list sent as one argument. A call with no markers
            // sends an empty list, and a null array makes ToList throw.
            this.FormState.InvokeControlMethod(this.ControlAppearance, "AddPolyline", new object[]
                {
                    markers.ToList()
                });
        }

        /// <summary>
        /// 在Map上添加点
        /// </summary>
        /// <param name="markers"></param>
        public void AddMarkers(params MarkerOptions[] markers)
        {
            // Works like AddPolyline, but the client adds separate points instead of a connected
            // line.
            this.FormState.InvokeControlMethod(this.ControlAppearance, "AddMarkers", new object[]
                {
                    markers.ToList()
                });
        }

        /// <summary>
        /// 重绘Map组件
        /// </summary>
        public void ClearAll()
        {
            // Sends an empty argument array, because the client call takes no parameters.
            this.FormState.InvokeControlMethod(ControlAppearance, "ClearAll", new object[] { });
        }
    }
}
