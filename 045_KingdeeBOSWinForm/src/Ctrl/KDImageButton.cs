/*
 * A button whose background image swaps between a hover path and a leave path, each loaded through
 * Utils.GetImageByPath. Shape picks a preset pair of paths and shows the leave image at once. The
 * LeaveImagePath setter applies its image immediately, while a new HoverImagePath only shows on
 * the next hover. The constructor sets no image, so nothing appears until a setter runs or the
 * mouse leaves.
 */
using Kingdee.BOS.WinForm;
using System;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace Kingdee.BOS.WinForm.Ctrl
{
    /// <summary>
    /// 自定义按钮
    /// </summary>
    public class KDImageButton : Button
    {
        public enum ShapeType
        {
            Square,
            Radius
        }
        private ShapeType shapeType = ShapeType.Square;

        /// <summary>
        /// These defaults are the same paths the Square preset assigns.
        /// </summary>
        private string leaveImagePath = "Login\\btn_default.png";
        private string hoverImagePath = "Login\\btn_hover.png";

        public KDImageButton()
        {
     
            MouseLeave += KDImageButton_MouseLeave;
            // MouseHover fires only after the pointer rests on the button, so the hover image
            // appears with a short delay rather than on entry.
            MouseHover += KDImageButton_MouseHover;

        }

        private void KDImageButton_MouseHover(object sender, EventArgs e)
        {
            this.BackgroundImage = Utils.GetImageByPath(this.hoverImagePath);

        }

        private void KDImageButton_MouseLeave(object sender, EventArgs e)
        {
            this.BackgroundImage = Utils.GetImageByPath(this.leaveImagePath);
        }

        public string LeaveImagePath {
            get {
                return this.leaveImagePath;
            }
            set {
                this.leaveImagePath = value;
                this.BackgroundImage = Utils.GetImageByPath(this.leaveImagePath);
                this.Invalidate();
            }
        }

        public string HoverImagePath {
            get {
                return this.hoverImagePath;
            }
            // The current image is not refreshed here, so the new path takes effect on the next
            // hover.
            set {
                this.hoverImagePath = value;
            }
        }

        public ShapeType Shape
        {
            get
            {
                return this.shapeType;
            }
            set
            {
                // Setting Shape overwrites any custom paths set earlier, so set Shape before
                // LeaveImagePath or HoverImagePath.
                this.shapeType = value;
                switch (this.shapeType)
                {
                    case ShapeType.Square:
                        this.leaveImagePath = "Login\\btn_default.png";
                        this.hoverImagePath = "Login\\btn_hover.png";
                        this.BackgroundImage =Utils.GetImageByPath(leaveImagePath);
                        this.Invalidate();
                        break;
                    case ShapeType.Radius:
                        this.leaveImagePath = "Login\\btn_radius.png";
                        this.hoverImagePath = "Login\\btn_radius_hover.png";
                        this.BackgroundImage =Utils.GetImageByPath(leaveImagePath);
                        this.Invalidate();
                        break;
                }
            }
        } 
    }
}
