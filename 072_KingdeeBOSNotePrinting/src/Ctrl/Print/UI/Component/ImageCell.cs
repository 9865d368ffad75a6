/*
 * Holds an image and its display settings for ImageCellView on the middle layer: a scale, a flag
 * read back through GetLastActualPrint, the text kept in NullOutPutText, a static resource key and
 * a white-background flag. Values are only stored and returned here; nothing is computed.
 */
using System.Drawing;


namespace Kingdee.BOS.NotePrinting.Ctrl.Print.UI.Component
{
    public class ImageCell : PainterCell
    {

        private System.Drawing.Image image;
        /// <summary>
        /// Stays 0 until setScale is called.
        /// </summary>
        private int scale = 0;
        private bool lastActualPrint = false;
        private string _nullOutPutText;
        private string _staticResKey;

        /// <summary>
        /// QRCode 是否需要默认白色背景
        /// </summary>
        private bool _usedWhiteBackground;

        public ImageCell()
        {
            layer = OBTEVIKConstant.LAYER_MIDDLE;
        }

        public ImageCell(System.Drawing.Image ima)
        {
            // This constructor does not chain to the parameterless one, so it repeats the layer
            // assignment; both must keep the same layer.
            layer = OBTEVIKConstant.LAYER_MIDDLE;
            setImage(ima);
        }

        public override void UpdateView()
        {
            PainterView = Kingdee.BOS.NotePrinting.Ctrl.Print.UI.View.ImageCellView.createPainterView();
        }

        public void setImage(System.Drawing.Image ima)
        {
            // Stores the reference as given; a null image is accepted.
            image = ima;
        }

        public System.Drawing.Image getImage()
        {
            return image;
        }

        public int getScale()
        {
            return scale;
        }

        public void setScale(int scale)
        {
            this.scale = scale;
        }
        /// <summary>
        /// 设置是否立即打印
        /// </summary>
        /// <param name="lastActualPrint"></param>
        public void SetLastActualPrint(bool lastActualPrint)
        {
            this.lastActualPrint = lastActualPrint;
        }

        /// <summary>
        /// 是否进度打印
        /// </summary>
        /// <returns></returns>
        public bool GetLastActualPrint()
        {
            return lastActualPrint;
        }

        internal string NullOutPutText { get => _nullOutPutText; set => _nullOutPutText = value; }
        internal string StaticResKey { get => _staticResKey; set => _staticResKey = value; }
        internal bool UsedWhiteBackground { get => _usedWhiteBackground; set => _usedWhiteBackground = value; }
    }
}
