/*
 * A label whose text is resolved as a variable at print time, and whose background comes only from
 * its own style.
 */
using Kingdee.BOS.NotePrinting.Ctrl.Print.Util;
using System.Drawing;

namespace Kingdee.BOS.NotePrinting.Ctrl.Print.UI.Component
{
    public class VariantLabelCell : LabelCell
    {
        public override string getParserText(PainterInfo info)
        {
            string _text = base._text;
            // Strips the &[ ] wrapper before parsing: for "&[X]" the length is 4, so Substring(2,
            // 1) gives "X". Other text is passed on unchanged.
            if (_text != null && _text.StartsWith("&[") && _text.EndsWith("]"))
            {
                _text = _text.Substring(2, _text.Length - 3);
            }
            return KDPrinterUtils.parseVariant(info, _text);
        }

        /// <summary>
        /// 取消背景色为空时使用默认打印格式的背景色的判断，否则套打格式的单张打印设置背景色为空时无效
        /// </summary>
        /// <returns></returns>
        public override Color GetBackGround()
        {
            if (Style != null) return Style.getBackground();
            return Color.Empty;
        }
    }
}
