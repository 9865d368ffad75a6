namespace Kingdee.BOS.WinForm.Ctrl.HtmlCtrl
{
    partial class KDHtmlCommonControl
    {
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// 清理所有正在使用的资源。
        /// </summary>
        /// <param name="disposing">如果应释放托管资源，为 true；否则为 false。</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region 组件设计器生成的代码

        /// <summary> 
        /// 设计器支持所需的方法 - 不要修改
        /// 使用代码编辑器修改此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            this.pictureBoxCommon = new System.Windows.Forms.PictureBox();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxCommon)).BeginInit();
            this.SuspendLayout();
            // 
            // pictureBoxCommon
            // 
            this.pictureBoxCommon.BackColor = System.Drawing.Color.Transparent;
            this.pictureBoxCommon.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pictureBoxCommon.Image = global::Kingdee.BOS.WinForm.Properties.Resources.map;
            this.pictureBoxCommon.Location = new System.Drawing.Point(0, 0);
            this.pictureBoxCommon.Name = "pictureBoxCommon";
            this.pictureBoxCommon.Size = new System.Drawing.Size(320, 480);
            this.pictureBoxCommon.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
            this.pictureBoxCommon.TabIndex = 0;
            this.pictureBoxCommon.TabStop = false;
            this.pictureBoxCommon.SizeChanged += new System.EventHandler(this.picBox_SizeChanged);
            // 
            // KDMobileCommonControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.pictureBoxCommon);
            this.Name = "KDMobileCommonControl";
            this.Size = new System.Drawing.Size(320, 480);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxCommon)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.PictureBox pictureBoxCommon;
    }
}
