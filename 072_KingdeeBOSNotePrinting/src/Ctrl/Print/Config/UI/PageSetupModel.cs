/*
 * Page-setup settings held as plain properties: frugal printing, header and footer alignment,
 * watermark on the first page, background colour, image and fill mode, centring, and X/Y page
 * offsets. Set copies part of another model's state, and Clone builds a new model through Set.
 * SetDefault resets frugal printing and the alignments, and the static constructor prepares the
 * default watermark style shared by all instances.
 */
using System.Drawing;
using System.Drawing.Printing;
using Kingdee.BOS.NotePrinting.Ctrl.Print.Control;
using Kingdee.BOS.NotePrinting.Ctrl.Print.UI.Component;
using Kingdee.BOS.NotePrinting.ZENTEDEX.Style;

namespace Kingdee.BOS.NotePrinting.Ctrl.Print.Config.UI
{
    /// <summary>
    /// <p>这套框架是为了适应不同情景显示不同风格而设计的</p>
    /// <p>这个类作为页面设置的配置类</p>
    /// </summary>
    public class PageSetupModel : AbstractConfigModel
    {
        /// <summary>
        /// Values for HeaderAlign and FooterAlign, both of which start at FIX.
        /// </summary>
        public const int FIX = 0;
        public const int FLOAT = 1;

        private bool isFrugalPrint = false;

        private int footerAlign = PageSetupModel.FIX;

        private int headerAlign = PageSetupModel.FIX;

        private bool isWaterMarkOnFirstPage = false;

        /*
         * 背景
         */
        private Color backGroundColor;
        private Image backGroundImage;

        private byte backGroundImage_FillMode = 0;//FillModel.TILEED

        /// <summary>
        /// Values for CenterAlign; new models start at CENTERALIGN_DEFAULT (0).
        /// </summary>
        public static int CENTERALIGN_DEFAULT = 0;
        public static int CENTERALIGN_HORIZONTAL = 1;
        public static int CENTERALIGN_VERTICAL = 2;
        public static int CENTERALIGN_CENTER = 3;

        public static Style WATERMARK_DEFAULTSTYLE;


        /// <summary>
        /// Runs once, before the type is first used. It starts from the default style attributes
        /// and sets font colour (173,173,173), font size 70 and rotation -45 for the watermark
        /// style.
        /// </summary>
        static PageSetupModel()
        {
            StyleAttributes wsa = Styles.getDefaultSA();
            wsa.setFontColor(Color.FromArgb(173, 173, 173));
            wsa.setFontSize(70);
            wsa.setRotation(-45);
            WATERMARK_DEFAULTSTYLE = Styles.getStyle(wsa);
        }
        public bool IsFrugalPrint
        {
            get
            {
                return (isFrugalPrint);
            }
            set
            {
                isFrugalPrint = value;
            }
        }

        public int FooterAlign
        {
            get
            {
                return footerAlign;
            }
            set
            {
                footerAlign = value;
            }
        }

        public bool IsWaterMarkOnFirstPage
        {
            get
            {
                return (isWaterMarkOnFirstPage);
            }
            set
            {
                isWaterMarkOnFirstPage = value;
            }
        }

        public Image BackGroundImage
        {
            get
            {
                return (backGroundImage);
            }
            set
            {
                backGroundImage = value;
            }
        }

        public Color BackGroundColor
        {
            get
            {
                return (backGroundColor);
            }
            set
            {
                backGroundColor = value;
            }
        }

        public byte BackGroundImage_FillMode
        {
            get
            {
                return (backGroundImage_FillMode);
            }
            set
            {
                backGroundImage_FillMode = value;
            }
        }
        
        private int centerAlign = PageSetupModel.CENTERALIGN_DEFAULT;

        public int CenterAlign
        {
            get
            {
                return centerAlign;
            }
            set
            {
                centerAlign = value;
            }
        }

        private float pageAdjustX = 0;

        public float PageAdjustX
        {
            get
            {
                return pageAdjustX;
            }
            set
            {
                pageAdjustX = value;
            }
        }

        private float pageAdjustY = 0;

        public float PageAdjustY
        {
            get
            {
                return pageAdjustY;
            }
            set
            {
                pageAdjustY = value;
            }
        }

        public int HeaderAlign
        {
            get
            {
                return headerAlign;
            }
            set
            {
                headerAlign = value;
            }
        }

        public PageSetupModel()
        {
        }

        /// <summary>
        /// Resets only frugal printing and the header/footer alignment. Background, the watermark
        /// flag, centring and page offsets keep their values.
        /// </summary>
        public override void SetDefault()
        {
            Clear();
            isFrugalPrint = false;
            footerAlign = FIX;
            headerAlign = FIX;
        }

        public void Clear()
        {
        }


        public override IXmlTranslate CreateXmlTrans()
        {
            return null;
        }

        /// <summary>
        /// from must be a PageSetupModel, or the cast throws. Only the background image, colour and
        /// fill mode and the two alignments are copied, and the image is shared by reference.
        /// Frugal printing, the watermark flag, centring and page offsets are not taken over.
        /// </summary>
        public override void Set(IConfigModel from)
        {
            PageSetupModel model = (PageSetupModel)from;
            this.backGroundImage = model.backGroundImage;
            this.backGroundColor = model.backGroundColor;
            this.backGroundImage_FillMode = model.backGroundImage_FillMode;
            this.footerAlign = model.footerAlign;
            this.headerAlign = model.headerAlign;
        }

        public override object Clone()
        {
            // The copy carries only the fields Set copies; every other field keeps a new model's
            // defaults.
            PageSetupModel copy = new PageSetupModel();
            copy.Set(this);
            return copy;
        }
    }
}
