/*
 * Shows a scrollable list of KnowledgeInfo entries as clickable title labels, with thumbnails for
 * courses, and opens an entry's http or https link when it is clicked. Setting DataSource disposes
 * every child control and rebuilds the list from scratch. AppendNextPage instead adds another
 * Panel below the existing ones. Layout depends on two running offsets: _top grows across all
 * pages and places each new panel and the load-more link, while _pageTop restarts for each panel
 * and places the rows inside it. DisplayType 0 gives a compact list; 1 adds date and type labels
 * and a load-more link wired to NextPageEvent.
 */
using Kingdee.BOS.WinForm.Globalization;
using Kingdee.BOS.Resource;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Diagnostics;
using System.Windows.Forms;

namespace Kingdee.BOS.WinForm.Ctrl.HelpCtrl
{
    public class HelpListViewCtrl : UserControl
    {
        #region 字段
        #region 控件属性
        /// <summary>
        /// Logical vertical position of the next row across all pages; only RefreshItems resets it
        /// to 0.
        /// </summary>
        private int _top = 0;
        /// <summary>
        /// Row position inside the current panel, reset to 0 by every CreatePageControls call.
        /// </summary>
        private int _pageTop = 0;
        private Font _titleFont;
        private Font _createOnFont;
        private Font _tagFont;
        private Color _titleColor = Color.FromArgb(59, 59, 59);
        private Color _blueColor = Color.FromArgb(35, 134, 238);
        private Color _redColor = Color.FromArgb(247, 61, 27);
        private Color _yellowColor = Color.FromArgb(254, 125, 0);
        private Color _yellow2Color = Color.FromArgb(255, 191, 0);
        private Color _entityTypeFontColor = Color.FromArgb(48, 48, 48);
        private Color _createOnFontColor = Color.FromArgb(133, 144, 166);
        private Size _articleTypeSize = new Size(47, 24);
        /// <summary>
        /// Overwritten by RefreshItems: 40 in compact mode, 50 otherwise; course rows use
        /// _picProwHeight (80) in either mode.
        /// </summary>
        private int _rowHeight = 50;
        private int _picProwHeight = 80;
        /// <summary>
        /// Left edge of the current title, set per row: 110 beside a course thumbnail, 5 otherwise.
        /// </summary>
        private int _articleLeft = 5;
        private string _entityTypeArticleText = ResManager.LoadKDString("文章", "002014030032472", SubSystemType.BOS, new object[0]);
        private string _entityTypeQuestionText = ResManager.LoadKDString("问答", "002014030032473", SubSystemType.BOS, new object[0]);
        private string _entityTypeCourseText = ResManager.LoadKDString("课程", "002014030032474", SubSystemType.BOS, new object[0]);
        private string _createOnText = ResManager.LoadKDString("发布于 {0}", "00215553030033135", SubSystemType.BOS, new object[0]);
        private List<Tuple<string, Color>> _tagTypes = null;
        /// <summary>
        /// The constructor creates a hidden link with no click handler; DisplayNextPageControl
        /// later disposes it and, in detailed mode, replaces it with a wired one.
        /// </summary>
        public LinkLabel LinkMore;
        /// <summary>
        /// The label that AppendNextPage scrolls to: the sixth row of the latest page, or its last
        /// row when it has fewer than six.
        /// </summary>
        private Label LastScrollControl = null;
        #endregion

        /// <summary>
        /// Read only when a load-more link is created, so it must be assigned before DataSource or
        /// AppendNextPage; later changes do not reach a link that already exists.
        /// </summary>
        public LinkLabelLinkClickedEventHandler NextPageEvent;
        private IContainer components = null;
        #endregion

        #region 属性
        private List<KnowledgeInfo> _dataSource;
        /// <summary>
        /// Every assignment rebuilds the control, even when the same list is assigned again.
        /// </summary>
        public List<KnowledgeInfo> DataSource
        {
            get
            {
                return _dataSource;
            }
            set
            {
                _dataSource = value;
                RefreshItems();
            }
        }

