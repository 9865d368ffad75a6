/*
 * Serializable entry grid subtype that adds no members of its own.
 */
using System;


namespace Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel
{
    [Serializable]
    public class GanttChartView : EntryGrid
    {
        public GanttChartView()
            : base()
        { 
        
        }

    }
}
