/*
 * Exports a text widget as a label painter. Text that starts with &[ and ends with ], or that
 * contains an &[name] token of word characters, gets a VariantLabelCell with its text and a brick
 * painter view. Any other text, including null, gets an R1PLabelCell. ExportSpecial fills the view
 * only when it is an R1PLabelCell, copying text, cut-off flag and divide-char count, plus the
 * adjust-height flag when the widget supports it.
 */
using System.Text.RegularExpressions;
using Kingdee.BOS.NotePrinting.Ctrl.Print.UI.Component;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Common;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Engine.View;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Engine.Widget;

namespace Kingdee.BOS.NotePrinting.ReportOne.Print.Engine.Exporter.Impl
{
    public class StringNode_W2V : AR1PNode_W2V
    {
        protected override IPainter CreateViewt(IPrintWidget node)
        {
            AbstractPrintWidgetText current = (AbstractPrintWidgetText)node;
            string output = current.getOutputText();
            // Example: "&[a b]" passes this check even though its space fails the regex below,
            // while "Total &[Sum]" is caught only by the regex.
            if (output != null && output.StartsWith("&[") && output.EndsWith("]"))
            {
                VariantLabelCell labelcell = new VariantLabelCell();
                labelcell.PainterView = BrickR1PLabelCellView.createPainterView();
                labelcell.Text = output;
                return labelcell;
            }
            else
            {
                Regex currexp = new Regex("&\\[\\w+\\]");
                if (output != null && currexp.IsMatch(output))
                {
                    VariantLabelCell labelcell = new VariantLabelCell();
                    labelcell.PainterView = BrickR1PLabelCellView.createPainterView();
                    labelcell.Text = output;
                    return labelcell;
                }

            }
            return new R1PLabelCell();

        }

        protected override void ExportSpecial(IPrintWidget widget, IPainter view)
        {
            if (view is R1PLabelCell)
            {
                AbstractPrintWidgetText current = (AbstractPrintWidgetText)widget;
                R1PLabelCell labelcell = (R1PLabelCell)view;
                labelcell.Text = current.getOutputText();
                labelcell.IsTextCutOff = current.GetIsTextCutOff();
                labelcell.setDivideCharNums(current.GetDivideCharNums());
                //如果用户控制是否使用单元格内的文字 IsUseAdjustHeightRender动态调整个高度
                if (widget is IAdjustHeightRenderSupport)
                {
                    labelcell.setUseAdjustHeightRender(((IAdjustHeightRenderSupport)widget).IsUseAdjustHeightRender());
                }
            }
        }



    }
}
