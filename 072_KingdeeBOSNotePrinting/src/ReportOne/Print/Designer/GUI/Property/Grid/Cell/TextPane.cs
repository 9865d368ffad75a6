/*
 * Sub-panel for editing the literal text of the selected grid cells in a multiline text box. A
 * private edited flag decides whether updateElementValue writes a new Text value. Loading values
 * clears the flag, while a key press, any text change or enter() sets it, so cells keep their old
 * value unless the text was touched or the text type was just chosen.
 */
using System.Windows.Forms;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Element;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Designer.Element.Grid;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Element.Grid.CellValue;
using System;

namespace Kingdee.BOS.NotePrinting.ReportOne.Print.Designer.GUI.Property.Grid.Cell {
    /// <summary>
    /// 文本编辑面板
    /// </summary>
    public class TextPane : ACellPane {
     

        public TextPane() {
            InitializeComponent();
        }


        private void InitializeComponent() {
            this.lblTextName = new System.Windows.Forms.Label();
            this.txtText = new System.Windows.Forms.TextBox();
            this.panel1 = new System.Windows.Forms.Panel();
            this.pnlText = new System.Windows.Forms.Panel();
            this.pnlTop = new System.Windows.Forms.Panel();
            this.panel1.SuspendLayout();
            this.pnlText.SuspendLayout();
            this.pnlTop.SuspendLayout();
            this.SuspendLayout();
            // 
            // lblTextName
            // 
            this.lblTextName.AutoSize = true;
            this.lblTextName.Location = new System.Drawing.Point(7, 9);
            this.lblTextName.Name = "lblTextName";
            this.lblTextName.Size = new System.Drawing.Size(67, 14);
            this.lblTextName.TabIndex = 0;
            this.lblTextName.Text = Kingdee.BOS.Resource.ResManager.LoadKDString("文本内容：", "002024030006883", Kingdee.BOS.Resource.SubSystemType.MFG);
            // 
            // txtText
            // 
            this.txtText.Dock = System.Windows.Forms.DockStyle.Fill;
            this.txtText.Location = new System.Drawing.Point(0, 0);
            this.txtText.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
                        | System.Windows.Forms.AnchorStyles.Left) 
                        | System.Windows.Forms.AnchorStyles.Right));
            this.txtText.Multiline = true;
            this.txtText.Name = "txtText";
            this.txtText.ScrollBars = System.Windows.Forms.ScrollBars.Both;
            this.txtText.Size = new System.Drawing.Size(572, 200);
            this.txtText.TabIndex = 1;
            this.txtText.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.txtText_KeyPress);
            this.txtText.TextChanged += new System.EventHandler(this.txtText_TextChanged);
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.pnlText);
            this.panel1.Controls.Add(this.pnlTop);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel1.Location = new System.Drawing.Point(0, 0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(572, 233);
            this.panel1.TabIndex = 2;
            // 
            // pnlText
            // 
            this.pnlText.Controls.Add(this.txtText);
            this.pnlText.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlText.Location = new System.Drawing.Point(0, 33);
            this.pnlText.Name = "pnlText";
            this.pnlText.Size = new System.Drawing.Size(572, 200);
            this.pnlText.TabIndex = 3;
            // 
            // pnlTop
            // 
            this.pnlTop.Controls.Add(this.lblTextName);
            this.pnlTop.Dock = System.Windows.Forms.DockStyle.Top;
            this.pnlTop.Location = new System.Drawing.Point(0, 0);
            this.pnlTop.Name = "pnlTop";
            this.pnlTop.Size = new System.Drawing.Size(572, 33);
            this.pnlTop.TabIndex = 2;
            // 
            // TextPane
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 14F);
            this.Controls.Add(this.panel1);
            this.Name = "TextPane";
            this.Size = new System.Drawing.Size(572, 233);
            this.panel1.ResumeLayout(false);
            this.pnlText.ResumeLayout(false);
            this.pnlText.PerformLayout();
            this.pnlTop.ResumeLayout(false);
            this.pnlTop.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        /// <summary>
        /// 预备控件的值
        /// </summary>
        /// <param name="eps">元素路径</param>
        public override void PrepareCtrlValue(ElementPath[] eps) {
            // Cleared so that filling the box below does not count as an edit; only enter() or a
            // change made by the user sets it again.
            _isTxtEdited = false;
            // Each selected cell's value is cast to Text, so this panel assumes every cell already
            // holds text.
            ICellValueSupported ele = (ICellValueSupported)(eps[0]).getLastPathComponent();
            string text = ((Text)ele.getValue()).getText();

            bool isEqual = false;
            // isEqual becomes true when any later cell's text differs from the first cell's; in
            // that case the box is shown empty rather than showing one cell's text.
            for (int i = 1; i < eps.Length; i++) {
                ele = (ICellValueSupported)(eps[i]).getLastPathComponent();
                if (isEqual == false && !string.Equals(text, ((Text)ele.getValue()).getText())) {
                    isEqual = true;
                }
            }
            if (isEqual) {
                txtText.Text = "";
            } else {
                txtText.Text = text;
            }
            // Filling the box above raises TextChanged, which sets the flag, so it is cleared
            // again here.
            _isTxtEdited = false;
        }


        /// <summary>
        /// 更新元素值
        /// </summary>
        /// <param name="elePath"></param>
        protected override void updateElementValue(ElementPath elePath) {
            // When nothing was edited, the cells keep their current values.
            if (_isTxtEdited ) {
                ICellValueSupported ele = (ICellValueSupported)elePath.getLastPathComponent();
                ele.setValue(new Text(txtText.Text));
            }
        }
        /// <summary>
        /// 焦点进入
        /// </summary>
        public override void enter() {
            _isTxtEdited = true;

        }

        #region 窗体事件
        /// <summary>
        ///初始化控件值
        /// </summary>
        public override void initCtrlValue() {
            base.initCtrlValue();
            // The flag is saved and restored because clearing the box raises TextChanged, which
            // would otherwise mark the text as edited.
            bool edited = _isTxtEdited;
            txtText.Text = ("");
            _isTxtEdited = edited;
        }

      
        private void txtText_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e) {
            _isTxtEdited = true;
        }

        private void txtText_TextChanged(object sender, EventArgs e) {
            _isTxtEdited = true;
        }
        #endregion

        private Label lblTextName;
        private TextBox txtText;
        private Panel panel1;
        private Panel pnlText;
        private Panel pnlTop;
        private bool _isTxtEdited = false;

    }
}
