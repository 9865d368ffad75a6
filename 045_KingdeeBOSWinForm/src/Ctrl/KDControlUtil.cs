/*
 * Extension helpers that apply configuration to WinForms controls. LoadBarImages makes sure a
 * BarManager has an ImageList and fills it with images named by each bar item's Tag, loading each
 * name once. LoadConfig names a control from the JSON id and then places it. Mobile common
 * controls get either a fixed 320 by 480 area or the configured bounds, and mobile preview charts
 * get only the name. All other controls get their dock style and, unless filling or a tab page,
 * their x, y, width and height.
 */
using Kingdee.BOS.JSON;
using Kingdee.BOS.Util;
using Kingdee.BOS.WinForm.Ctrl.MobileCtrl;
using Kingdee.BOS.WinForm.Ctrl.MobileCtrl4Preview;
using System.Text;
using DevExpress.XtraBars;
using System.Windows.Forms;
using Kingdee.BOS.Resource;

namespace Kingdee.BOS.WinForm.Ctrl
{
    /// <summary>
    /// 提供KDControl加载帮助方法的的工具类
    /// </summary>
    public static class KDControlUtil
    {
        /// <summary>
        /// 将BarManager中BarItem的Tag加载为对应的图片
        /// </summary>
        /// <param name="bar"></param>
        public static void LoadBarImages(this BarManager bar)
        {
            // A missing image list is created here and tied to the bar's container, so the items
            // have a list to index into.
            if (bar.Images == null)
            {
                ImageList xImageList = new ImageList(bar.Container);
                bar.Images = xImageList;
            }

            // The exact type check means a list of any other type, including a subclass of
            // ImageList, is left alone and no item indexes change.
            if (bar.Images.GetType() == typeof(ImageList))
            {
                SetBarImages(bar, bar.Images as ImageList);
            }
        }

        /// <summary>
        /// 设置工具栏图片
        /// </summary>
        /// <param name="bar"></param>
        /// <param name="xImageList"></param>
        private static void SetBarImages(BarManager bar, ImageList xImageList)
        {
            xImageList.ColorDepth = ColorDepth.Depth32Bit;
            // An item keeps its current ImageIndex unless its Tag yields a non-empty image key.
            foreach (BarItem item in bar.Items)
            {
                string image = "";
                if (item.Tag != null)
                {
                    image = StringUtils.GetString(item.Tag.ToString(), 1, ",");
                }

                int nImageIndex = item.ImageIndex;

                if (image.Length > 0)
                {
                    // Images are stored by key, so several items tagged with the same name share
                    // one entry and ResManager loads it only once.
                    try
                    {
                        //读取图片资源
                        if (xImageList.Images.ContainsKey(image) == false)
                        {
                            xImageList.Images.Add(image, ResManager.LoadImage(image));
                        }
                        nImageIndex = xImageList.Images.IndexOfKey(image);
                    }
                    catch
                    {
                        // Any failure while loading or adding the image sets index -1, which shows
                        // no image, and the loop goes on with the next item.
                        nImageIndex = -1;
                    }
                }
                item.ImageIndex = nImageIndex;
            }
        }

        /// <summary>
        /// 加载控件属性配置
        /// </summary>
        /// <param name="ctl"></param>
        /// <param name="config"></param>
        public static void LoadConfig(this IKDControl ctl, JSONObject config)
        {
            //读取id
            if (config.ContainsKey("id"))
            {
                // All placement below happens only when an id is present; a config without id
                // changes nothing.
                ctl.GetControl().Name = config.GetString("id");
                // Mobile common controls never get a Dock value here. A config with dock 5
                // (DockStyle.Fill) puts the control at 0,0 with size 320 by 480, and any other
                // dock value uses x, y, width and height from the config.
                if (ctl is KDMobileCommonControl){
                    if (config.ContainsKey("dock") && config.GetInt("dock") == (int)DockStyle.Fill) {
                        ctl.GetControl().Top = 0;
                        ctl.GetControl().Width = 320;
                        ctl.GetControl().Left = 0;
                        ctl.GetControl().Height = 480;
                    } else {
                        ctl.GetControl().Top = config.GetInt("y");
                        ctl.GetControl().Width = config.GetInt("width");
                        ctl.GetControl().Left = config.GetInt("x");
                        ctl.GetControl().Height = config.GetInt("height");
                    }
                    
                    return;
                }else if (ctl is KDMobileChart4Preview){
                    return;
                }
               
                //加载停靠风格
                if (config.ContainsKey("dock"))
                {
                    ctl.GetControl().Dock = (DockStyle)config.GetInt("dock");
                }

                // Filled controls and tab pages skip explicit bounds. Every other control,
                // including one docked to a side, gets the configured bounds after its dock style
                // is set.
                if (ctl.GetControl().Dock != DockStyle.Fill && !(ctl is KDTabPage))
                {
                    //因为样式的问题，即时是设置了控件的停靠风格，但控件的左上右下属性仍然为0，所以右边和下边定位会有问题，所以还是设置下。
                    ctl.GetControl().Top = config.GetInt("y");
                    ctl.GetControl().Width = config.GetInt("width");
                    ctl.GetControl().Left = config.GetInt("x");
                    ctl.GetControl().Height = config.GetInt("height");

                }
            }
        }
    }
}
