/*
 * Exports each output container of a loop area onto one Canvas. Containers with children go
 * through the "Container" translater and the rest through the "Text" translater. Each translater
 * is fetched only on first need and then reused. Every painter is placed at its own container's
 * rectangle rather than at a running offset, and the canvas takes the loop area's rectangle size
 * plus one point.
 */
using System.Collections;
using System.Collections.Generic;

using Kingdee.BOS.NotePrinting.Ctrl.Print.UI.Component;
using Kingdee.BOS.NotePrinting.ZENTEDEX.Style;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Engine.Widget;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Engine.Widget.Loop;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Engine.View;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Engine.Exporter.Impl;
using Kingdee.BOS.NotePrinting.Ctrl.Print.Util;

namespace Kingdee.BOS.NotePrinting.ReportOne.Print.Engine.Exporter.Impl
{
    public class R1PLoopArea_W2V : AR1PNode_W2V
    {
        protected override IPainter CreateViewt(IPrintWidget node)
        {
            return new Canvas();
        }

        protected override void ExportSpecial(IPrintWidget widget, IPainter view)
        {
            StringNode_W2V stingNode = null;
            ContainerNode_W2V containerNode = null;

            PWLoopArea loopArea = (PWLoopArea)widget;
            Canvas panel = (Canvas)view;
            IList loopContainers = loopArea.getOutputContainers();

            for (int i = 0, count = loopContainers.Count;
                i < count;
                i++)
            {
                PWLoopContainer loopContainer = (PWLoopContainer)loopContainers[i];
                IPainter childView = null;
                if (loopContainer.HasChildren())
                {
                    // The exporter is handed to the container translater the first time it is
                    // fetched, before any container is exported through it.
                    if (containerNode == null)
                    {
                        containerNode = (ContainerNode_W2V)getExporter()
                           .GetTranslater<ContainerNode_W2V>("Container");
                        containerNode.SetExporter(getExporter());
                    }
                    containerNode.SetNode(loopContainer);
                    childView = containerNode.Exporting();
                }
                else
                {
                    if (stingNode == null)
                    {
                        stingNode = (StringNode_W2V)getExporter()
                             .GetTranslater<StringNode_W2V>("Text");
                    }
                    stingNode.SetNode(loopContainer);
                    childView = stingNode.Exporting();
                }

                // X and Y come straight from each container's rectangle, so containers can overlap
                // or leave gaps exactly as laid out.
                System.Drawing.Rectangle rect = loopContainer.Rectangle;
                childView.setPainterLocation((float)KDPrinterUtils.lomToPrintPoint(rect.X),

                        (float)KDPrinterUtils.lomToPrintPoint(rect.Y));

                panel.addPainter(childView);
            }

            // The size comes from the loop area's rectangle, not from its children, so a child
            // outside that rectangle does not enlarge the canvas.
            System.Drawing.Rectangle parentRect = loopArea.Rectangle;
            panel.setPainterSize((float)KDPrinterUtils.lomToPrintPoint(parentRect.Width) + 1,
                                (float)KDPrinterUtils.lomToPrintPoint(parentRect.Height) + 1);
        }
    }
}
