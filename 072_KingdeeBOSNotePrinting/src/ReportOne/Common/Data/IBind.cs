/*
 * Declares an element that is bound to data. GetDataSource and GetBindField give its current
 * binding. BindDraggedData binds it to a field dropped from a named data source, and
 * UpdateFieldInfo refreshes the field information from an IR1DataManager. The Field alias makes
 * Field mean the ReportOne data field here, not the metadata field element imported above.
 */
using System.Windows.Forms;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Element.Grid.Biz;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Designer.GUI.Property.Provider;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Renderer;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Designer.Renderer;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Element;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Element.Grid;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Engine;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Model.IO;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Designer.Element.Grid.LayoutGrid.CellValue;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Data;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Designer.Data;
using Kingdee.BOS.Resource;
using System;
using System.Collections.Generic;
using System.Linq;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.NotePrinting.Util;
using Kingdee.BOS.ServiceFacade.PelvaRa.Metadata;
using Field = Kingdee.BOS.NotePrinting.ReportOne.Common.Data.Field;

namespace Kingdee.BOS.NotePrinting.ReportOne.Common.Data
{
    /// <summary>
    /// An element bound to a data source and field, which takes fields dragged onto it.
    /// </summary>
    public interface IBind
    {
        /// <summary>
        /// Receives the data source name, the field, a sub element, the target control, a prompt
        /// title and the untyped mouse event of the drop.
        /// </summary>
        void BindDraggedData(string dsName, ReportOne.Common.Data.Field mf, IElement subElement, Control ctrl, string promptTitle, object mouseEvent);
        IBindField GetBindField();
        IBindDataSource GetDataSource();
        void UpdateFieldInfo(IR1DataManager dm);
    }
}
