/*
 * Lists a filter model's saved filter schemes in a list view, and lets the user save or delete a
 * scheme, mark it for automatic entry and switch the view mode. On Load the model is created by
 * reflection and the list is rebuilt, with each item carrying its SchemeEntity in Tag and its
 * scheme ID in Name. Selecting an item raises OnSchemeSelected with that entity and syncs the
 * check box, and the check box's changes are written back to the model for the selected scheme.
 * The menu handlers act on the first selected item, which is the only one because the list allows
 * a single selection.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Kingdee.BOS.Core.CommonFilter;

namespace Kingdee.BOS.WinForm.CommonFilter
{
	/// <summary>
	/// 公共查询方案控件
	/// </summary>
	public class CommonFilterScheme : UserControl
	{
		private System.ComponentModel.IContainer components;
		/// <summary>
		/// Created only in the Load handler, so every handler that calls it depends on Load having
		/// run first.
		/// </summary>
		private ICommonFilterModelService filterModel;
		/// <summary>
		/// Set to a fixed form ID if it is still empty when the list is filled.
		/// </summary>
		public string FormID { get; set; }

		public CommonFilterScheme()
		{
			InitializeComponent();
		}

		private void CommonFilterScheme_Resize( object sender, EventArgs e )
		{
			// Stacks the list between the menu strip and the check box docked at the bottom, with
			// a 3 px margin. With the designer sizes of 224 by 417, a 32 px menu and a 19 px check
			// box, the list becomes 221 by 363.
			this.lvwProject.Top = this.menuStrip1.Height;
			this.lvwProject.Height = this.Height - this.menuStrip1.Height - this.chkAutoFitlerIn.Height - 3;
			this.lvwProject.Width = this.Width - 3;
		}

		public SchemeEntity CurrentSchemes { get; set; }

		/// <summary>
		/// Rebuilds the list from the model with one GetSchemeList call plus one Load call per
		/// scheme. Clearing first also drops the two placeholder items added by the designer.
		/// </summary>
		private void FillFilterSchemeList()
		{
			View vsType = this.lvwProject.View;
			this.lvwProject.Items.Clear();
			if ( string.IsNullOrEmpty( FormID ) )
			{
				FormID = "3e5f9741-0496-4032-976a-6cdd70e393a6";
			}
			//查出当前报表类型下所有的公共查询方案列表
			List<FilterScheme> list = filterModel.GetSchemeList();
			SchemeEntity scheme;
			ListViewItem listViewItem;
			foreach ( FilterScheme item in list )
			{
				//读取每个方案的详细信息
				scheme = filterModel.Load( item.Id );
				listViewItem = new ListViewItem();
				// Delete passes this Name to the model, while save, selection and the check box
				// read the entity stored in Tag.
				listViewItem.Name = scheme.SchemeID;
				listViewItem.Text = scheme.Name;
				listViewItem.Tag = scheme;
				listViewItem.ImageIndex = 0;
				// The scheme flagged as default starts out selected.
				if ( item.IsDefault )
				{
					listViewItem.Selected = true;
				}
				this.lvwProject.Items.Add( listViewItem );
			}
			this.lvwProject.View = vsType;
			// Runs after filling so the check box reflects the default selection and is disabled
			// when no schemes came back.
			this.UpdateAutoFilterInState();
		}

		/// <summary>
		/// The check box applies to the selected scheme, so it shows that scheme's flag, is
		/// unchecked when nothing is selected, and is disabled when the list is empty.
		/// </summary>
		private void UpdateAutoFilterInState()
		{
			this.chkAutoFitlerIn.Checked = this.lvwProject.SelectedItems.Count > 0 && ( this.lvwProject.SelectedItems[ 0 ].Tag as SchemeEntity ).DefaultFlag == DefualtSchemeEnum.Default;
			this.chkAutoFitlerIn.Enabled = this.lvwProject.Items.Count > 0;
		}

		private void ShowLargeIco_Click( object sender, EventArgs e )
		{
			this.lvwProject.View = View.LargeIcon;
		}

		private void ShowSmallIco_Click( object sender, EventArgs e )
		{
			this.lvwProject.View = View.SmallIcon;
		}

		private void ShowSchemeList_Click( object sender, EventArgs e )
		{
			this.lvwProject.View = View.List;
		}

		private void ShowSchemeDetail_Click( object sender, EventArgs e )
		{
			this.lvwProject.View = View.Details;
		}

		private void ToolSchemeSave_Click( object sender, EventArgs e )
		{
			// Writes the selected item's entity back through the model, and does nothing when no
			// item is selected.
			if ( this.lvwProject.SelectedItems != null && this.lvwProject.SelectedItems.Count > 0 )
			{
				ListViewItem item = this.lvwProject.SelectedItems[ 0 ];
				if ( item != null )
				{
					filterModel.UpdateScheme( item.Tag as SchemeEntity );
				}
			}
		}

		private void ToolSchemeDelete_Click( object sender, EventArgs e )
		{
			if ( this.lvwProject.SelectedItems != null && this.lvwProject.SelectedItems.Count > 0 )
			{
				ListViewItem item = this.lvwProject.SelectedItems[ 0 ];
				if ( item != null )
				{
					// Deletes by the scheme ID kept in Name, then drops the item and refreshes the
					// check box, which becomes disabled once the last item is gone.
					filterModel.DeleteScheme( item.Name );
					this.lvwProject.Items.Remove( item );
					this.UpdateAutoFilterInState();
				}
			}
		}

		private void ToolSchemeSaveAs_Click( object sender, EventArgs e )
		{
			if ( this.lvwProject.SelectedItems != null && this.lvwProject.SelectedItems.Count > 0 )
			{
				ListViewItem item = this.lvwProject.SelectedItems[ 0 ];
			}
		}

		private void lvwProject_ItemSelectionChanged( object sender, ListViewItemSelectionChangedEventArgs e )
		{
			// The event fires for deselection as well as selection, and only the case with a
			// selected item raises OnSchemeSelected.
			if ( this.lvwProject.SelectedItems != null && this.lvwProject.SelectedItems.Count > 0 )
			{
				SchemeEntity scheme = this.lvwProject.SelectedItems[ 0 ].Tag as SchemeEntity;
				if ( OnSchemeSelected != null )
				{
					OnSchemeSelected( this, new SchemeSelectedEventArgs( scheme ) );
				}
				// Setting Checked here raises CheckedChanged when the value differs, and that
				// handler sends the flag back to the model.
				this.chkAutoFitlerIn.Checked = scheme.DefaultFlag == DefualtSchemeEnum.Default;
			}
		}

		private void CommonFilterScheme_Load( object sender, EventArgs e )
		{
			// The model type is resolved by name at runtime from the Kingdee.BOS.Model assembly.
			Type m_type = Type.GetType( "Kingdee.BOS.Model.CommonFilter.FilterModel,Kingdee.BOS.Model" );
			filterModel = (ICommonFilterModelService)Activator.CreateInstance( m_type );
			FillFilterSchemeList();
		}

		/// <summary>
		/// 查询方案选择改变事件
		/// </summary>
		public event SchemeSelectedHandler OnSchemeSelected;

		private void chkAutoFitlerIn_CheckedChanged( object sender, EventArgs e )
		{
			if ( this.lvwProject.SelectedItems != null && this.lvwProject.SelectedItems.Count > 0 )
			{
				ListViewItem item = this.lvwProject.SelectedItems[ 0 ];
				if ( item != null )
				{
					SchemeEntity scheme = item.Tag as SchemeEntity;
					// Stores the flag under the scheme's own FormID and SchemeID, not under the
					// control's FormID property.
					filterModel.UpdateSchemeAutoFilterIn( scheme.FormID, scheme.SchemeID, this.chkAutoFitlerIn.Checked );
				}
			}
		}

		#region 组件生成代码

		/// <summary> 
		/// 清理所有正在使用的资源。
		/// </summary>
		/// <param name="disposing">如果应释放托管资源，为 true；否则为 false。</param>
		protected override void Dispose( bool disposing )
		{
			if ( disposing && ( components != null ) )
			{
				components.Dispose();
			}
			base.Dispose( disposing );
		}

		/// <summary> 
		/// 设计器支持所需的方法 - 不要修改
		/// 使用代码编辑器修改此方法的内容。
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager( typeof( CommonFilterScheme ) );
			System.Windows.Forms.ListViewItem listViewItem1 = new System.Windows.Forms.ListViewItem( new string[] {
            Resource.ResManager.LoadKDString("默认方案","002427030012250",Resource.SubSystemType.FORM)}, 0, System.Drawing.SystemColors.WindowText, System.Drawing.SystemColors.Window, new System.Drawing.Font("SimSun", 9F));
			System.Windows.Forms.ListViewItem listViewItem2 = new System.Windows.Forms.ListViewItem( new string[] {
            Resource.ResManager.LoadKDString("默认方案2","002427030012253",Resource.SubSystemType.FORM)}, 0, System.Drawing.SystemColors.WindowText, System.Drawing.SystemColors.Window, new System.Drawing.Font("SimSun", 9F));
			this.imageListLarge = new System.Windows.Forms.ImageList( this.components );
			this.imageList = new System.Windows.Forms.ImageList( this.components );
			this.imageListSmall = new System.Windows.Forms.ImageList( this.components );
			this.contextMenuScheme = new System.Windows.Forms.ContextMenuStrip( this.components );
			this.MenuItemSave = new System.Windows.Forms.ToolStripMenuItem();
			this.MenuItemSaveAs = new System.Windows.Forms.ToolStripMenuItem();
			this.MenuItemDelete = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
			this.lvwProject = new System.Windows.Forms.ListView();
			this.columnHeader1 = new System.Windows.Forms.ColumnHeader();
			this.menuStrip1 = new System.Windows.Forms.MenuStrip();
			this.ToolSchemeSave = new System.Windows.Forms.ToolStripMenuItem();
			this.ToolSchemeDelete = new System.Windows.Forms.ToolStripMenuItem();
			this.ToolSchemeSaveAs = new System.Windows.Forms.ToolStripMenuItem();
			this.toolSchemeShowType = new System.Windows.Forms.ToolStripMenuItem();
			this.contextMenuShowType = new System.Windows.Forms.ContextMenuStrip( this.components );
			this.ShowLargeIco = new System.Windows.Forms.ToolStripMenuItem();
			this.ShowSmallIco = new System.Windows.Forms.ToolStripMenuItem();
			this.ShowSchemeList = new System.Windows.Forms.ToolStripMenuItem();
			this.ShowSchemeDetail = new System.Windows.Forms.ToolStripMenuItem();
			this.chkAutoFitlerIn = new System.Windows.Forms.CheckBox();
			this.contextMenuScheme.SuspendLayout();
			this.menuStrip1.SuspendLayout();
			this.contextMenuShowType.SuspendLayout();
			this.SuspendLayout();
			// 
			// imageListLarge
			// 
			this.imageListLarge.ImageStream = ( (System.Windows.Forms.ImageListStreamer)( resources.GetObject( "imageListLarge.ImageStream" ) ) );
			this.imageListLarge.TransparentColor = System.Drawing.Color.Transparent;
			this.imageListLarge.Images.SetKeyName( 0, "tbtn_New.gif" );
			// 
			// imageList
			// 
			this.imageList.ImageStream = ( (System.Windows.Forms.ImageListStreamer)( resources.GetObject( "imageList.ImageStream" ) ) );
			this.imageList.TransparentColor = System.Drawing.Color.Transparent;
			this.imageList.Images.SetKeyName( 0, "K3.ico" );
			this.imageList.Images.SetKeyName( 1, "tbtn_apply.gif" );
			this.imageList.Images.SetKeyName( 2, "tbtn_attributeset.gif" );
			this.imageList.Images.SetKeyName( 3, "tbtn_business.gif" );
			this.imageList.Images.SetKeyName( 4, "tbtn_close.gif" );
			this.imageList.Images.SetKeyName( 5, "tbtn_Delete.gif" );
			this.imageList.Images.SetKeyName( 6, "tbtn_deleteall.gif" );
			this.imageList.Images.SetKeyName( 7, "tbtn_edit.gif" );
			this.imageList.Images.SetKeyName( 8, "tbtn_Filter.gif" );
			this.imageList.Images.SetKeyName( 9, "tbtn_Find.gif" );
			this.imageList.Images.SetKeyName( 10, "tbtn_Input.gif" );
			this.imageList.Images.SetKeyName( 11, "tbtn_movedown.gif" );
			this.imageList.Images.SetKeyName( 12, "tbtn_movetop.gif" );
			this.imageList.Images.SetKeyName( 13, "tbtn_New.gif" );
			this.imageList.Images.SetKeyName( 14, "tbtn_Output.gif" );
			this.imageList.Images.SetKeyName( 15, "tbtn_quit.gif" );
			this.imageList.Images.SetKeyName( 16, "tbtn_Refresh.gif" );
			this.imageList.Images.SetKeyName( 17, "tbtn_Save.gif" );
			this.imageList.Images.SetKeyName( 18, "tbtn_SelectAll.gif" );
			this.imageList.Images.SetKeyName( 19, "tbtn_setting.gif" );
			this.imageList.Images.SetKeyName( 20, "tbtn_View.gif" );
			this.imageList.Images.SetKeyName( 21, "tbtn_Saveas.gif" );
			this.imageList.Images.SetKeyName( 22, "tbtn_listfile.gif" );
			// 
			// imageListSmall
			// 
			this.imageListSmall.ImageStream = ( (System.Windows.Forms.ImageListStreamer)( resources.GetObject( "imageListSmall.ImageStream" ) ) );
			this.imageListSmall.TransparentColor = System.Drawing.Color.Transparent;
			this.imageListSmall.Images.SetKeyName( 0, "tbtn_New.gif" );
			// 
			// contextMenuScheme
			// 
			this.contextMenuScheme.Items.AddRange( new System.Windows.Forms.ToolStripItem[] {
            this.MenuItemSave,
            this.MenuItemSaveAs,
            this.MenuItemDelete,
            this.toolStripSeparator1} );
			this.contextMenuScheme.Name = "contextMenuListView";
			this.contextMenuScheme.Size = new System.Drawing.Size( 124, 82 );
			// 
			// MenuItemSave
			// 
			this.MenuItemSave.Image = ( (System.Drawing.Image)( resources.GetObject( "MenuItemSave.Image" ) ) );
			this.MenuItemSave.Name = "MenuItemSave";
			this.MenuItemSave.Size = new System.Drawing.Size( 123, 24 );
			this.MenuItemSave.Text = Resource.ResManager.LoadKDString("保存","002427030012256",Resource.SubSystemType.FORM);
			this.MenuItemSave.Click += new System.EventHandler( this.ToolSchemeSave_Click );
			// 
			// MenuItemSaveAs
			// 
			this.MenuItemSaveAs.Image = ( (System.Drawing.Image)( resources.GetObject( "MenuItemSaveAs.Image" ) ) );
			this.MenuItemSaveAs.Name = "MenuItemSaveAs";
			this.MenuItemSaveAs.Size = new System.Drawing.Size( 123, 24 );
			this.MenuItemSaveAs.Text = Resource.ResManager.LoadKDString("另存为","002427030012259",Resource.SubSystemType.FORM);
			this.MenuItemSaveAs.Click += new System.EventHandler( this.ToolSchemeSaveAs_Click );
			// 
			// MenuItemDelete
			// 
			this.MenuItemDelete.Image = ( (System.Drawing.Image)( resources.GetObject( "MenuItemDelete.Image" ) ) );
			this.MenuItemDelete.Name = "MenuItemDelete";
			this.MenuItemDelete.Size = new System.Drawing.Size( 123, 24 );
			this.MenuItemDelete.Text = Resource.ResManager.LoadKDString("删除","002427030012262",Resource.SubSystemType.FORM);
			this.MenuItemDelete.Click += new System.EventHandler( this.ToolSchemeDelete_Click );
			// 
			// toolStripSeparator1
			// 
			this.toolStripSeparator1.Name = "toolStripSeparator1";
			this.toolStripSeparator1.Size = new System.Drawing.Size( 120, 6 );
			// 
			// lvwProject
			// 
			this.lvwProject.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.lvwProject.Columns.AddRange( new System.Windows.Forms.ColumnHeader[] {
            this.columnHeader1} );
			this.lvwProject.ContextMenuStrip = this.contextMenuScheme;
			this.lvwProject.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
			this.lvwProject.HideSelection = false;
			this.lvwProject.Items.AddRange( new System.Windows.Forms.ListViewItem[] {
            listViewItem1,
            listViewItem2} );
			this.lvwProject.LargeImageList = this.imageListLarge;
			this.lvwProject.Location = new System.Drawing.Point( 3, 77 );
			this.lvwProject.MultiSelect = false;
			this.lvwProject.Name = "lvwProject";
			this.lvwProject.Size = new System.Drawing.Size( 224, 298 );
			this.lvwProject.SmallImageList = this.imageListSmall;
			this.lvwProject.TabIndex = 8;
			this.lvwProject.UseCompatibleStateImageBehavior = false;
			this.lvwProject.ItemSelectionChanged += new System.Windows.Forms.ListViewItemSelectionChangedEventHandler( this.lvwProject_ItemSelectionChanged );
			// 
			// columnHeader1
			// 
			this.columnHeader1.Text = Resource.ResManager.LoadKDString("方案名称","002427030012265",Resource.SubSystemType.FORM);
			this.columnHeader1.Width = 80;
			// 
			// menuStrip1
			// 
			this.menuStrip1.BackColor = System.Drawing.SystemColors.MenuHighlight;
			this.menuStrip1.Font = new System.Drawing.Font("Microsoft YaHei", 11F);
			this.menuStrip1.ImageScalingSize = new System.Drawing.Size( 24, 24 );
			this.menuStrip1.Items.AddRange( new System.Windows.Forms.ToolStripItem[] {
            this.ToolSchemeSave,
            this.ToolSchemeDelete,
            this.ToolSchemeSaveAs,
            this.toolSchemeShowType} );
			this.menuStrip1.Location = new System.Drawing.Point( 0, 0 );
			this.menuStrip1.Name = "menuStrip1";
			this.menuStrip1.Size = new System.Drawing.Size( 224, 32 );
			this.menuStrip1.TabIndex = 10;
			this.menuStrip1.Text = "menuStrip1";
			// 
			// ToolSchemeSave
			// 
			this.ToolSchemeSave.BackColor = System.Drawing.SystemColors.MenuHighlight;
			this.ToolSchemeSave.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.ToolSchemeSave.Image = global::Kingdee.BOS.WinForm.Properties.Resources.tbtn_save;
			this.ToolSchemeSave.Name = "ToolSchemeSave";
			this.ToolSchemeSave.Size = new System.Drawing.Size( 36, 28 );
			this.ToolSchemeSave.Text = Resource.ResManager.LoadKDString("保存","002427030012256",Resource.SubSystemType.FORM);
			this.ToolSchemeSave.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
			this.ToolSchemeSave.Click += new System.EventHandler( this.ToolSchemeSave_Click );
			// 
			// ToolSchemeDelete
			// 
			this.ToolSchemeDelete.BackColor = System.Drawing.SystemColors.MenuHighlight;
			this.ToolSchemeDelete.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.ToolSchemeDelete.Image = global::Kingdee.BOS.WinForm.Properties.Resources.tbtn_delete;
			this.ToolSchemeDelete.Name = "ToolSchemeDelete";
			this.ToolSchemeDelete.Size = new System.Drawing.Size( 36, 28 );
			this.ToolSchemeDelete.Text = "&Edit";
			this.ToolSchemeDelete.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
			this.ToolSchemeDelete.Click += new System.EventHandler( this.ToolSchemeDelete_Click );
			// 
			// ToolSchemeSaveAs
			// 
			this.ToolSchemeSaveAs.BackColor = System.Drawing.SystemColors.MenuHighlight;
			this.ToolSchemeSaveAs.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.ToolSchemeSaveAs.Image = global::Kingdee.BOS.WinForm.Properties.Resources.tbtn_Saveas;
			this.ToolSchemeSaveAs.Name = "ToolSchemeSaveAs";
			this.ToolSchemeSaveAs.Size = new System.Drawing.Size( 36, 28 );
			this.ToolSchemeSaveAs.Text = "&Tools";
			this.ToolSchemeSaveAs.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
			this.ToolSchemeSaveAs.Click += new System.EventHandler( this.ToolSchemeSaveAs_Click );
			// 
			// toolSchemeShowType
			// 
			this.toolSchemeShowType.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.toolSchemeShowType.DropDown = this.contextMenuShowType;
			this.toolSchemeShowType.Image = global::Kingdee.BOS.WinForm.Properties.Resources.tbtn_stipenddot;
			this.toolSchemeShowType.Name = "toolSchemeShowType";
			this.toolSchemeShowType.Size = new System.Drawing.Size( 36, 28 );
			this.toolSchemeShowType.Text = "toolSchemeShowType";
			// 
			// contextMenuShowType
			// 
			this.contextMenuShowType.Items.AddRange( new System.Windows.Forms.ToolStripItem[] {
            this.ShowLargeIco,
            this.ShowSmallIco,
            this.ShowSchemeList,
            this.ShowSchemeDetail} );
			this.contextMenuShowType.Name = "contextMenuListView";
			this.contextMenuShowType.OwnerItem = this.toolSchemeShowType;
			this.contextMenuShowType.Size = new System.Drawing.Size( 139, 100 );
			// 
			// ShowLargeIco
			// 
			this.ShowLargeIco.Image = global::Kingdee.BOS.WinForm.Properties.Resources.tbtn_topview;
			this.ShowLargeIco.Name = "ShowLargeIco";
			this.ShowLargeIco.Size = new System.Drawing.Size( 138, 24 );
			this.ShowLargeIco.Text = Resource.ResManager.LoadKDString("大图标","002427030012268",Resource.SubSystemType.FORM);
			this.ShowLargeIco.Click += new System.EventHandler( this.ShowLargeIco_Click );
			// 
			// ShowSmallIco
			// 
			this.ShowSmallIco.Image = global::Kingdee.BOS.WinForm.Properties.Resources.tbtn_downview;
			this.ShowSmallIco.Name = "ShowSmallIco";
			this.ShowSmallIco.Size = new System.Drawing.Size( 138, 24 );
			this.ShowSmallIco.Text = Resource.ResManager.LoadKDString("小图标","002427030012271",Resource.SubSystemType.FORM);
			this.ShowSmallIco.Click += new System.EventHandler( this.ShowSmallIco_Click );
			// 
			// ShowSchemeList
			// 
			this.ShowSchemeList.Image = global::Kingdee.BOS.WinForm.Properties.Resources.tbtn_listfile;
			this.ShowSchemeList.Name = "ShowSchemeList";
			this.ShowSchemeList.Size = new System.Drawing.Size( 138, 24 );
			this.ShowSchemeList.Text = Resource.ResManager.LoadKDString("列表","002427030012274",Resource.SubSystemType.FORM);
			this.ShowSchemeList.Click += new System.EventHandler( this.ShowSchemeList_Click );
			// 
			// ShowSchemeDetail
			// 
			this.ShowSchemeDetail.Image = global::Kingdee.BOS.WinForm.Properties.Resources.spe_defaultfunc;
			this.ShowSchemeDetail.Name = "ShowSchemeDetail";
			this.ShowSchemeDetail.Size = new System.Drawing.Size( 138, 24 );
			this.ShowSchemeDetail.Text = Resource.ResManager.LoadKDString("详细资料","002427030012277",Resource.SubSystemType.FORM);
			this.ShowSchemeDetail.Click += new System.EventHandler( this.ShowSchemeDetail_Click );
			// 
			// chkAutoFitlerIn
			// 
			this.chkAutoFitlerIn.AutoSize = true;
			this.chkAutoFitlerIn.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.chkAutoFitlerIn.Location = new System.Drawing.Point( 0, 398 );
			this.chkAutoFitlerIn.Name = "chkAutoFitlerIn";
			this.chkAutoFitlerIn.Size = new System.Drawing.Size( 224, 19 );
			this.chkAutoFitlerIn.TabIndex = 11;
			this.chkAutoFitlerIn.Text = Resource.ResManager.LoadKDString("下次以此方案自动进入","002427030012280",Resource.SubSystemType.FORM);
			this.chkAutoFitlerIn.UseVisualStyleBackColor = true;
			this.chkAutoFitlerIn.CheckedChanged += new System.EventHandler( this.chkAutoFitlerIn_CheckedChanged );
			// 
			// CommonFilterScheme
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF( 8F, 15F );
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add( this.menuStrip1 );
			this.Controls.Add( this.lvwProject );
			this.Controls.Add( this.chkAutoFitlerIn );
			this.Name = "CommonFilterScheme";
			this.Size = new System.Drawing.Size( 224, 417 );
			this.Load += new System.EventHandler( this.CommonFilterScheme_Load );
			this.Resize += new System.EventHandler( this.CommonFilterScheme_Resize );
			this.contextMenuScheme.ResumeLayout( false );
			this.menuStrip1.ResumeLayout( false );
			this.menuStrip1.PerformLayout();
			this.contextMenuShowType.ResumeLayout( false );
			this.ResumeLayout( false );
			this.PerformLayout();

		}

		#endregion

		private ImageList imageListLarge;
		private ImageList imageList;
		private ImageList imageListSmall;
		private ContextMenuStrip contextMenuScheme;
		private ToolStripMenuItem MenuItemSave;
		private ToolStripMenuItem MenuItemDelete;
		private ToolStripSeparator toolStripSeparator1;
		private ToolStripMenuItem MenuItemSaveAs;
		/// <summary>
		/// Single selection is set in the designer, so SelectedItems[0] is the only selection the
		/// handlers read.
		/// </summary>
		private System.Windows.Forms.ListView lvwProject;
		private System.Windows.Forms.ColumnHeader columnHeader1;
		private System.Windows.Forms.MenuStrip menuStrip1;
		private System.Windows.Forms.ToolStripMenuItem ToolSchemeDelete;
		private System.Windows.Forms.ToolStripMenuItem ToolSchemeSaveAs;
		private System.Windows.Forms.ToolStripMenuItem toolSchemeShowType;
		private System.Windows.Forms.ContextMenuStrip contextMenuShowType;
		private System.Windows.Forms.ToolStripMenuItem ShowLargeIco;
		private System.Windows.Forms.ToolStripMenuItem ShowSmallIco;
		private System.Windows.Forms.ToolStripMenuItem ShowSchemeList;
		private System.Windows.Forms.ToolStripMenuItem ShowSchemeDetail;
		private System.Windows.Forms.ToolStripMenuItem ToolSchemeSave;
		private System.Windows.Forms.CheckBox chkAutoFitlerIn;
	}
}
