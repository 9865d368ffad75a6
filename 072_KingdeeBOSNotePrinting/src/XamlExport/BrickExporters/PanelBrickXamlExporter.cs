/*
 * Exports panel bricks through the shared visual-brick logic, allowing child bricks.
 */
using DevExpress.XtraPrinting;

namespace Kingdee.BOS.NotePrinting.XamlExport.BrickExporters
{
    internal class PanelBrickXamlExporter: VisualBrickXamlExporter
    {
        public override bool CanBrickHaveChildren()
        {
            return true;
        }
    }
}
