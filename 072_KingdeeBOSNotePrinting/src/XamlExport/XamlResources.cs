/*
 * Defines two XAML export resources. ImageResource wraps an Image with an optional static-resource
 * key and template id. XamlBorderStyle holds border width, colours, sides, padding and optional
 * per-side widths. Both override Equals and GetHashCode so that equal values hash alike.
 * ImageResource compares the wrapped Image objects, while XamlBorderStyle compares every field by
 * value.
 */
using System.Drawing;
using DevExpress.XtraPrinting.Native;
using DevExpress.XtraPrinting;
using DevExpress.Utils;
using DevExpress.XtraPrinting.Drawing;

namespace Kingdee.BOS.NotePrinting.XamlExport
{
    internal class ImageResource : XamlResourceBase
    {
        #region Private fields

        private Image image;
        private string staticResKey;
        private string templateId;
        #endregion
        #region Internal methods

        /// <summary>
        /// Leaves StaticResKey and TemplateId null.
        /// </summary>
        public ImageResource(Image image)
        {
            this.image = image;
        }

        public ImageResource(string resKey,Image img)
        {
            this.StaticResKey = resKey;
            this.image = img;
        }
        public ImageResource(string templateId, string resKey, Image img)
        {
            this.TemplateId = templateId;
            this.StaticResKey = resKey;
            this.image = img;
        }

        internal string StaticResKey
        {
            get { return staticResKey; }
            private set { staticResKey = value; }
        }
        internal string TemplateId
        {
            get { return templateId; }
            private set { templateId = value; }
        }

        /// <summary>
        /// Two resources are equal when their images have the same Size and the other image's hash
        /// code matches this resource's, which is its own image's hash code. StaticResKey and
        /// TemplateId play no part, so two resources with different keys around the same image are
        /// equal.
        /// </summary>
        public override bool Equals(object obj)
        {
            ImageResource res = obj as ImageResource;
            return res != null && res.Image.Size == this.image.Size && res.image.GetHashCode() == this.GetHashCode();
        }

        /// <summary>
        /// Delegates to the wrapped Image, which keeps the hash in line with the hash comparison in
        /// Equals.
        /// </summary>
        public override int GetHashCode()
        {
            return Image.GetHashCode();
        }

        #endregion

        #region Properties

        public Image Image
        {
            get
            {
                return image;
            }
        }

        #endregion
    }

    /// <summary>
    /// Describes the border and background of an exported element, compared by value so that
    /// identical styles can share one resource.
    /// </summary>
    internal class XamlBorderStyle : XamlResourceBase
    {
        #region Private fields

        private Color backColor;
        private Color borderBrush;
        private float borderWidht;
        private PaddingInfo padding;
        private BorderSide sides;
        /// <summary>
        /// Typed as object; only an int[] value takes part in Equals and GetHashCode, and any other
        /// value is treated like null.
        /// </summary>
        private object borderWidthArray;

        #endregion

        #region Constructor

        public XamlBorderStyle(float borderWidth, Color borderBrush, BorderSide sides, Color backColor, PaddingInfo padding, object borderWidthArray)
        {
            this.borderWidht = borderWidth;
            this.borderBrush = borderBrush;
            this.sides = sides;
            this.backColor = backColor;
            this.padding = padding;
            this.borderWidthArray = borderWidthArray;
        }

        public override bool Equals(object obj)
        {
            XamlBorderStyle style = obj as XamlBorderStyle;
            if (style == null)
            {
                return false;
            }

            // The scalar fields must all match before the width arrays are compared.
            if (style.BorderWidht == this.borderWidht && style.BorderBrush == this.borderBrush && style.Sides == this.sides && style.BackColor == this.backColor && style.Padding == this.padding)
            {
                int[] ownWidths = this.borderWidthArray as int[];
                int[] otherWidths = style.borderWidthArray as int[];
                // Both sides without an int[] count as equal, and exactly one side without one
                // counts as unequal. Example: two styles with the same fields, one holding
                // {1,1,1,1} and the other null, are unequal.
                if (ownWidths == null || otherWidths == null) return ownWidths == otherWidths;
                if (ownWidths.Length != otherWidths.Length) return false;
                for (int i = 0; i < ownWidths.Length; i++)
                {
                    if (ownWidths[i] != otherWidths[i]) return false;
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// Adds the four widths to the hash only when the array is an int[] of length 4. Any other
        /// array, such as {1,1}, hashes as if there were none, while Equals still compares it. The
        /// border width is truncated to int, so 1.2 and 1.8 hash the same, but Equals keeps them
        /// apart. Equal styles still get equal hashes.
        /// </summary>
        public override int GetHashCode()
        {
            int[] widthArray = (this.BorderWidthArray as int[]);
            if (widthArray == null || widthArray.Length != 4)
                return DevExpress.Utils.HashCodeHelper.CalcHashCode(new int[] { (int)borderWidht, borderBrush.GetHashCode(), (int)sides, backColor.GetHashCode(), padding.GetHashCode() });
            else
                return DevExpress.Utils.HashCodeHelper.CalcHashCode(new int[]
                     {
                           (int)borderWidht,
                           borderBrush.GetHashCode(),
                           (int)sides,
                           backColor.GetHashCode(),
                           padding.GetHashCode(),
                           widthArray[0],
                           widthArray[1],
                           widthArray[2],
                           widthArray[3],
                      });
        }

        #endregion

        #region Propertties

        public Color BackColor
        {
            get
            {
                return backColor;
            }
        }

        public Color BorderBrush
        {
            get
            {
                return borderBrush;
            }
        }

        /// <summary>
        /// Returns the single border width passed to the constructor, separate from the per-side
        /// widths in BorderWidthArray.
        /// </summary>
        public float BorderWidht
        {
            get
            {
                return borderWidht;
            }
        }

        public PaddingInfo Padding
        {
            get
            {
                return padding;
            }
        }

        public BorderSide Sides
        {
            get
            {
                return sides;
            }
        }

        public object BorderWidthArray
        {
            get
            {
                return borderWidthArray;
            }
        }

        #endregion
    }
}
