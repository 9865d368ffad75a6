/*
 * Runs a modal dialog that shows a set of property panels as tabs. addPanels rebuilds the tabs for
 * the given element paths. Clicking OK closes the dialog with an OK result only when every tab's
 * panel passes verify; Cancel always closes with a Cancel result.
 */
using System;
using System.Windows.Forms;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Element;
using Kingdee.BOS.NotePrinting.ReportOne.Common.GUI.Property;
using Kingdee.BOS.Resource;
using Kingdee.BOS.NotePrinting.Ctrl.Common;
using Kingdee.BOS.NotePrinting.ReportOne.Common.GUI.Core;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Designer.GUI.Property.Grid;

namespace Kingdee.BOS.NotePrinting.ReportOne.Print.Designer.GUI
{
    /// <summary />
    public class PropertyDialog : System.Windows.Forms.Form
    {
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.TabControl tabs;
        private System.Windows.Forms.Button btn_OK;
        private System.Windows.Forms.Button btn_Cancel;
        private System.ComponentModel.IContainer components = null;

        /// <summary />
        public PropertyDialog()
        {
            InitializeComponent();
        }

        /// <summary />
        public void addPanels(PageContainer core, IPropertyPanel[] panels, ElementPath[] elePaths)
        {
            // Clearing comes before the checks, so null or empty input leaves the dialog with no
            // tabs instead of stale ones.
            tabs.TabPages.Clear();

            if (panels == null || panels.Length == 0) return;

            if (elePaths == null || elePaths.Length == 0) return;

            for (int i = 0; i < panels.Length; i++)
            {
                IPropertyPanel panel = panels[i];

                // Supply values are prepared before the controls are filled, so each panel has its
                // supporting data ready when it loads element values.
                panel.PrepareSupplyValue(core, elePaths);

                panel.PrepareCtrlValue(elePaths);

                KDPanel controlPanel = panel.GetPanel();
                controlPanel.Dock = System.Windows.Forms.DockStyle.Fill;
                // Links the hosted control back to the panel that produced it.
                controlPanel.SetUserObject(panel);

                TabPage page = new TabPage(panel.GetTitle());
                page.Controls.Add(controlPanel);

                tabs.TabPages.Add(page);

            }
        }

        /// <summary />
        protected bool verify()
        {
            for (int i = 0, n = tabs.TabPages.Count; i < n; i++)
            {
                IPropertyPanel panel = null;
                if (tabs.TabPages[i].Controls != null && tabs.TabPages[i].Controls.Count != 0)
                {
                    // Only the first control on each tab is checked. An empty tab, or one whose
                    // first control is not an IPropertyPanel, fails verification and blocks OK.
                    panel = tabs.TabPages[i].Controls[0] as IPropertyPanel;
                }
                if (panel == null || !panel.verify())
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary />
        void btn_Cancel_Click(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.Cancel;
            this.Close();
        }

        /// <summary />
        void btn_OK_Click(object sender, EventArgs e)
        {
            // If verification fails, the dialog stays open and DialogResult is left unchanged.
            if (!verify())
            {
                return;
            }

            this.DialogResult = DialogResult.OK;
            this.Close();
        }

        /// <summary />
        protected override void Dispose(bool disposing)
        {
            // Only the designer container is disposed here; the controls themselves are released
            // through base.Dispose.
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary />
        private void InitializeComponent()
        {
            this.panel1 = new System.Windows.Forms.Panel();
            this.tabs = new System.Windows.Forms.TabControl();
            this.btn_OK = new System.Windows.Forms.Button();
            this.btn_Cancel = new System.Windows.Forms.Button();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.tabs);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Top;
            this.panel1.Location = new System.Drawing.Point(0, 0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(565, 466);
            this.panel1.TabIndex = 0;
            // 
            // tabs
            // 
            this.tabs.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tabs.Location = new System.Drawing.Point(0, 0);
            this.tabs.Name = "tabs";
            this.tabs.SelectedIndex = 0;
            this.tabs.ShowToolTips = true;
            this.tabs.Size = new System.Drawing.Size(565, 466);
            this.tabs.TabIndex = 0;
            // 
            // btn_OK
            // 
            this.btn_OK.Location = new System.Drawing.Point(362, 472);
            this.btn_OK.Name = "btn_OK";
            this.btn_OK.Size = new System.Drawing.Size(75, 23);
            this.btn_OK.TabIndex = 1;
            this.btn_OK.Text = ResManager.LoadKDString("确定", "002024030012214", SubSystemType.DESIGN, new object[0]);
            this.btn_OK.UseVisualStyleBackColor = true;
            this.btn_OK.Click += new System.EventHandler(this.btn_OK_Click);
            // 
            // btn_Cancel
            // 
            this.btn_Cancel.Location = new System.Drawing.Point(443, 472);
            this.btn_Cancel.Name = "btn_Cancel";
            this.btn_Cancel.Size = new System.Drawing.Size(75, 23);
            this.btn_Cancel.TabIndex = 2;
            this.btn_Cancel.Text = ResManager.LoadKDString("取消", "002024030012178", SubSystemType.DESIGN, new object[0]);
            this.btn_Cancel.UseVisualStyleBackColor = true;
            this.btn_Cancel.Click += new System.EventHandler(this.btn_Cancel_Click);
            // 
            // PropertyDialog
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(565, 499);
            this.Controls.Add(this.btn_Cancel);
            this.Controls.Add(this.btn_OK);
            this.Controls.Add(this.panel1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "PropertyDialog";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.panel1.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
