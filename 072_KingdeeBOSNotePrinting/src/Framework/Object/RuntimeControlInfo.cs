/*
 * RuntimeControlInfo pairs a DevExpress brick with the control ID it was drawn for.
 * CreateControlInfo chooses a subclass from the brick's runtime type: ImgControlInfo for image
 * bricks and TxtControlInfo for text bricks. The color and text properties of TxtControlInfo read
 * and write straight through to the wrapped TextBrick.
 */
using System;
using System.Drawing;
using DevExpress.XtraPrinting;

namespace Kingdee.BOS.NotePrinting.Framework.Object
{
    /// <summary>
    /// 运行时，控件的信息
    /// </summary>
    public class RuntimeControlInfo
    {
        /// <summary>
        /// 控件ID
        /// </summary>
        public string ControlID { get; private set; }
        /// <summary>
        /// 底层Devexpress控件
        /// </summary>
        public Brick DevBrick { get; private set; }

        internal RuntimeControlInfo(string ctrlId, Brick brick)
        {
            ControlID = ctrlId;
            DevBrick = brick;
        }

        /// <summary>
        /// The type is tested with as-casts, so a null brick fails both tests.
        /// </summary>
        internal static RuntimeControlInfo CreateControlInfo(string ctrlId, Brick brick)
        {
            var img = brick as ImageBrick;
            if (img != null)
            {
                return new ImgControlInfo(ctrlId, img);
            }

            var txtControl = brick as TextBrick;
            if (txtControl != null)
            {

                return new TxtControlInfo(ctrlId, txtControl);
            }

            // Any other kind of brick, or a null brick, returns null, so callers must check the
            // result before using it.
            return null;
        }
    }

    /// <summary>
    /// 图像控件 辅助类
    /// </summary>
    public class ImgControlInfo : RuntimeControlInfo
    {
        internal ImgControlInfo(string ctrlId, ImageBrick imgBrick) : base(ctrlId, imgBrick)
        {
        }
    }

    /// <summary>
    /// 文本控件 辅助类
    /// </summary>
    public class TxtControlInfo : RuntimeControlInfo
    {
        internal TxtControlInfo(string ctrlId, TextBrick textBrick) : base(ctrlId, textBrick)
        {

        }
        /// <summary>
        /// 背景色
        /// </summary>
        public Color BackColor
        {
            // The cast holds because TxtControlInfo can only be constructed with a TextBrick.
            // Edits are applied to the wrapped brick itself, not to a copy.
            get { return ((TextBrick)DevBrick).BackColor; }
            set { ((TextBrick)DevBrick).BackColor = value; }
        }

        /// <summary>
        /// 前景色
        /// </summary>
        public Color ForeColor
        {
            get { return ((TextBrick)DevBrick).ForeColor; }
            set { ((TextBrick)DevBrick).ForeColor = value; }
        }

        /// <summary>
        /// 文本
        /// </summary>
        public string Text
        {
            get { return ((TextBrick)DevBrick).Text; }
            set { ((TextBrick)DevBrick).Text = value; }
        }


    }
}