        /// <summary>
        /// Read during each rebuild, so it must be set before DataSource; changing it later has no
        /// effect until the next rebuild.
        /// </summary>
        public int DisplayType { get; set; }
        #endregion

        public HelpListViewCtrl()
        {            
            _titleFont = new Font(this.Font.FontFamily, 13, FontStyle.Regular, GraphicsUnit.Pixel, 134);
            _createOnFont = new Font(this.Font.FontFamily, 12, FontStyle.Regular, GraphicsUnit.Pixel, 134);            
            _tagFont = new Font(this.Font.FontFamily, 12, FontStyle.Regular, GraphicsUnit.Pixel, 134);
            InitializeComponent();
            _tagTypes = new List<Tuple<string, Color>>()
                {
                    new Tuple<string, Color>(ResManager.LoadKDString("精品","002014030032475", SubSystemType.BOS, new object[0]), _redColor),
                    new Tuple<string, Color>(ResManager.LoadKDString("推荐","002014030032476", SubSystemType.BOS, new object[0]), _yellowColor),
                    new Tuple<string, Color>(ResManager.LoadKDString("置顶","002014030032477", SubSystemType.BOS, new object[0]), _yellowColor),
                    new Tuple<string, Color>(ResManager.LoadKDString("原创","002014030032480", SubSystemType.BOS, new object[0]), _blueColor),
                    new Tuple<string, Color>(ResManager.LoadKDString("知识","002014030032478", SubSystemType.BOS, new object[0]), _yellowColor),
                };

            // This initial link stays hidden; visible load-more links come from
            // CreateNextPageControl.
            LinkMore = new LinkLabel();
            LinkMore.Font = new Font("SimSun", 14F, FontStyle.Regular, GraphicsUnit.Pixel, 134);
            LinkMore.LinkColor = Color.FromArgb(35, 134, 238);
            LinkMore.Location = new Point(13, 614);
            LinkMore.Size = new Size(400, 33);
            LinkMore.TabIndex = 1;
            LinkMore.TabStop = true;
            LinkMore.Text = ResManager.LoadKDString("加载更多数据", "00215553030033140", SubSystemType.BOS, new object[0]);
            LinkMore.TextAlign = ContentAlignment.MiddleCenter;
            this.Controls.Add(LinkMore);
            LinkMore.Visible = false;
        }

        /// <summary>
        /// 增加下一页数据
        /// </summary>
        /// <param name="items"></param>
        public void AppendNextPage(List<KnowledgeInfo> items)
        {
            // The old link is taken out so the new panel and a fresh link can be placed below the
            // last row.
            if (LinkMore != null)
            {
                this.Controls.Remove(LinkMore);
            }
            CreatePageControls(items);            
            // If items is empty, no row updates LastScrollControl, so the previous page's target
            // is scrolled to again.
            this.ScrollControlIntoView(LastScrollControl);
        }

        /// <summary>
        /// 刷新数据
        /// </summary>
        private void RefreshItems()
        {
            // The children are copied to an array first because disposing a child removes it from
            // this.Controls, which would disturb a loop over the live collection.
            Control[] controls = new Control[this.Controls.Count];
            this.Controls.CopyTo(controls, 0);
            foreach (var control in controls)
            {
                Control c = control as Control;
                c.Dispose();
            }
            this.Controls.Clear();
            _top = 0;
            if (DisplayType == 0)
            {
                _rowHeight = 40;
            }
            else
            {
                _rowHeight = 50;
            }
            // A null or empty list leaves the control blank, with no load-more link.
            if (_dataSource != null && _dataSource.Count > 0)
            {
                CreatePageControls(_dataSource);
            }
        }

