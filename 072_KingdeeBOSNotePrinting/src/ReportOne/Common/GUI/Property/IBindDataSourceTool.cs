/*
 * Receives a data manager, data source name and Field to bind, and a flag toggling event
 * cancellation.
 */
using Kingdee.BOS.NotePrinting.ReportOne.Common.Data;
namespace Kingdee.BOS.NotePrinting.ReportOne.Common.GUI.Property
{
    public interface IBindDataSourceTool
    {
        void SetBindValue(IR1DataManager dataManager, string dataSourceName, Field field);

        void SetCancelEventHandler(bool val);
    }
}
