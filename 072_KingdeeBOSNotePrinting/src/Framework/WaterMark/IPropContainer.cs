using System;
using System.Collections.Generic;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;

namespace Kingdee.BOS.NotePrinting.Framework.WaterMark
{
    /// <summary>
    /// A container of watermark property items.
    /// </summary>
    internal interface IPropContainer
    {
        void AddProperty(IPropItem propItem);
    }
}
