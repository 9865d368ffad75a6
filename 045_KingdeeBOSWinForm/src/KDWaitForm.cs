/*
 * Shows a small wait window in one of two modes. The static ShowWaitForm overloads share one
 * lazily created, modeless instance kept in frmWaitForm. They update its tip and progress bar and
 * show it with a wait cursor, and HideWaitForm hides it for reuse. ShowProgressForm instead builds
 * a new modal instance: Init stores a ProgressInfor and a task, Load copies the saved message and
 * progress, and OnShown runs the task, mirroring MessageChanged events into the label and bar
 * before closing the dialog. A non-null prgInfo marks the second mode.
 */
using Kingdee.BOS.Resource;
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Kingdee.BOS.WinForm
{
    public class KDWaitForm : frmBase
    {
        /// <summary>
        /// Non-null only for dialogs built by ShowProgressForm; it sends Load, OnShown and the
        /// click handlers down their progress-mode branches.
        /// </summary>
        ProgressInfor prgInfo;
        Action taskAct;
        Form owner;
        private Timer t = new Timer();//定时控制器，控制图片的轮播
        private Label label1;
        public ProgressBar progressBar1;
        private PictureBox pictureBox1;
        private LinkLabel linkLabel1;
        //用于保存图片序号的一个变量
        private int imageIndex = 1;

        /// <summary>
        /// Read by Load and by every InnerShowWaitForm call, so a change reaches the shared form on
        /// its next update.
        /// </summary>
        public static bool ShowInTask { get; set; }

        private System.ComponentModel.Container components = null;
        public KDWaitForm()
        {
            InitializeComponent();
        }
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if(components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }
        #region 等待处理中显示的窗体。
        private void InitializeComponent()
        {
            this.label1 = new System.Windows.Forms.Label();
            this.progressBar1 = new System.Windows.Forms.ProgressBar();
            this.linkLabel1 = new System.Windows.Forms.LinkLabel();            
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.BackColor = System.Drawing.Color.Transparent;
            this.label1.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Bold);
            this.label1.Location = new System.Drawing.Point(23, 18);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(367, 47);
            this.label1.TabIndex = 0;
			this.label1.Text = Kingdee.BOS.Resource.ResManager.LoadKDString("正在处理，请稍候...","002427000001605",SubSystemType.FORM);
            this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // progressBar1
            // 
            this.progressBar1.Location = new System.Drawing.Point(26, 70);
            this.progressBar1.Name = "progressBar1";
            this.progressBar1.Size = new System.Drawing.Size(364, 16);
            this.progressBar1.TabIndex = 1;
            this.progressBar1.Visible = false;
            // 
            // KDWaitForm
            //
            this.Appearance.BackColor = System.Drawing.Color.White;
            this.Appearance.Options.UseBackColor = true;
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 14F);
            this.ClientSize = new System.Drawing.Size(484, 98);
            this.ControlBox = false;
            this.Controls.Add(this.progressBar1);
            this.Controls.Add(this.label1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.LookAndFeel.SkinName = "VS2010";
            this.Name = "KDWaitForm";
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "";
            this.Load += new System.EventHandler(this.KDWaitForm_Load);
            this.ResumeLayout(false);

        }
        #endregion

        /// <summary>
        /// Load runs once per instance, on its first show. In progress mode it returns early, so
        /// the timer is never wired and the taskbar setting chosen by ShowProgressForm is kept.
        /// </summary>
        private void KDWaitForm_Load(object sender, EventArgs e)
        {
            if(prgInfo!=null)
            {
                label1.Text = prgInfo.Message;
                // ProgressBar throws if Value is outside Minimum..Maximum, so the new Maximum is
                // applied before the saved Progress.
                progressBar1.Maximum = prgInfo.MaxPrg;                
                progressBar1.Value = prgInfo.Progress;
                return;
            }
            t.Interval = 100;//设置间隔时间为100毫秒（0.1秒）
            t.Tick += new EventHandler(t_Tick);//设置控制器要绑定的事件
            this.ShowInTaskbar = ShowInTask;
            // In shared mode this runs at first show, after InnerShowWaitForm has already applied
            // tip and progress, so a maximum set earlier by ShowWaitForm(Progress, Max) is
            // replaced by 100.
            this.progressBar1.Maximum = 100;
        }
        /// <summary>
        /// Runs once the dialog is on screen, so the task starts only after the window is visible;
        /// shared-mode instances do nothing here.
        /// </summary>
        protected override void OnShown(EventArgs e)
        {
            if(prgInfo!=null)
            {
                PrivateDoTask(owner, taskAct);
            }
        }
        void t_Tick(object sender, EventArgs e)
        {
            TimeSpan ts = new TimeSpan(DateTime.Now.Ticks - dt.Ticks);
            // Cycles imageIndex through 1 to 6 every 100 ms while the timer is enabled.
            imageIndex++;

            if (imageIndex > 6)
                imageIndex = 1;
        }
        /// <summary>
        /// Declared with new, not override, so only calls made through a KDWaitForm reference stop
        /// the timer here or reset dt and start it in Show.
        /// </summary>
        public new void Hide()
        {
            this.t.Enabled = false;
            base.Hide();
        }
        public new void Show()
        {           
            dt = DateTime.Now;
            this.t.Enabled = true;
            base.Show();
        }
        
        public string Tip
        {
            set
            {
                this.label1.Text = value; this.label1.Refresh();
            }
        }
       
        public int Progress
        {
            set
            {
                // Only values strictly between 0 and Maximum are drawn, which keeps the Value
                // assignment in range; with Maximum 100, 0 and 100 hide the bar and 50 shows it
                // half full.
                if (value <= 0 || value >= this.progressBar1.Maximum)
                {
                    this.progressBar1.Visible = false;
                }
                else
                {
                    this.progressBar1.Visible = true;
                    this.progressBar1.Style = ProgressBarStyle.Blocks;
                    this.progressBar1.Value = value;
                    this.progressBar1.Refresh();
                }
            }
        }
        protected System.DateTime dt;

		public bool Cancel = false;

        private void button1_Click(object sender, EventArgs e)
        {
            if(prgInfo!=null)
            {
                this.Hide();
                return;
            }
            this.Hide(); Cursor.Current = Cursors.Default;           
        }

        private void linkLabel1_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            if (prgInfo != null)
            {
                this.Hide(); 
                return;
            }
			Cancel = true;
            this.Hide();
            Cursor.Current = Cursors.Default;
        }

        static KDWaitForm frmWaitForm = null;
        public static KDWaitForm WaitForm
        {
            get { return frmWaitForm; }
            set { frmWaitForm = value; }
        }
 
      
        /// <summary>
        /// An empty tip keeps the current text and a negative Progress hides the bar. For Progress
        /// 0 the setter hides the bar, but the line after it shows the bar again at its previous
        /// Value.
        /// </summary>
        public static void InnerShowWaitForm(string tip, int Progress)
        {
            if (frmWaitForm == null)
            {
                frmWaitForm = new KDWaitForm();
                frmWaitForm.Visible = false;
            }
            
            if (tip != "")
            {
                frmWaitForm.Tip = tip;
            }
            if (Progress >= 0)
            {
                frmWaitForm.Progress = Progress;
                frmWaitForm.progressBar1.Visible = true;
            }
            else
            {
                frmWaitForm.progressBar1.Visible = false;
            }
            Cursor.Current = Cursors.WaitCursor;
            // Show is called only while hidden, so dt and the timer restart once per appearance,
            // not on every update.
            if (!frmWaitForm.Visible)
            {
                frmWaitForm.Show();
            }
            frmWaitForm.ShowInTaskbar = ShowInTask;
            frmWaitForm.BringToFront();
        }
        public static void ShowWaitForm(string tip, int Progress)
        {
            // Invoking the delegate runs InnerShowWaitForm synchronously on the calling thread, as
            // a direct call would.
            Action<string, int> act = InnerShowWaitForm;
            act.Invoke(tip, Progress);
        }
        public static void ShowWaitForm(int Progress, int Max)
        {
            if (frmWaitForm == null)
            {
                frmWaitForm = new KDWaitForm();
                frmWaitForm.Visible = false;
            }
            // Setting the maximum first makes the setter test against the new range: Max 500 shows
            // Progress 250, which a maximum of 100 would hide.
            frmWaitForm.progressBar1.Maximum = Max;
            Action<string, int> act = InnerShowWaitForm;
            act.Invoke("", Progress);
        }
        public static void ShowWaitForm(string tip)
        {
            Action<string, int> act = InnerShowWaitForm;
            act.Invoke(tip, -1);
        }
        public static void ShowWaitForm(int Progress)
        {
            Action<string, int> act = InnerShowWaitForm;
            act.Invoke("", Progress);
        }
        /// <summary>
        /// Only hides the instance; it stays in frmWaitForm for the next ShowWaitForm call.
        /// </summary>
        public static void HideWaitForm()
        {
            if (WaitForm != null)
            {
                Cursor.Current = Cursors.Default;
                WaitForm.Hide();
            }
        }

        /// <summary>
        /// Must run before ShowDialog so Load sees prgInfo and takes the progress-mode branch.
        /// </summary>
        internal void Init(ProgressInfor prg, Form owner, Action act)
        {
            this.prgInfo = prg;
            this.taskAct = act;
            this.owner = owner;
            this.progressBar1.Visible = true;
        }

        void PrivateDoTask(Form owner, Action act)
        {
            // Each update is marshalled onto the form's thread, and e.Progress must lie within the
            // MaxPrg set in Load or the Value assignment throws. The Refresh calls repaint
            // immediately, because paint messages wait while the task occupies the UI thread.
            prgInfo.MessageChanged += (s, e) =>
            {                               
                Action action = () =>
                {
                    this.progressBar1.Value = e.Progress;
                    this.label1.Text = e.Message;
                };
                this.Invoke(action);                
                label1.Refresh();
                progressBar1.Refresh();
            };
            AsyncCallback endFunc = (r) =>
            {
                Action action = () =>
                {
                    this.Close();
                };
                this.Invoke(action);
            };
           
            // Runs the task on the owner's thread when its handle exists, otherwise on the current
            // thread; either way the call returns only after the task finishes.
            Action callAction = () =>
            {                
                if (owner.IsHandleCreated)
                {
                    owner.Invoke(act);
                }else
                {
                    act.Invoke();
                }
            };           
            // The finally block closes the dialog whether the task succeeds or throws, and the
            // exception propagates out of OnShown.
            try
            {              
                callAction();
            }
            catch 
            {
                throw;
            }
            finally
            {
                this.Close();
            }
        }

        /// <summary>
        /// Blocks the caller until the dialog closes, which PrivateDoTask does when the task
        /// returns.
        /// </summary>
        public static void ShowProgressForm(Form owner, ProgressInfor prg, Action act)
        {
            KDWaitForm frm = new KDWaitForm() {
                Owner = owner,
                ShowInTaskbar = false
            };
            frm.Init(prg, owner, act);
            frm.ShowDialog();
        }
    }
}
