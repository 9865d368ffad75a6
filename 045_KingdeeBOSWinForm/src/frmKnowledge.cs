/*
 * Provides one help window that shows either recommended articles or keyword search results in a
 * panel. ShowForm creates the static Instance on first use, and closing only hides it and clears
 * the keyword, so the same form is reused. A search runs a task that hands back to the UI thread,
 * replaces the panel's child control and configures it with the knowledge address, parameters and
 * context values. Those values come from static properties and the business-entity stack that
 * SetBizEntity and ExitBizEntity maintain.
 */
using Kingdee.BOS.KDThread;
using Kingdee.BOS.Resource;
using Kingdee.BOS.ServiceFacade.PelvaRa;
using Kingdee.BOS.WinForm.Ctrl.HelpCtrl;
using Kingdee.BOS.WinForm.Properties;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace Kingdee.BOS.WinForm
{
	public class frmKnowledge : Form
	{
		private HelpSearchCtrl helpSearch;

		private DateTime _dtSearch = DateTime.Now;

		private System.Windows.Forms.Timer timerSearch = new System.Windows.Forms.Timer();

		private bool _searchNow;

		private Stack<string> _stackKeywords = new Stack<string>();

		/// <summary>
		/// Static so entities can be pushed before the form exists; only the top entry is passed on
		/// to new result controls.
		/// </summary>
		public static ConcurrentStack<string> StackBizEntitys = new ConcurrentStack<string>();

		private string _knowledgeUrl;

		/// <summary>
		/// These defaults remain when the parameter service call fails; _idType also becomes the
		/// product id in the community link.
		/// </summary>
		private string _idType = "1";

		private string _externalParam = "";

		/// <summary>
		/// Set when the user closes the window; ShowForm then reruns the search and resets it.
		/// </summary>
		public bool IsClosing;

		public static frmKnowledge Instance;

		public static string Domain
		{
			get;
			set;
		}

		public static string Module
		{
			get;
			set;
		}

		public static string BizEntity
		{
			get;
			set;
		}

		private IContainer components;

		private System.Windows.Forms.LinkLabel linkMore;

		private System.Windows.Forms.Panel panel1;

		public HelpSearchTextCtrl helpSearchTextCtrl1;

		private System.Windows.Forms.Button btnSearch;

		public frmKnowledge()
		{
			this.InitializeComponent();
			this.Icon = Resources.k3_log;
			this.FormBorderStyle = FormBorderStyle.FixedSingle;
			this.MaximizeBox = false;
			this.Text = ResManager.LoadKDString("帮助中心（F1）", "00215553030033142", SubSystemType.Form);
			base.FormClosing += new FormClosingEventHandler(this.frmKnowledge_FormClosing);
			frmKnowledge.Domain = "FBOS";
			// The service returns one '|'-separated string; for "a|b" the URL and parameter are
			// set, reading field 2 throws, and the catch resets only the URL, so the parameter
			// stays "b" and the id type "1".
			try
			{
				string[] array = new ParameterServiceProxy().GetKnowledgeUrl(CommonUtils.Context).Split('|');
				this._knowledgeUrl = array[0];
				this._externalParam = array[1];
				this._idType = array[2];
			}
			catch
			{
				this._knowledgeUrl = "https://knowledge.vendor.example/product/1/";
			}
			this.helpSearchTextCtrl1.txtKeyword.TextChanged += new EventHandler(this.txtKeyword_TextChanged);
			this.helpSearchTextCtrl1.txtKeyword.KeyUp += new KeyEventHandler(this.txtKeyword_KeyUp);
			this.linkMore.LinkClicked += new LinkLabelLinkClickedEventHandler(this.linkMore_LinkClicked);
		}

		public static void ShowForm()
		{
			// Returns without showing when no context is set, because the constructor passes that
			// context to the service call.
			if (CommonUtils.Context == null)
			{
				return;
			}
			if (frmKnowledge.Instance == null)
			{
				frmKnowledge.Instance = new frmKnowledge();
			}
			frmKnowledge.Instance.Show();
			frmKnowledge.Instance.BringToFront();
			frmKnowledge.Instance.WindowState = FormWindowState.Normal;
			// Searches again only for an empty keyword, which loads recommendations, or after a
			// close, which cleared the keyword; otherwise earlier results stay.
			if (frmKnowledge.Instance.helpSearchTextCtrl1.txtKeyword.Text == "" || frmKnowledge.Instance.IsClosing)
			{
				frmKnowledge.Instance.BeginSeach();
				frmKnowledge.Instance.IsClosing = false;
			}
		}

		public static void SetBizEntity(string bizEntity)
		{
			frmKnowledge.BizEntity = bizEntity;
			frmKnowledge.StackBizEntitys.Push(bizEntity);
		}

		/// <summary>
		/// Pops the top entry whatever the argument is, so calls must pair with SetBizEntity in
		/// nesting order; on an empty stack nothing happens.
		/// </summary>
		public static void ExitBizEntity(string bizEntity)
		{
			string text;
			frmKnowledge.StackBizEntitys.TryPop(out text);
		}

		private void txtKeyword_KeyUp(object sender, KeyEventArgs e)
		{
			if (e.KeyCode == Keys.Return)
			{
				this._searchNow = true;
				this.BeginSeach();
			}
		}

		private void BeginSeach()
		{
			// The task hands the binding back to the UI thread, which disposes the old results and
			// builds and adds the new control.
			Task.Factory.StartNew(delegate
			{
				if (this.helpSearchTextCtrl1.txtKeyword.Text == "")
				{
					this.BindRecommendData();
				}
				else
				{
					this.BindSeachData();
				}
			});
		}

		private void frmKnowledge_FormClosing(object sender, FormClosingEventArgs e)
		{
			// Cancelling the close and hiding keeps Instance usable for later ShowForm calls; the
			// cleared keyword makes the next show load recommendations.
			this.IsClosing = true;
			this.helpSearchTextCtrl1.txtKeyword.Text = "";
			base.Hide();
			e.Cancel = true;
		}

		private void TimerSearch_Tick(object sender, EventArgs e)
		{
		}

		private void txtKeyword_TextChanged(object sender, EventArgs e)
		{
		}

		private void BindRecommendData()
		{
			// Called from the task thread, the method re-posts itself to the UI thread and
			// returns; the second pass does the work there.
			if (base.InvokeRequired)
			{
				base.BeginInvoke(new Action(this.BindRecommendData));
				return;
			}
			this.DisposeChilds();
			this.linkMore.Text = ResManager.LoadKDString("前往云社区查看更多", "00215553030033141", SubSystemType.Form);
			HelpRecommendCtrl recommd = new HelpRecommendCtrl();
			this.SetCategory(recommd);
			recommd.BindData();
			// The new control is queued for adding through the panel's message loop, so it joins
			// the panel after BindData has run.
			this.panel1.BeginInvoke(new Action(delegate
			{
				this.panel1.Controls.Add(recommd);
			}));
		}

		private void BindSeachData()
		{
			// Same pattern as BindRecommendData; the control is kept in helpSearch and searched
			// with the current keyword before being added.
			if (base.InvokeRequired)
			{
				base.BeginInvoke(new Action(this.BindSeachData));
				return;
			}
			this.DisposeChilds();
			this.helpSearch = new HelpSearchCtrl();
			this.SetCategory(this.helpSearch);
			this.helpSearch.Search(this.helpSearchTextCtrl1.txtKeyword.Text);
			this.panel1.BeginInvoke(new Action(delegate
			{
				this.panel1.Controls.Add(this.helpSearch);
			}));
		}

		private void SetCategory(HelpBaseControl helpBaseControl)
		{
			helpBaseControl.KnowledgeUrl = this._knowledgeUrl;
			helpBaseControl.ExternalParam = this._externalParam;
			helpBaseControl.IdType = this._idType;
			helpBaseControl.Domain = frmKnowledge.Domain;
			helpBaseControl.Module = frmKnowledge.Module;
			string bizEntity;
			// Passes the innermost entity on the stack; with an empty stack the control keeps its
			// own BizEntity value.
			if (frmKnowledge.StackBizEntitys.TryPeek(out bizEntity))
			{
				helpBaseControl.BizEntity = bizEntity;
			}
		}

		private void DisposeChilds()
		{
			// Children are copied out first because disposing a control removes it from its
			// parent's collection, which would disturb iteration over Controls itself.
			Control[] controls = new Control[this.panel1.Controls.Count];
			this.panel1.Controls.CopyTo(controls, 0);
			foreach (Control control in controls)
			{
				control.Dispose();
			}
			this.panel1.Controls.Clear();
		}

		private void linkMore_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
			// Domain and module are added only when non-blank, e.g. Domain "FBOS" and no Module
			// give a query ending in productId=1&domain=FBOS, which Process.Start opens with the
			// default handler.
			string text = "https://community.vendor.example/knowledge?productLineId=1&productId=" + this._idType;
			if (!string.IsNullOrWhiteSpace(frmKnowledge.Domain))
			{
				text = text + "&domain=" + frmKnowledge.Domain;
			}
			if (!string.IsNullOrWhiteSpace(frmKnowledge.Module))
			{
				text = text + "&module=" + frmKnowledge.Module;
			}
			Process.Start(text);
		}

		private void btnSearch_Click(object sender, EventArgs e)
		{
			this.BeginSeach();
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && this.components != null)
			{
				this.components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Fixed pixel layout: keyword box and search button along the top, a 430 by 566 results
		/// panel below, and the link at the bottom.
		/// </summary>
		private void InitializeComponent()
		{
			this.linkMore = new System.Windows.Forms.LinkLabel();
			this.panel1 = new System.Windows.Forms.Panel();
			this.btnSearch = new System.Windows.Forms.Button();
			this.helpSearchTextCtrl1 = new Kingdee.BOS.WinForm.Ctrl.HelpCtrl.HelpSearchTextCtrl();
			base.SuspendLayout();
			this.linkMore.Font = new System.Drawing.Font("SimSun", 14f, FontStyle.Regular, GraphicsUnit.Pixel, 134);
			this.linkMore.LinkColor = System.Drawing.Color.FromArgb(35, 134, 238);
			this.linkMore.Location = new System.Drawing.Point(13, 614);
			this.linkMore.Name = "linkMore";
			this.linkMore.Size = new System.Drawing.Size(429, 33);
			this.linkMore.TabIndex = 1;
			this.linkMore.TabStop = true;
			this.linkMore.Text = "linkLabel1";
			this.linkMore.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			this.panel1.Location = new System.Drawing.Point(11, 41);
			this.panel1.Margin = new System.Windows.Forms.Padding(0);
			this.panel1.Name = "panel1";
			this.panel1.Size = new System.Drawing.Size(430, 566);
			this.panel1.TabIndex = 13;
			this.btnSearch.BackColor = System.Drawing.Color.FromArgb(35, 134, 238);
			this.btnSearch.FlatStyle = FlatStyle.Flat;
			this.btnSearch.Font = new System.Drawing.Font("SimSun", 12f, FontStyle.Regular, GraphicsUnit.Pixel, 134);
			this.btnSearch.ForeColor = System.Drawing.Color.White;
			this.btnSearch.Location = new System.Drawing.Point(371, 9);
			this.btnSearch.Margin = new System.Windows.Forms.Padding(0);
			this.btnSearch.Name = "btnSearch";
			this.btnSearch.Size = new System.Drawing.Size(68, 24);
			this.btnSearch.TabIndex = 15;
			this.btnSearch.Text = ResManager.LoadKDString("搜索", "00215553030033178", SubSystemType.Form);
			this.btnSearch.UseVisualStyleBackColor = false;
			this.btnSearch.Click += new System.EventHandler(this.btnSearch_Click);
			this.helpSearchTextCtrl1.BackColor = System.Drawing.Color.White;
			this.helpSearchTextCtrl1.BorderColor = System.Drawing.Color.Silver;
			this.helpSearchTextCtrl1.BorderSize = 1;
			this.helpSearchTextCtrl1.Location = new System.Drawing.Point(13, 7);
			this.helpSearchTextCtrl1.Name = "helpSearchTextCtrl1";
			this.helpSearchTextCtrl1.Size = new System.Drawing.Size(429, 27);
			this.helpSearchTextCtrl1.TabIndex = 14;
			base.AutoScaleDimensions = new System.Drawing.SizeF(6f, 12f);
			base.AutoScaleMode = AutoScaleMode.Font;
			this.BackColor = System.Drawing.Color.White;
			base.ClientSize = new System.Drawing.Size(454, 651);
			base.Controls.Add(this.btnSearch);
			base.Controls.Add(this.helpSearchTextCtrl1);
			base.Controls.Add(this.linkMore);
			base.Controls.Add(this.panel1);
			base.Name = "frmKnowledge";
			base.Text = "frmKnowledge";
			base.ResumeLayout(false);
		}
	}
}
