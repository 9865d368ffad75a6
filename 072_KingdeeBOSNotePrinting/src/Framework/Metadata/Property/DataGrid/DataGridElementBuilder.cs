/*
 * Keeps the property singletons used by data grid elements and adds them to a caller's property
 * bag. The list holds three instances and is built once, when the type is first used.
 */
using System.Collections.Concurrent;
using System.Collections.Generic;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Element.Properties.Grid;

namespace Kingdee.BOS.NotePrinting.Framework.Metadata.Property.DataGrid
{
    using ReportOne.Common.Element.Properties;
    using ReportOne.Print.Designer.Element.Grid.DataGrid;

    /// <summary>
    /// 所有数据集网格元素中的属性
    /// </summary>
    internal static class DataGridElementBuilder
    {
        private static List<AbstractElementProperty> Properties = new List<AbstractElementProperty>
        {
            DRowBlankTextProperty.Instance(),
            DRowBlankIdxProperty.Instance(),
            IsDataSourceEmptyProperty.Instance(),
        };

        public static void RegistProperty(ConcurrentBag<AbstractElementProperty> properties)
        {
            // Each call adds all three instances again, and ConcurrentBag keeps duplicates.
            Properties.ForEach(properties.Add);
        }
    }
}
