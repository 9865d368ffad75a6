/*
 * A flow layout panel driven by config. LoadSubConfig reads the maximum count per row, the
 * orientation, and margin and padding strings, and turns them into FlowDirection and Padding
 * values. At design time it draws a dotted outline. It also converts FlowDirection to and from a
 * numeric code for the layout designer.
 */
using System.Drawing;
using System.Windows.Forms;
using Kingdee.BOS.Resource;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Util;

namespace Kingdee.BOS.WinForm.Ctrl
{
    public class KDFlowLayoutPanel : FlowLayoutPanel, IKDControl, IKDContainer
    {


        #region IKDControl 成员

        public void LoadSubConfig(JSONObject config)
        {
            // If "maxcountperrow" is absent, it defaults to 0.
            MaxCountPerRow = config.GetValue<int>("maxcountperrow", 0);
            string orientation = config.GetValue<string>("orientation","horizontal");
            FlowDirection = GetOrientation(orientation);
            // The margin and padding strings share one parser; see GetPadding for the formats it
            // accepts.
            this.Margin = GetPadding(config.GetValue<string>("margin",string.Empty));
            this.Padding = GetPadding(config.GetValue<string>("padding", string.Empty));
        }

        public Control GetControl()
        {
            return this;
        }

        public LocaleValue LocalText { get; set; }

        #endregion

        /// <summary>
        /// This value is only stored here; the panel's own layout does not read it.
        /// </summary>
        public int MaxCountPerRow
        {
            get;
            set;
        }

        //是否在运行时态
        public bool IsRuntime { get; set; }

        #region 绘制相关

        /// <summary>
        /// 由orientation获得方向
        /// </summary>
        /// <param name="sOrientation"></param>
        /// <returns></returns>
        private FlowDirection GetOrientation(string sOrientation)
        {
            // Only "vertical" gives TopDown. "horizontal", "collayout" and any unknown string all
            // give LeftToRight.
            FlowDirection orientation = FlowDirection.LeftToRight;
            switch (sOrientation)
            {
                case "horizontal":
                    orientation = FlowDirection.LeftToRight ;
                    break;
                case "vertical":
                    orientation = FlowDirection.TopDown;
                    break;
                case "collayout":
                    orientation = FlowDirection.LeftToRight;
                    break;
                default: orientation = FlowDirection.LeftToRight;
                    break;
            }
            return orientation;
        }

        /// <summary>
        /// 由外边距字符串转载相应的外边距
        /// </summary>
        /// <param name="sPadding"></param>
        /// <returns></returns>
        private Padding GetPadding(string sPadding)
        {
            // A single value applies to all four sides, so "5" becomes (5,5,5,5). Four values are
            // read as left, top, right, bottom, so "1,2,3,4" gives left 1, top 2, right 3, bottom
            // 4. Any other count, such as "1,2", gives all zeros. A part that cannot be parsed
            // becomes 0.
            int left = 0, top = 0, right = 0, bottom = 0;
            if (!string.IsNullOrEmpty(sPadding))
            {
                string[] arrPadding = sPadding.Split(',');
                if (arrPadding.Length == 1)
                {
                    int result = 0;
                    int.TryParse(arrPadding[0], out result);
                    left = result;
                    right = result;
                    top = result;
                    bottom = result;
                }
                if (arrPadding.Length == 4)
                {
                    int.TryParse(arrPadding[0], out left);
                    int.TryParse(arrPadding[1], out top);
                    int.TryParse(arrPadding[2], out right);
                    int.TryParse(arrPadding[3], out bottom);
                }
            }
            return new Padding(left, top, right, bottom);
        }

        /// <summary>
        /// 设计时态显示外框，运行时态不显示外框
        /// </summary>
        /// <param name="e"></param>
        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            if (this.IsRuntime == false)
            {
                // One pixel is taken off the width and height so the right and bottom edges of the
                // dotted rectangle fall inside the client area and are not clipped.
                Rectangle rctBorder = new Rectangle(new Point(0, 0), new Size(this.Width, this.Height));
                Pen pen = new Pen(Color.Black, 1);
                pen.DashStyle = System.Drawing.Drawing2D.DashStyle.Dot;
                Rectangle rctPaint = new Rectangle(rctBorder.X,
                                                   rctBorder.Y,
                                                   rctBorder.Width - 1,
                                                   rctBorder.Height - 1);

                e.Graphics.DrawRectangle(pen, rctPaint);
            }
         
        }

        #endregion

        #region 布局设计时态，传值
        /// <summary>
        /// 为了向后兼容，还有一种方式是传一个int值来实现
        /// </summary>
        /// <param name="value"></param>
        public void setFlowDirection(int value)
        {
            // 0 gives TopDown, while 1 and 2 both give LeftToRight. Any other value leaves
            // FlowDirection unchanged.
            switch (value)
            { 
                case 0:
                    FlowDirection =FlowDirection.TopDown ;
                    break;
                case 1:
                    FlowDirection = FlowDirection.LeftToRight ;
                    break;
                case 2:
                    FlowDirection = FlowDirection.LeftToRight ;
                    break;
            }
        }
        /// <summary>
        /// 为了向后兼容,枚举转数值。
        /// </summary>
        /// <returns></returns>
        public int getFlowDirection()
        {
            // TopDown maps to 0, LeftToRight to 1, BottomUp to 2 and RightToLeft to 3. Passing 2
            // or 3 back to setFlowDirection does not restore BottomUp or RightToLeft.
            int flowDirection = 0;
            switch (FlowDirection)
            { 
                case FlowDirection.BottomUp:
                    flowDirection = 2;
                    break;
                case FlowDirection.LeftToRight:
                    flowDirection = 1;
                    break;
                case FlowDirection.RightToLeft:
                    flowDirection = 3;
                    break;
                case FlowDirection.TopDown:
                    flowDirection = 0;
                    break;
            }
            return flowDirection;
        }
        #endregion
    }
}
