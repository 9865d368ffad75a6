/*
 * Carries one signature entry to the layout code: its caption and the image bytes drawn under or
 * beside it.
 */
using System.Collections.Generic;

namespace Kingdee.BOS.NotePrinting.Ctrl.Print.Util.ESignature
{
    /// <summary>
    /// 绘制项
    /// </summary>
    public class ESignaturePaintItem
    {
        #region fields

        private string _text;
        /// <summary>
        /// Entries may be null where an image could not be fetched, and drawing skips them.
        /// </summary>
        private List<byte[]> _imagesBytes;

        #endregion
        #region property

        /// <summary>
        /// 文本
        /// </summary>
        public string Text { get => _text; set => _text = value; }
        /// <summary>
        /// 图片数据
        /// </summary>
        public List<byte[]> ImagesBytes { get => _imagesBytes; set => _imagesBytes = value; }

        public ESignaturePaintItem() : base()
        {

        }
        #endregion
    }
}
