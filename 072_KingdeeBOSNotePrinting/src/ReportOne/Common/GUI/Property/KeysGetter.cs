/*
 * Adapts IElement.GetPropertyPanelKeys to KeysUtil.IGetKeys, passing the composite root object,
 * which KeysUtil sets to null when the root is not composite.
 */
using System;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Element;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Model.IO;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Utils;

namespace Kingdee.BOS.NotePrinting.ReportOne.Common.GUI.Property
{
    public class KeysGetter : KeysUtil.IGetKeys
    {
        public String[] getKeys(IElement ele, ICompositeObject co)
        {
            return ele.GetPropertyPanelKeys(co);
        }
    }
}
