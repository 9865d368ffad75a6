/*
 * Provides a DevExpress user control used as a base panel. It carries an arbitrary user object
 * that callers attach and read back, plus an insets value set from outside. Its designer-generated
 * setup only fixes the control name, font-based scaling and a default size of 600 by 320. Disposal
 * releases the designer component container before the base control.
 */
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing;
using Kingdee.BOS.NotePrinting.Ctrl.Print.Util;
using Kingdee.BOS.NotePrinting.Ctrl.Common.Util;
using Kingdee.BOS.NotePrinting.Ctrl.Common;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraEditors.Controls;
using System.Windows;

namespace Kingdee.BOS.NotePrinting.Ctrl.Common
{
    public class KDPanel : XtraUserControl, IKDComponent
    {
        private static long serialVersionUID = -6058989173086154759L;
        private Insets customInsets;

        /// <summary>
        /// Opaque payload owned by the caller; the panel never inspects it, and it stays null until
        /// SetUserObject is called.
        /// </summary>
        protected object userObject = null;

        public KDPanel()
        {
            this.InitializeComponent();
        }

        public void setCustomInsets(Insets newValue)
        {
            customInsets = newValue;
        }

        public object GetUserObject()
        {
            return userObject;
        }

        public void SetUserObject(object userObject)
        {
            this.userObject = userObject;
        }

        public void updateUI()
        {
        }

        private IContainer components = null;

        /// <summary>
        /// Releases the designer container only when disposing from managed code, then always
        /// defers to the base control.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // KDPanel
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Name = "KDPanel";
            this.Size = new System.Drawing.Size(600, 320);
            this.ResumeLayout(false);

        }
        #endregion

    }
}
