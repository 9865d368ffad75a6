/*
 * Base for the cell property panes. It holds a flag that marks whether supply values were
 * prepared. It also gives defaults that subclasses override: entering the pane does nothing,
 * resetting the controls clears the flag, the title is null and verification always passes.
 */
using System.Windows.Forms;

using Kingdee.BOS.NotePrinting.ReportOne.Common.GUI.Property;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Designer.GUI.Property;
namespace Kingdee.BOS.NotePrinting.ReportOne.Print.Designer.GUI.Property.Grid.Cell
{
    /// <summary>

    /// 普通单元的公用设置面板。

    /// 原项目名称：AbstractCellAttributePane。

    /// 2007-4-17 15:53。

    /// </summary>

    public class ACellPane : AbstractPropertyPanel
    {
        protected bool _supplyValuePrepared = false;

        /// <summary>
        /// Create Panel
        /// </summary>
        public ACellPane()
        {
            this.InitializeComponent();
        }

        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // ACellPane
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.Name = "ACellPane";
            this.ResumeLayout(false);
        }

        public virtual void enter()
        {
            return;
        }

        public virtual void initCtrlValue()
        {
            // Subclasses that override this call the base first, so the flag is cleared before
            // they reset their own controls.
            _supplyValuePrepared = false;
        }

        public override string GetTitle()
        {
            return null;
        }

        public override bool verify()
        {
            return true;
        }
    }
}
