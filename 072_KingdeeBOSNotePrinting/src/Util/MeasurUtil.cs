/*
 * Measures text with GDI+ through one static Graphics, which the static constructor creates over
 * an image loaded from an embedded resource. The instance and static measuring methods all share
 * that surface and return sizes in its units.
 */
using System.Drawing;

namespace Kingdee.BOS.NotePrinting.Util
{
    class MeasurUtil
    {
        internal SizeF MeasureStringMin(string measureText, Font measureFont)
        {
            return _graphics.MeasureString(measureText, measureFont);
        }

        internal SizeF MeasureStringSizeF(string measureText, Font measureFont, SizeF layoutSize)
        {
            return _graphics.MeasureString(measureText, measureFont, layoutSize);
        }

        /// <summary>
        /// stringWidth is a maximum layout width: the text wraps to fit it, and the height grows
        /// with the number of lines.
        /// </summary>
        internal static SizeF MeasureStringWidth(string measureText, Font measureFont, int stringWidth)
        {
            return _graphics.MeasureString(measureText, measureFont, stringWidth);
        }

        private static readonly Graphics _graphics;

        /// <summary>
        /// 静态构造函数做内存初始化
        /// </summary>
        static MeasurUtil()
        {
            //因为GDI+也用不到其它东西，所以随便从DLL中取一个可用的无关的图片文件（都是资源文件），就是普普通通的流读取，文件头加载等一般操作。主要目的是生成Graphic实例，这样后续的操作都是像如下的代码一样简单了。  
            System.Reflection.Assembly myAssembly = System.Reflection.Assembly.GetExecutingAssembly();
            // If no resource has this name, the stream is null and Image.FromStream throws, which
            // makes the type fail to initialise.
            System.IO.Stream myStream = myAssembly.GetManifestResourceStream("Kingdee.BOS.NotePrinting.Image.MultiplePageForm.png");
            Image img = Image.FromStream(myStream);
            _graphics = Graphics.FromImage(img);
        }
    }
}
