/*
 * A help panel that shows a header with a help-manual link and then stacks recommended knowledge
 * sections below it. Clicking the link reads a host URL from a system parameter, falls back to a
 * service-supplied default when that is blank, and opens the result with the shell. BindData
 * builds the question, article and course sections through CreateListCtl. Each section adds an
 * icon, a title, a list control and, except for courses, a gray separator line. The field _top
 * carries the running vertical position from one section to the next.
 */
using Kingdee.BOS.ServiceFacade.PelvaRa;
using Kingdee.BOS.Resource;
using Kingdee.BOS.WinForm.Properties;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Kingdee.BOS.WinForm.Ctrl.HelpCtrl
{
    /// <summary>
    /// 帮助推荐控件
    /// </summary>
    public class HelpRecommendCtrl : HelpBaseControl
    {
        /// <summary>
        /// Y coordinate where the next section starts; BindData resets it to 77, just below the
        /// header separator at y 71, and CreateListCtl advances it.
        /// </summary>
        private int _top;
        /// <summary> 
        /// 构造函数
        /// </summary>
        public HelpRecommendCtrl()
        {
            this.InitializeComponent();
            // The designer gives the link an empty LinkArea, so clicks are handled through
            // MouseClick and the hand cursor signals that the label is clickable.
            this.lbHelpUrl.Cursor = Cursors.Hand;
            this.lbHelpUrl.MouseClick += new MouseEventHandler(this.lbHelpUrl_MouseClick);
        }

        private void lbHelpUrl_MouseClick(object sender, MouseEventArgs e)
        {
            string helpUrl;
            ParameterServiceProxy client = new ParameterServiceProxy();
            string paramStr = "FYSCWiKiHost";
            // The value is read from the BOS_YunSCConfig group; a null, empty or whitespace-only
            // value counts as unset.
            object objData = client.GetSysParamter(CommonUtils.Context, 1L, 0L, "BOS_YunSCConfig", paramStr, 0L);
            if (objData != null && !string.IsNullOrWhiteSpace(objData.ToString()))
            {
                helpUrl = objData.ToString();
            }
            else
            {
                // Fallback used whenever the parameter is not configured.
                helpUrl = client.GetYSCDefaultLink();
            }
            // The URL is passed to the shell, which opens it with the system's default handler.
            System.Diagnostics.Process.Start(helpUrl);
        }

        /// <summary>
        /// 绑定数据
        /// </summary>
        public void BindData()
        {
            this._top = 77;

            //3条问题
            this.CreateListCtl("Question", ResManager.LoadKDString("常见问题", "00215553030033136", SubSystemType.WinForm), Resources.question_origin);

            //3条文章
            this.CreateListCtl("Article", ResManager.LoadKDString("相关文章", "00215553030033137", SubSystemType.WinForm), Resources.article_origin);

            //2条课程
            this.CreateListCtl("Course", ResManager.LoadKDString("课程", "00215553030033138", SubSystemType.WinForm), Resources.course_origin, 2);
        }

        /// <summary>
        /// Lays out one section at the current _top and moves _top past it; pageSize limits how
        /// many items are requested.
        /// </summary>
        private void CreateListCtl(string entityType, string typeName, Bitmap typeImg, int pageSize = 3)
        {
            PictureBox pictureBox = new PictureBox();
            pictureBox.Image = (Image)typeImg;
            pictureBox.Location = new System.Drawing.Point(6, this._top);
            pictureBox.Name = "pictureBox" + entityType;
            pictureBox.Size = new System.Drawing.Size(25, 23);
            pictureBox.TabIndex = 32;
            pictureBox.TabStop = false;
            base.Controls.Add(pictureBox);

            System.Windows.Forms.Label typeLabel = new System.Windows.Forms.Label();
            typeLabel.AutoSize = true;
            typeLabel.Font = new System.Drawing.Font(this.Font.FontFamily, 12F, FontStyle.Regular, GraphicsUnit.Pixel, ((byte)(134)));
            typeLabel.Location = new System.Drawing.Point(44, this._top + 4);
            typeLabel.Name = "label" + entityType;
            typeLabel.Size = new System.Drawing.Size(53, 12);
            typeLabel.TabIndex = 31;
            typeLabel.Text = typeName;
            base.Controls.Add(typeLabel);

            var itemCtl = new HelpListViewCtrl();
            itemCtl.DisplayType = 0;
            itemCtl.Location = new System.Drawing.Point(6, this._top + 30);
            itemCtl.Name = "helpListView" + entityType;
            itemCtl.TabIndex = 37;
            base.Controls.Add(itemCtl);

            // The control heights and the next offset below depend on how many items actually come
            // back, not on pageSize.
            itemCtl.DataSource = this.GetKnowledgeList(entityType, pageSize);
            // Course rows are 80 pixels high and other rows are 40.
            if (entityType == "Course")
            {
                itemCtl.Height = itemCtl.DataSource.Count * 80;
            }
            else
            {
                itemCtl.Height = itemCtl.DataSource.Count * 40;
            }

            // Example: with _top at 77 and three questions, the list sits at 107 and is 120 high,
            // so _top becomes 77 + 36 + 120 = 233.
            this._top += 36;
            this._top += itemCtl.DataSource.Count * 40;

            // Courses are the last section, so they get no separator.
            if (entityType != "Course")
            {
                //画灰线
                System.Windows.Forms.Label label1 = new System.Windows.Forms.Label();
                label1.BackColor = System.Drawing.Color.Silver;
                // The separator sits 6 pixels above the new _top, at 227 in the example.
                label1.Location = new System.Drawing.Point(6, this._top - 6);
                label1.Name = "labelbg" + entityType;
                label1.Size = new System.Drawing.Size(421, 1);
                label1.TabIndex = 27;
                base.Controls.Add(label1);
            }
        }

        /// <summary>
        /// 清除所有资源
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Designer-owned components are released only on explicit disposal, not during
            // finalization.
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// 初始化组件
        /// </summary>
        private void InitializeComponent()
        {
            this.lbHelpUrl = new System.Windows.Forms.LinkLabel();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.label4 = new System.Windows.Forms.Label();
            this.lbHelpTitle = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.SuspendLayout();
            // 
            // lbHelpUrl
            // 
            this.lbHelpUrl.ActiveLinkColor = System.Drawing.Color.FromArgb(((int)(((byte)(59)))), ((int)(((byte)(59)))), ((int)(((byte)(59)))));
            this.lbHelpUrl.AutoSize = true;
            this.lbHelpUrl.Font = new System.Drawing.Font("SimSun", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.lbHelpUrl.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(59)))), ((int)(((byte)(59)))), ((int)(((byte)(59)))));
            this.lbHelpUrl.LinkArea = new System.Windows.Forms.LinkArea(0, 0);
            this.lbHelpUrl.LinkColor = System.Drawing.Color.FromArgb(((int)(((byte)(59)))), ((int)(((byte)(59)))), ((int)(((byte)(59)))));
            this.lbHelpUrl.Location = new System.Drawing.Point(13, 45);
            this.lbHelpUrl.Name = "lbHelpUrl";
            this.lbHelpUrl.Size = new System.Drawing.Size(77, 12);
            this.lbHelpUrl.TabIndex = 14;
            this.lbHelpUrl.Text = ResManager.LoadKDString("用户帮助手册", "00215553030033262", SubSystemType.WinForm);
            this.lbHelpUrl.VisitedLinkColor = System.Drawing.Color.FromArgb(((int)(((byte)(59)))), ((int)(((byte)(59)))), ((int)(((byte)(59)))));
            // 
            // pictureBox1
            // 
            this.pictureBox1.Image = global::Kingdee.BOS.WinForm.Properties.Resources.help_origin;
            this.pictureBox1.Location = new System.Drawing.Point(6, 9);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(25, 23);
            this.pictureBox1.TabIndex = 13;
            this.pictureBox1.TabStop = false;
            // 
            // label4
            // 
            this.label4.BackColor = System.Drawing.Color.Silver;
            this.label4.Location = new System.Drawing.Point(5, 71);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(421, 1);
            this.label4.TabIndex = 26;
            // 
            // lbHelpTitle
            // 
            this.lbHelpTitle.AutoSize = true;
            this.lbHelpTitle.Location = new System.Drawing.Point(44, 15);
            this.lbHelpTitle.Name = "lbHelpTitle";
            this.lbHelpTitle.Size = new System.Drawing.Size(53, 12);
            this.lbHelpTitle.TabIndex = 27;
            this.lbHelpTitle.Text = ResManager.LoadKDString("帮助手册", "00215553030033263", SubSystemType.WinForm);
            // 
            // HelpRecommendCtrl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.Controls.Add(this.lbHelpTitle);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.lbHelpUrl);
            this.Controls.Add(this.pictureBox1);
            this.Name = "HelpRecommendCtrl";
            this.Size = new System.Drawing.Size(430, 575);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.LinkLabel lbHelpUrl;
        private System.Windows.Forms.PictureBox pictureBox1;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.Label lbHelpTitle;
    }
}
