/*
 * Describes an electronic signature container. Its constructors set the layout defaults: caption
 * on top and shown, an 80 by 40 image area, and stack orientation 0. CreateControl writes the
 * caption position, caption visibility and stack orientation, plus fixed scroll and stacking
 * values. GetBindStateCore turns the runtime IsHide flag into the visibility entry of the bound
 * state.
 */
using System;
using System.ComponentModel;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Orm.DataEntity;

namespace Kingdee.BOS.Core.Metadata.ControlElement
{
    /// <summary>
    /// 电子签名控件
    /// </summary>
    [Serializable]
    public class ESignatureAppearance : ContainerAppearance
    {
        /// <summary>
        /// Stored as a plain int in TextPosition. Only Top is given explicitly, so the values run
        /// Top 1, Right 2, Bottom 3, Left 4.
        /// </summary>
        private enum Position
        {
            /// <summary>
            /// 上方
            /// </summary>
            Top = 1,
            /// <summary>
            /// 右侧
            /// </summary>
            Right,
            /// <summary>
            /// 下方
            /// </summary>
            Bottom,
            /// <summary>
            /// 左侧
            /// </summary>
            Left
        };

        public ESignatureAppearance() : this("")
        {
            // These match the DefaultValue attributes on the properties, so a freshly built
            // instance equals the declared defaults.
            this.TextPosition = (int)Position.Top;
            this.TextVisible = true;
            this.ImageWidth = 80;
            this.ImageHeight = 40;
            this.StackOrientation = 0;
        }

        public ESignatureAppearance(string key) : base(key) 
        {
            this.ElementType = 82479;
            this.TextPosition = (int)Position.Top;
            this.TextVisible = true;
            this.ImageWidth = 80;
            this.ImageHeight = 40;
            this.StackOrientation = 0;
        }

        [SimpleProperty]
        [DefaultValue(82479)]
        public override int ElementType
        {
            get { return base.ElementType; }
            set { base.ElementType = value; }
        }

        [SimpleProperty]
        [DefaultValue(0)]
        public int StackOrientation { get; set; }

        [SimpleProperty]
        [DefaultValue((int)Position.Top)]
        public int TextPosition { get; set; }

        [SimpleProperty]
        [DefaultValue(true)]
        public bool TextVisible { get; set; }

        [SimpleProperty]
        [DefaultValue(80)]
        public int ImageWidth { get; set; }

        [SimpleProperty]
        [DefaultValue(40)]
        public int ImageHeight { get; set; }

        /// <summary>
        /// Carries no SimpleProperty attribute, unlike the layout properties above; it only feeds
        /// the visible flag in the bound state.
        /// </summary>
        public bool IsHide { get; set; }
        /// <summary>
        /// 生成客户端绑定的电子签名外观
        /// </summary>
        /// <returns></returns>
        public override JSONObject CreateControl()
        {
            JSONObject control = base.CreateControl();
            control.Put("xtype", "kdesignature");
            control.Put("textposition", this.TextPosition);
            control.Put("textvisible", this.TextVisible);
            control.Put("stackorientation", this.StackOrientation);
            control.Put("vscroll", 2);
            control.Put("hscroll", 2);
            control.Put("zindex", 0);
            return control;
        }

        public override JSONObject GetBindStateCore(IDynamicFormView view)
        {
            JSONObject state = base.GetBindStateCore(view);

            // Visibility is the inverse of IsHide. IsHide is false by default, so the signature is
            // shown unless IsHide is set.
            state.Put(FS_VISIBLE, !this.IsHide);

            return state;
        }
    }
}