        private void CreatePageControls(List<KnowledgeInfo> items)
        {
            _pageTop = 0;
            // 步骤1：创建一个Panel容器，计划把所有控件都放在Panel容器中 
            Panel panel = new Panel();
            panel.AutoSize = true;                //根据内容自动设置大小
            // Subtracting the scroll offset keeps the panel at logical position _top while the
            // control is scrolled, e.g. _top 500 scrolled by 200 gives y 300.
            panel.Location = new Point(0, _top - this.VerticalScroll.Value);    //设置控件的左上角位置

            for (int i = 0; i < items.Count; i++)
            {
                var curLabel = AppendRow(items[i], panel);

                // Index 5 is the sixth row; with three items, the third row (index 2) is used.
                if (i == 5 || (i < 5 && i == items.Count - 1))
                {
                    LastScrollControl = curLabel;
                }
            }

            //把容器加入到UserControl中 
            this.Controls.Add(panel);
            panel.BringToFront();

            // Runs after all rows so that the link uses the final _top.
            DisplayNextPageControl();            
        }

        #region 控件方法
        /// <summary>
        /// Adds one entry's controls to the panel, advances both offsets by the row height, and
        /// returns the title label.
        /// </summary>
        private Label AppendRow(KnowledgeInfo entity, Panel panel)
        {
            if (entity.EntityType == "Course")
            {
                // A course gets a 96x65 thumbnail at x 5, and its title moves right to 110 to
                // clear it.
                _articleLeft = 110;
                PictureBox pb = new PictureBox();
                pb.BackgroundImageLayout = ImageLayout.None;
                pb.Location = new Point(5, _pageTop + 10);
                pb.Size = new Size(96, 65);
                pb.SizeMode = PictureBoxSizeMode.StretchImage;
                pb.TabIndex = 4;
                pb.TabStop = false;
                pb.Cursor = Cursors.Hand;
                pb.Tag = entity;
                // The thumbnail reacts on mouse press while the title reacts on click; both open
                // the same link.
                pb.MouseDown += Label_MouseClick;
                // The image loads in the background, so building the rows does not wait for the
                // download.
                pb.LoadAsync(entity.PicUrl);
                panel.Controls.Add(pb);
            }
            else
            {
                _articleLeft = 5;
            }
            Label lb = new Label();
            lb.Tag = entity;
            lb.Text = entity.Title;
            lb.Font = _titleFont;
            lb.ForeColor = _titleColor;
            lb.AutoSize = true;
            lb.Cursor = Cursors.Hand;
            lb.TextAlign = ContentAlignment.MiddleLeft;
            lb.MouseClick += Label_MouseClick;
            lb.Location = new Point(_articleLeft, _pageTop + 10);
            panel.Controls.Add(lb);

            int rightWidth = 0;
            // Detailed mode adds the date 20 px under the title and an entry-type label near the
            // right edge.
            if (DisplayType == 1)
            {
                Label lbCreateOn = new Label();
                lbCreateOn.AutoSize = true;
                lbCreateOn.Font = _createOnFont;
                lbCreateOn.ForeColor = _createOnFontColor;                
                lbCreateOn.Location = new Point(_articleLeft, _pageTop + 10 + 20);
                lbCreateOn.Size = new Size(101, 12);
                lbCreateOn.TabIndex = 5;
                lbCreateOn.Text = string.Format(_createOnText, entity.CreateOn);
                panel.Controls.Add(lbCreateOn);
                lbCreateOn.BringToFront();

                Label lbEntityType = new Label();
                lbEntityType.AutoSize = true;
                lbEntityType.Font = _titleFont;
                lbEntityType.ForeColor = _entityTypeFontColor;                
                lbEntityType.TabIndex = 5;
                // An unknown entity type leaves the label empty, so it takes almost no width.
                switch (entity.EntityType)
                {
                    case "Article":
                        lbEntityType.Text = _entityTypeArticleText;
                        break;
                    case "Question":
                        lbEntityType.Text = _entityTypeQuestionText;
                        break;
                    case "Course":
                        lbEntityType.Text = _entityTypeCourseText;
                        break;
                    default:
                        break;
                }
                panel.Controls.Add(lbEntityType);
                // The type label's auto-sized width places it 20 px from the control's right edge.
                lbEntityType.Location = new Point(this.Width - lbEntityType.Width - 20, _pageTop + 10);
                lbEntityType.BringToFront();

                rightWidth = lbEntityType.Width;
            }
            // Example: control width 424 and a 30 px type label give 364, or 304 for a course; a
            // wider title is cut with an ellipsis to 284 px (maxWidth minus 20) at a fixed height
            // of 20.
            int maxWidth = this.Width - 30 - rightWidth;
            if (entity.EntityType == "Course")
            {
                maxWidth = maxWidth - 60;
            }
            if (maxWidth < lb.Width)
            {
                lb.AutoSize = false;
                lb.AutoEllipsis = true;
                lb.Width = maxWidth - 20;
                lb.Height = 20;
            }
            if (entity.EntityType == "Course")
            {
                _top = _top + _picProwHeight;
                _pageTop = _pageTop + _picProwHeight;
            }
            else
            {
                _top = _top + _rowHeight;
                _pageTop = _pageTop + _rowHeight;
            }
            return lb;
        }
        /// <summary>
        /// Builds a load-more link wired to the current NextPageEvent value; a null value leaves
        /// the link without a handler.
        /// </summary>
        private LinkLabel CreateNextPageControl()
        {
            LinkLabel ll = new LinkLabel();
            ll.Font = new Font("SimSun", 14F, FontStyle.Regular, GraphicsUnit.Pixel, 134);
            ll.LinkColor = Color.FromArgb(35, 134, 238);
            ll.Location = new Point(13, 614);
            ll.Size = new Size(380, 33);
            ll.TabIndex = 1;
            ll.TabStop = true;
            ll.Text = ResManager.LoadKDString("加载更多数据", "00215553030033140", SubSystemType.BOS, new object[0]);
            ll.TextAlign = ContentAlignment.MiddleCenter;
            ll.LinkClicked += NextPageEvent;
            return ll;
        }

