using System;
using System.Collections.Generic;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;

namespace Kingdee.BOS.NotePrinting.Framework.WaterMark
{
    /// <summary>
    /// A watermark property item that reports its changes.
    /// </summary>
    internal interface IPropItem
    {
        void RegistPropertyChanged(System.Action<PropertyChangedEventArgs> propChangedAct);
    }
}
