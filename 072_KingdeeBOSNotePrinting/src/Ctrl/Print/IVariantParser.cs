using System;
using System.Collections;
using System.Collections.Generic;
using Kingdee.BOS.NotePrinting.Ctrl.Common.Util;
using Kingdee.BOS.NotePrinting.Ctrl.Print;
using Kingdee.BOS.NotePrinting.Ctrl.Print.UI.Component;
using System.Text;

namespace Kingdee.BOS.NotePrinting.Ctrl.Print
{
    /// <summary>
    /// Resolves the variables in print text (page number, count...).
    /// </summary>
    public interface IVariantParser
    {
        string parse(string name, PainterInfo info);
    }
}
