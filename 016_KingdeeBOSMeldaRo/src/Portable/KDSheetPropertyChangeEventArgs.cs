/*
 * Event data carrying only the name of the sheet property that changed, fixed at construction.
 */
using System;

namespace Kingdee.BOS.MeldaRo.Portable
{
    /// <summary>
    /// 表页属性变更事件参数：PropertyName 是变更的属性名（如 SheetName）
    /// </summary>
    public class KDSheetPropertyChangeEventArgs : EventArgs
    {
        public KDSheetPropertyChangeEventArgs(string propertyName)
        {
            this.PropertyName = propertyName;
        }

        public string PropertyName { get; private set; }
    }
}