        /// <summary>
        /// 如果还有下一页的话,生成加载下一页的控件
        /// </summary>
        private void DisplayNextPageControl()
        {
            // The old link is disposed in both modes, so compact mode never shows a load-more
            // link.
            if (LinkMore != null)
            {
                LinkMore.Dispose();
            }

            if (DisplayType == 1)
            {
                LinkMore = CreateNextPageControl();
                // Placed 10 px below the last row, corrected for the current scroll offset in the
                // same way as the panels.
                LinkMore.Location = new Point(13, _top + 10 - this.VerticalScroll.Value);                  
                this.Controls.Add(LinkMore);
                LinkMore.BringToFront();
            }
        }
               

        /// <summary>
        /// Opens the entry link stored in the control's Tag only when it is an absolute http or
        /// https URI; anything else is ignored.
        /// </summary>
        private void Label_MouseClick(object sender, MouseEventArgs e)
        {
            KnowledgeInfo knowledgeInfo = (sender as Control).Tag as KnowledgeInfo;
            if (knowledgeInfo != null)
            {
                Uri entityUri;
                if (Uri.TryCreate(knowledgeInfo.EntityUrl, UriKind.Absolute, out entityUri)
                    && (entityUri.Scheme == Uri.UriSchemeHttp || entityUri.Scheme == Uri.UriSchemeHttps))
                {
                    Process.Start(entityUri.AbsoluteUri);
                }
            }
        }
        #endregion

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.SuspendLayout();
            this.AutoScaleDimensions = new SizeF(6F, 12F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Margin = new Padding(0);
            this.Name = "HelpListViewCtrl";
            this.Size = new Size(424, 369);
            this.ResumeLayout(false);
        }
    }
}
