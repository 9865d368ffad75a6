/*
 * Format page for the selected report elements, built on DigitFormatPane. PrepareCtrlValue merges
 * the styles of the selection into one attribute set and shows it. updateElementValue then writes
 * that set back, so it must run after PrepareCtrlValue. verify delegates to ValidateData.
 */
using Kingdee.BOS.NotePrinting.Ctrl.Common;
using Kingdee.BOS.NotePrinting.ZENTEDEX.Style;
using Kingdee.BOS.NotePrinting.ZENTEDEX.Style.StyleDesigner;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Element;
using Kingdee.BOS.NotePrinting.ReportOne.Common.GUI.Core;
using Kingdee.BOS.NotePrinting.ReportOne.Common.GUI.Property;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Model.IO;
using Kingdee.BOS.Resource;

namespace Kingdee.BOS.NotePrinting.ReportOne.Print.Designer.GUI.Property
{
    public class PanelTextFormat : DigitFormatPane, IPropertyPanel
    {
        private StyleAttributes _saForSet;

        private void InitializeComponent()
        {
            this.SuspendLayout();
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.Name = "PanelTextFormat";
            this.ResumeLayout(false);
        }

        public string GetTitle()
        {
            return ResManager.LoadKDString("格式", "002024030007102", SubSystemType.BD);
        }

        public KDPanel GetPanel()
        {
            return this;
        }

        public void PrepareCtrlValue(ElementPath[] eps)
        {
            _saForSet = PanelStyle.mixFullSa(eps);
            // Cleared right after mixing, so only attributes changed afterwards count as dirty
            // when replaceDirty copies them.
            _saForSet.clearDirtyFlag();
            setSA(_saForSet);
        }

        public void updateElementValue(ElementPath[] eps)
        {
            for (int i = 0; i < eps.Length; i++)
            {
                IElement ele = (IElement)eps[i].getLastPathComponent();
                // Standalone report objects get their own style updated; any other element has the
                // set applied through the composite at the root of its path.
                if (ele is IReportObject && !(ele is ICompositeObject))
                {
                    StyleAttributes sa = ele.GetNotNullSA();
                    sa.replaceDirty(_saForSet);
                    ele.SetStyleAttribute(sa);
                }
                else
                {
                    ICompositeObject co = (ICompositeObject)eps[i].getRootPathComponent();
                    co.applySubElementStyle(ele, _saForSet);
                }
            }
        }

        public void PrepareSupplyValue(PageContainer core, ElementPath[] eps)
        {
            // Only hands the page container to the pane; no style is read here.
            this.SetPageContainer(core);
        }

        public bool verify()
        {
            return ValidateData();
        }

        public void setContext(object context)
        {
        }

        public void outTab()
        {
        }

        public void intoTab()
        {
        }
    }
}
