/*
 * Dialog for choosing one of four MDI window layouts: tile horizontal, tile vertical, cascade or
 * arrange icons. The constructor seeds the current layout. InitializeComponent finds the buttons
 * and radios by key and wires their handlers. OnLoad checks the radio for that layout. Each radio
 * handler records its layout and unchecks the other three, so LayoutResult holds the last choice.
 * OK and Cancel set DialogResult and close the form.
 */
using System;
using System.Windows.Forms;
using Kingdee.BOS.WinForm.Ctrl;
using Kingdee.BOS.WinForm.SoldeRelCtl;


namespace Kingdee.BOS.WinForm.SoldeRelCtl
{   /// <summary>
    ///  美化窗口排列窗口
    /// </summary>
    public class frmArrangeWindows : Kingdee.BOS.WinForm.Ctrl.KDDynamicForm
    {
        #region Window栏的美化排序

        /// <summary>
        /// Resolved in InitializeComponent from the keys FBtnOK and FBtnCancel.
        /// </summary>
        private KDWorkButton btnOK;
        private KDWorkButton btnCancel;

        /// <summary>
        /// Each is the inner control of a KDItemContainer. Only one should be checked, and that is
        /// kept by hand in the CheckedChanged handlers.
        /// </summary>
        private KDRadioButton radioBtnHorizontal;
        private KDRadioButton radioBtnVertical;
        private KDRadioButton radioBtnCascade;
        private KDRadioButton radioBtnArrangeIcons;

        /// <summary>
        /// Starts as the constructor value and is overwritten whenever a radio becomes checked.
        /// Cancel does not restore it.
        /// </summary>
        private MdiLayout layOutResult;

        /// <summary>
        /// MdiLayout;
        /// </summary>
        public MdiLayout LayoutResult
        {
            get { return layOutResult; }
            set { layOutResult = value; }
        }
        public frmArrangeWindows(MdiLayout layOut) : base("GARTEDOR_frmArrangeWindows")
        {
            layOutResult = layOut;
        }

        /// <summary>
        /// The radios are cast from each container's Control, so a container holding any other
        /// control type throws here.
        /// </summary>
        protected override void InitializeComponent()
        {
            base.InitializeComponent();
            this.btnOK = this.GetControl<KDWorkButton>("FBtnOK");
            this.btnOK.Click += new EventHandler(btnOK_Click);
            this.btnCancel = this.GetControl<KDWorkButton>("FBtnCancel");
            this.btnCancel.Click += new EventHandler(btnCancel_Click);
            this.radioBtnHorizontal = (KDRadioButton)GetControl<KDItemContainer>("FRadioHorizontal").Control;
            this.radioBtnHorizontal.CheckedChanged += new EventHandler(radioBtnHorizontal_CheckedChanged);
            this.radioBtnVertical = (KDRadioButton)GetControl<KDItemContainer>("FRadioVertical").Control;
            this.radioBtnVertical.CheckedChanged += new EventHandler(radioBtnVertical_CheckedChanged);
            this.radioBtnCascade = (KDRadioButton)GetControl<KDItemContainer>("FRadioCascade").Control;
            this.radioBtnCascade.CheckedChanged += new EventHandler(radioBtnCascade_CheckedChanged);
            this.radioBtnArrangeIcons = (KDRadioButton)GetControl<KDItemContainer>("FRadioArrangeIcons").Control;
            this.radioBtnArrangeIcons.CheckedChanged += new EventHandler(radioBtnArrangeIcons_CheckedChanged);
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // Setting Checked raises that radio's handler, which writes the same layout back and
            // clears the other radios.
            switch (layOutResult)
            {
                case MdiLayout.Cascade:
                    this.radioBtnCascade.Checked = true;
                    break;
                case MdiLayout.ArrangeIcons:
                    this.radioBtnArrangeIcons.Checked = true;
                    break;
                case MdiLayout.TileHorizontal:
                    this.radioBtnHorizontal.Checked = true;
                    break;
                case MdiLayout.TileVertical:
                    this.radioBtnVertical.Checked = true;
                    break;
                // Any other value falls back to cascade. For example, an undefined layout checks
                // radioBtnCascade, and its handler then sets layOutResult to Cascade.
                default:
                    this.radioBtnCascade.Checked = true;
                    break;
            }
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            // OK is what tells the caller to accept the choice, since LayoutResult is also changed
            // by clicks before a Cancel.
            this.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.Close();
        }

        /// <summary>
        /// 取消
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnCancel_Click(object sender, EventArgs e)
        {
            this.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.Close();
        }

        /// <summary>
        /// 平铺水平顺序.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void radioBtnHorizontal_CheckedChanged(object sender, EventArgs e)
        {
            // The handler acts only when its radio is checked. The uncheck events it causes in the
            // other three do nothing, so the handlers cannot recurse without end.
            if (radioBtnHorizontal.Checked)
            {
                this.layOutResult = MdiLayout.TileHorizontal;
                this.radioBtnVertical.Checked = false;
                this.radioBtnCascade.Checked = false;
                this.radioBtnArrangeIcons.Checked = false;
            }
        }

        /// <summary>
        /// 平铺垂直顺序
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void radioBtnVertical_CheckedChanged(object sender, EventArgs e)
        {
            if (radioBtnVertical.Checked)
            {
                // Same rule as the horizontal handler, but for vertical tiling.
                this.layOutResult = MdiLayout.TileVertical;
                this.radioBtnHorizontal.Checked = false;
                this.radioBtnCascade.Checked = false;
                this.radioBtnArrangeIcons.Checked = false;
            }
        }

        /// <summary>
        /// 层叠窗体
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void radioBtnCascade_CheckedChanged(object sender, EventArgs e)
        {
            if (radioBtnCascade.Checked)
            {
                // Cascade is also the layout picked for unknown values in OnLoad.
                this.layOutResult = MdiLayout.Cascade;
                this.radioBtnHorizontal.Checked = false;
                this.radioBtnVertical.Checked = false;
                this.radioBtnArrangeIcons.Checked = false;
            }
        }

        /// <summary>
        /// 窗口图标
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void radioBtnArrangeIcons_CheckedChanged(object sender, EventArgs e)
        {
            if (radioBtnArrangeIcons.Checked)
            {
                // Marks ArrangeIcons and clears the three tiling and cascade radios.
                this.layOutResult = MdiLayout.ArrangeIcons;
                this.radioBtnHorizontal.Checked = false;
                this.radioBtnVertical.Checked = false;
                this.radioBtnCascade.Checked = false;
            }
        }
        #endregion
    }
}
