/*
 * Exposes a list view that accepts either area chart data or radar data; both overloads hand the
 * entity to the inherited SetValue, so the choice only affects compile-time typing.
 */
using Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel;
using Kingdee.BOS.Core.Interaction;
using Kingdee.BOS.Mobile.Metadata.ControlDataEntity;
using Kingdee.BOS.Util;
using System;

namespace Kingdee.BOS.Mobile.Metadata.ControlElement
{
    [Serializable]
    public  class ChartView: ListView
    {

        public void SetItems(ChartDataEntity items)
        {
            this.SetValue(items);
        }

        public void SetItems(RadarDataEntity items)
        {
            this.SetValue(items);
        }
    }
}
