/*
 * Defines the electronic-signature element that the print designer places on a report. It keeps
 * the element's layout settings (orientation, preview amount, text and image box sizes, wrapping,
 * overflow, text visibility, image size mode and alignment) in plain fields behind properties, and
 * the constructor seeds them with defaults. The overrides give the base element class what it
 * needs for this kind of element: a new renderer, a fixed type key and ID prefix, a localized type
 * prompt, and the property panels the designer shows.
 */
using Kingdee.BOS.Resource;
using Kingdee.BOS.NotePrinting.ZENTEDEX.Style;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Model.IO;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Renderer;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Designer.GUI.Property.Provider;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Designer.Renderer;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Engine;

namespace Kingdee.BOS.NotePrinting.ReportOne.Print.Designer.Element
{
    public class ESignatureObject : AbstractR1PrintObjectWidthData
    {
        #region 构造函数
        /// <summary>
        /// Seeds each new element with its starting settings: a 250x80 text box, a 250x100 image
        /// box, the image at original size anchored top-left, text shown and wrapped, and overflow
        /// not hidden. Orientation starts at 1 and preview amount at 3.
        /// </summary>
        public ESignatureObject()
        {
            this.Orientation = 1;
            this.PreviewAmount = 3;
            this.ImageSizeMode = ESignatureImageSizeMode.OriginalSize;
            this.TextWidth = 250;
            this.TextHeight = 80;
            this.ImageWidth = 250;
            this.ImageHeight = 100;
            this.IsAutoBreak = true;
            this.IsOverflowHidden = false;
            this.IsTextVisible = true;
            this.ImageHorizontalAlignment = Kingdee.BOS.NotePrinting.ZENTEDEX.Style.HorizontalAlignment.LEFT;
            this.ImageVerticalAlignment = Kingdee.BOS.NotePrinting.ZENTEDEX.Style.VerticalAlignment.TOP;
        }
        #endregion

        /// <summary>
        /// Backing fields for the properties below. The setters store values as given, with no
        /// range check, so zero or negative sizes are kept as they are.
        /// </summary>
        int orientation;
        int previewAmount;
        int textWidth;
        int textHeight;
        int imageWidth;
        int imageHeight;
        bool isAutoBreak;
        bool isOverflowHidden;
        bool isTextVisible;
        ESignatureImageSizeMode imageSizeMode;
        Kingdee.BOS.NotePrinting.ZENTEDEX.Style.HorizontalAlignment imageHorizontalAlignment;
        Kingdee.BOS.NotePrinting.ZENTEDEX.Style.VerticalAlignment imageVerticalAlignment;

        /// <summary>
        /// 方向
        /// </summary>
        public int Orientation
        {
            get { return this.orientation; }
            set { this.orientation = value; }
        }

        /// <summary>
        /// 预览数量
        /// </summary>
        public int PreviewAmount
        {
            get { return this.previewAmount; }
            set { this.previewAmount = value; }
        }

        /// <summary>
        /// 印章文本宽度
        /// </summary>
        public int TextWidth
        {
            get { return this.textWidth; }
            set { this.textWidth = value; }
        }

        /// <summary>
        /// 印章文本高度
        /// </summary>
        public int TextHeight
        {
            get { return this.textHeight; }
            set { this.textHeight = value; }
        }

        /// <summary>
        /// 图片缩放宽度
        /// </summary>
        public int ImageWidth
        {
            get { return this.imageWidth; }
            set { this.imageWidth = value; }
        }

        /// <summary>
        /// 图片缩放高度
        /// </summary>
        public int ImageHeight
        {
            get { return this.imageHeight; }
            set { this.imageHeight = value; }
        }

        /// <summary>
        /// 文本过长自动换行
        /// </summary>
        public bool IsAutoBreak
        {
            get { return this.isAutoBreak; }
            set { this.isAutoBreak = value; }
        }

        /// <summary>
        /// 超长部分隐藏
        /// </summary>
        public bool IsOverflowHidden
        {
            get { return this.isOverflowHidden; }
            set { this.isOverflowHidden = value; }
        }

        /// <summary>
        /// 显示印章文本
        /// </summary>
        public bool IsTextVisible
        {
            get { return this.isTextVisible; }
            set { this.isTextVisible = value; }
        }

        /// <summary>
        /// 图片大小匹配类型
        /// </summary>
        public ESignatureImageSizeMode ImageSizeMode
        {
            get { return this.imageSizeMode; }
            set { this.imageSizeMode = value; }
        }

        /// <summary>
        /// 图片水平对齐
        /// </summary>
        public Kingdee.BOS.NotePrinting.ZENTEDEX.Style.HorizontalAlignment ImageHorizontalAlignment
        {
            get { return this.imageHorizontalAlignment; }
            set { this.imageHorizontalAlignment = value; }
        }

        /// <summary>
        /// 图片垂直对齐
        /// </summary>
        public Kingdee.BOS.NotePrinting.ZENTEDEX.Style.VerticalAlignment ImageVerticalAlignment
        {
            get { return this.imageVerticalAlignment; }
            set { this.imageVerticalAlignment = value; }
        }

        /// <summary>
        /// Returns the constant 1 for every instance, whatever its settings.
        /// </summary>
        public override int ElementType
        {
            get { return 1; }
        }

        /// <summary>
        /// Builds a fresh ESignatureRenderer on each call, so no renderer instance is shared
        /// between calls.
        /// </summary>
        protected override IReportObjectRenderer CreateRenderer()
        {
            return new ESignatureRenderer();
        }

        /// <summary>
        /// 获取类型
        /// </summary>
        /// <returns></returns>
        public override string GetType()
        {
            // Gives the node name constant for electronic signatures, not the runtime CLR type.
            return R1PrintConstant.Node_ESignature;
        }
        /// <summary>
        /// 获取ID 前缀
        /// </summary>
        /// <returns></returns>
        public override string GetIdPrefix()
        {
            // The same lowercase literal is returned for every instance.
            return "esignature";
        }

        /// <summary>
        /// 类型提示
        /// </summary>
        /// <returns></returns>
        public override string GetTypePrompt()
        {
            // Loads the localized prompt through ResManager by resource key for the BOS subsystem.
            // The Chinese literal means "electronic signature", and the empty array passes no
            // format arguments.
            return ResManager.LoadKDString("电子签章", "002425000006728", SubSystemType.BOS, new object[0]);
        }

        /// <summary>
        /// 支持的属性
        /// </summary>
        /// <param name="co"></param>
        /// <returns></returns>
        public override string[] GetPropertyPanelKeys(ICompositeObject co)
        {
            // Gives four panels in a fixed order: signature settings, style, border, then the
            // common report-object panel. The co argument is not read, so every element gets the
            // same list.
            return new string[]
            {
                R1PrintPropertyPanelProvider.ESignatureSetting,
                R1PrintPropertyPanelProvider.Style,
                R1PrintPropertyPanelProvider.Border,
                R1PrintPropertyPanelProvider.ReportObjectCommon
            };
        }

        /// <summary>
        /// Public mutable fields, unlike the settings above, which are properties. Their
        /// initializers run before the constructor body, so each new instance starts with padding
        /// 5, border 1 and row spacing 15.
        /// </summary>
        public int PaddingWidth = 5;
        public int BorderWidth = 1;
        public int RowSpacing = 15;
    }
}
