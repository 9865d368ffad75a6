/*
 * A text element that behaves exactly like TextObject except for its identity: its own type key,
 * id prefix, localized type prompt and element type code.
 */
using Kingdee.BOS.NotePrinting.ReportOne.Common.Element;
using Kingdee.BOS.NotePrinting.ReportOne.Common;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Designer.Renderer;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Renderer;
using Kingdee.BOS.NotePrinting.ZENTEDEX.Style;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Engine.Function;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Data;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Model.IO;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Engine;
using Kingdee.BOS.Resource;

namespace Kingdee.BOS.NotePrinting.ReportOne.Print.Designer.Element
{
    internal class AdjustHeightTextObject: TextObject
    {
        /// <summary>
        /// Shared by GetType and GetIdPrefix, so the saved type and generated ids use the same
        /// string.
        /// </summary>
        public static readonly string Key = "AdjustHeightText";
        public override string GetType()
        {
            return Key;
        }

        public override string GetIdPrefix()
        {
            return Key;
        }

        public override string GetTypePrompt()
        {
            return ResManager.LoadKDString("文本(自适应)", "00215212000004020", SubSystemType.NPRINT);
        }

        /// <summary>
        /// Separates this element from plain text, which reports a different code.
        /// </summary>
        public override int ElementType
        {
            get
            {
                return 60007;
            }
        }
    }
}
