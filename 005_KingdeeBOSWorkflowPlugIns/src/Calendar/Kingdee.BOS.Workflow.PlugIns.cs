/*
 * Backs workflow calendar setup screens and a flowchart viewer. The setup form fills a navigation
 * tree with organizations fetched through TreeNodeListFactory. On load or on a node click, it
 * embeds the calendar selection form in a page container, passing the organization id, whether the
 * id belongs to an organization, and an FID looked up by WorkflowCalendarServiceHelper.
 * ChildPageId is replaced on every embed, so a click must close the previous child before opening
 * the next. TimeEdit checks edits to a row's morning and afternoon periods and recomputes its work
 * hours. The chart plugins turn FWebBrowser into a web browser control and point it at a URL built
 * from the session context plus custom parameters.
 */
namespace Kingdee.BOS.Workflow.PlugIns.Calendar
{
	// Source file: src/Server/PlugIns/Calendar/WorkflowCalendarSetup.cs
	using Kingdee.BOS.Core.Bill;
	using Kingdee.BOS.Core.DynamicForm;
	using Kingdee.BOS.Core.DynamicForm.PlugIn;
	using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
	using Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel;
	using Kingdee.BOS.Core.Metadata;
	using Kingdee.BOS.Orm.DataEntity;
	using Kingdee.BOS.Resource;
	using Kingdee.BOS.Util;
	using Kingdee.BOS.Workflow.ServiceHelper;
	using System;
	using System.Collections.Generic;
	using System.ComponentModel;
	using System.Linq;
	
	[Description("工作流日历设置插件")]
	public class WorkflowCalendarSetup : AbstractDynamicFormPlugIn
	{

		#region 常量定义

		/// <summary>
		/// Key of the navigation tree control; it is resolved only through NavTree.
		/// </summary>
		private const string FIELDKEY_TREEVIEW = "FWorkflowCalTreeView";
		/// <summary>
		/// Container on this page that hosts the embedded child form (used as the open style's
		/// TagetKey).
		/// </summary>
		private const string SPANKEY = "FCalendarContainer";
		private const string WORKFLOWCALENDARBILL = "WF_Calendar";
		/// <summary>
		/// Form id that ShowCustomCalendarForm opens inside the container.
		/// </summary>
		private const string CALENDARSELECTBILL = "WF_CalSelect";

		#endregion

		private TreeView _navTree;

		/// <summary>
		/// Looks up the tree control on first access and caches it, so later reads skip the lookup.
		/// </summary>
		protected TreeView NavTree
		{
			get
			{
				if (_navTree == null)
				{
					_navTree = this.View.GetControl<TreeView>(FIELDKEY_TREEVIEW);
				}
				return _navTree;
			}
		}

		/// <summary>
		/// Page id of the child form currently embedded. ShowCustomCalendarForm assigns it, and
		/// TreeNodeClick reads it to find and close that child.
		/// </summary>
		protected string ChildPageId
		{
			get;
			set;
		}

		/// <summary>
		/// In standard edition with a current organization, shows that organization's calendar and
		/// never fills the tree. Otherwise it builds the tree and defaults to the first
		/// organization the service returns, which requires that at least one is returned.
		/// </summary>
		public override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);

			int orgId = 0;
			bool isOrg = false;

			// With the root hidden, the organization nodes appear as the top level of the tree.
			this.NavTree.SetRootVisible(false);
			if (this.View.Context.IsStandardEdition() && this.View.Context.CurrentOrganizationInfo != null)
			{
				orgId = (int)this.View.Context.CurrentOrganizationInfo.ID;
				isOrg = true;
			}
			else
			{
				this.NavTree.SetRootNode(BuildNavigationNodes(this.Context));
				//获取要构建的树节点组
				List<TreeNodeListGroup> treeNodeListGroups = new List<TreeNodeListGroup>();
				treeNodeListGroups = TreeNodeListFactory.GetTreeNodeListGroups(this.Context);
				//默认展示第一个节点
				int treeNodeGroupId = treeNodeListGroups[0].Id;
				// Parsing the id's own string gives back the same value, e.g. 100 becomes "100"
				// and then 100.
				orgId = int.Parse(treeNodeGroupId.ToString());
				// IsOrg queries the organizations again, so this is true whenever the first id is
				// still in that list.
				isOrg = IsOrg(orgId);
			}
			// 根据组织，拼接默认展示的FID
			string fId = WorkflowCalendarServiceHelper.GetFId(this.Context, orgId).ToString();
			// 以弹出页面方式展示默认列表
			this.ShowCustomCalendarForm(fId, orgId, isOrg);
		}

		public override void AfterBindData(EventArgs e)
		{
			base.AfterBindData(e);
		}

		/// <summary>
		/// Returns a root with id "0" and a localized title, with one child per organization and no
		/// deeper levels.
		/// </summary>
		private TreeNode BuildNavigationNodes(Context ctx)
		{
			TreeNode root = new TreeNode
			{
				id = "0",
				text = ResManager.LoadKDString("工作流日历设置","002406000007083",SubSystemType.WF),
				children = TreeNodeListGroup.GetGroupTreeNode(this.Context)
			};

			return root;
		}

		/// <summary>
		/// Standard edition returns at once, matching OnLoad, which never builds the tree in that
		/// case.
		/// </summary>
		public override void TreeNodeClick(TreeNodeArgs e)
		{
			if (this.View.Context.IsStandardEdition())
			{
				return;
			}

			base.TreeNodeClick(e);

			// Node ids are organization ids as strings; the hidden root's "0" would give orgId 0.
			int orgId = int.Parse(e.NodeId);
			// 根据组织，拼接默认展示的FID
			string fId = WorkflowCalendarServiceHelper.GetFId(this.Context, orgId).ToString();
			// 是否点击列表组上的节点
			bool isOrg = IsOrg(orgId);

			// 关闭已经打开的页面，防止不关闭页面情况下动态切换列表
			IDynamicFormView childPage = this.View.GetView(this.ChildPageId);
			// Only an existing child is closed and unloaded; SendDynamicFormAction pushes the
			// close to the client before the replacement opens in the same container.
			if (childPage != null)
			{
				childPage.Close();
				// 卸载子窗体
				this.View.SendDynamicFormAction(childPage);
			}

			// 以弹出页面方式展示动态列表
			this.ShowCustomCalendarForm(fId, orgId, isOrg);
		}

		//动态展示指定列表
		private void ShowCustomCalendarForm(string fid, int nodeId, bool isOrg)
		{
			// A new page id per open keeps each embedded form distinct and lets the next click
			// find this one.
			this.ChildPageId = SequentialGuid.NewGuid().ToString();
			DynamicFormShowParameter formParameter = new DynamicFormShowParameter();
			formParameter.FormId = CALENDARSELECTBILL;

			//弹出页面
			formParameter.OpenStyle.ShowType = ShowType.InContainer; // 在当前窗体容器或页面中打开新页面
			// 指定弹出页面的容器
			formParameter.OpenStyle.TagetKey = SPANKEY;
			formParameter.PageId = ChildPageId;
			// FCalendarId and FNodeId both carry the node id.
			formParameter.CustomParams.Add("FCalendarId", nodeId.ToString());
			formParameter.CustomParams.Add("FNodeId", nodeId.ToString());
			formParameter.CustomParams.Add("IsOrg", isOrg.ToString());
			formParameter.CustomParams.Add("FID", fid);
			//打开页面  
			this.View.ShowForm(formParameter);

		}

		/// <summary>
		/// Returns silently when either argument is null. It fills ParentPageId with the view's
		/// page id only when it is blank, so an explicit parent is kept.
		/// </summary>
		public void ShowBillForm(IDynamicFormView view, BillShowParameter billShowPara, object inputParam = null)
		{
			if (view == null || billShowPara == null)
			{
				return;
			}
			if (string.IsNullOrWhiteSpace(billShowPara.ParentPageId))
			{
				billShowPara.ParentPageId = view.PageId;
			}
			view.ShowForm(billShowPara);
		}

		/// <summary>
		/// Returns true only when nodeId equals the Id of one of the organizations the service
		/// returns now; each call queries the service again.
		/// </summary>
		private bool IsOrg(int nodeId)
		{
			bool isOrg = false;
			List<TreeNodeListGroup> treeNodeListGroups = TreeNodeListFactory.GetTreeNodeListGroups(this.Context);
			List<long> treeNodeGroupIds = new List<long>();
			foreach (var group in treeNodeListGroups)
			{
				treeNodeGroupIds.Add(group.Id);
			}
			if (treeNodeGroupIds.Contains(nodeId))
			{
				isOrg = true;
			}

			return isOrg;
		}
	}
}

namespace Kingdee.BOS.Workflow.PlugIns.Calendar
{
	// Source file: src/Server/PlugIns/Calendar/TimeEdit.cs
	using Kingdee.BOS.Core.DynamicForm.PlugIn;
	using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
	using Kingdee.BOS.Resource;
	using Kingdee.BOS.Util;
	using System;
	using System.ComponentModel;
	
	[Description("工作流日历时间编辑插件")]
	[HotUpdate]
	public class TimeEdit : AbstractDynamicFormPlugIn
	{
		private const string FIELDKEY_IsWorkTime = "FIsWorkTime";
		private const string FIELDKEY_WorkHours = "FWorkHours";
		/// <summary>
		/// Am/Pm fields are period 1 and period 2 of a calendar entry row.
		/// </summary>
		private const string FIELDKEY_AmStart = "FPeriodStart1";
		private const string FIELDKEY_PmStart = "FPeriodStart2";
		private const string FIELDKEY_AmEnd = "FPeriodEnd1";
		private const string FIELDKEY_PmEnd = "FPeriodEnd2";

		/// <summary>
		/// Handles only the four period fields; a change to any other key passes through untouched.
		/// </summary>
		public override void BeforeUpdateValue(BeforeUpdateValueEventArgs e)
		{
			base.BeforeUpdateValue(e);

			switch (e.Key)
			{
				case FIELDKEY_AmStart:
				case FIELDKEY_AmEnd:
				case FIELDKEY_PmStart:
				case FIELDKEY_PmEnd:
					bool objIsWorkTime = ObjectUtils.Object2Bool(Model.GetValue(FIELDKEY_IsWorkTime, e.Row));
					// On a row not marked as work time, the change is accepted; SetWorkHours with
					// nulls computes 0 and writes nothing.
					if (!objIsWorkTime)
					{
						//如果该分录节点不是工作日，工作时长都应该为0
						SetWorkHours(null, null, null, null,  e.Row);
						return;
					}
					// The model still holds the old value before the update, so the field being
					// edited uses e.Value while the others read the row.
					DateTime? amStart = StringUtils.EqualsIgnoreCase(e.Key, FIELDKEY_AmStart) ? GetDateTime(FIELDKEY_AmStart, e.Value,e.Row) : GetDateTime(FIELDKEY_AmStart, null,e.Row);
					DateTime? amEnd = StringUtils.EqualsIgnoreCase(e.Key, FIELDKEY_AmEnd) ? GetDateTime(FIELDKEY_AmEnd, e.Value,e.Row) : GetDateTime(FIELDKEY_AmEnd, null,e.Row);
					DateTime? pmStart = StringUtils.EqualsIgnoreCase(e.Key, FIELDKEY_PmStart) ? GetDateTime(FIELDKEY_PmStart, e.Value,e.Row) : GetDateTime(FIELDKEY_PmStart, null,e.Row);
					DateTime? pmEnd = StringUtils.EqualsIgnoreCase(e.Key, FIELDKEY_PmEnd) ? GetDateTime(FIELDKEY_PmEnd, e.Value,e.Row) : GetDateTime(FIELDKEY_PmEnd, null,e.Row);

					//上午结束时间不能小于上午开始时间
					if (amStart.HasValue && amEnd.HasValue && SetToday(amStart.Value) > SetToday(amEnd.Value))
					{
						base.View.ShowErrMessage(ResManager.LoadKDString("上午结束时间不能小于上午开始时间","002406000007080",SubSystemType.WF));
						e.Cancel = true;
						base.View.UpdateView(e.Key,e.Row);
						return;
					}

					//下午结束时间不能小于下午开始时间
					if (pmStart.HasValue && pmEnd.HasValue && SetToday(pmStart.Value) > SetToday(pmEnd.Value))
					{
						base.View.ShowErrMessage(ResManager.LoadKDString("下午结束时间不能小于下午开始时间","002406000007082",SubSystemType.WF));
						e.Cancel = true;
						base.View.UpdateView(e.Key,e.Row);
						return;
					}

					//下午开始时间不能小于上午结束时间
					if (amStart.HasValue && amEnd.HasValue && pmStart.HasValue && pmEnd.HasValue 
						&& amStart.Value != amEnd.Value && pmStart.Value != pmEnd.Value
						&& SetToday(amEnd.Value) > SetToday(pmStart.Value))
					{
						base.View.ShowErrMessage(ResManager.LoadKDString("下午开始时间不能小于上午结束时间","002406000007081",SubSystemType.WF));
						e.Cancel = true;
						base.View.UpdateView(e.Key,e.Row);
						return;
					}

					// Writes the hours into the row before the edit is committed; a total of 0
					// cancels the edit, so a work day needs a positive duration.
					Decimal workHours = this.SetWorkHours(amStart, amEnd, pmStart, pmEnd, e.Row);
					if (workHours <= 0)
					{
						base.View.ShowErrMessage(ResManager.LoadKDString("工作日必须设置工作时间","002406030032985",SubSystemType.WF));
						e.Cancel = true;
						base.View.UpdateView(e.Key,e.Row);
						return;
					}
					break;
			}
		}

		/// <summary>
		/// Uses newValue unless it is null, in which case it falls back to the stored field value;
		/// a missing value yields null.
		/// </summary>
		private DateTime? GetDateTime(string key,object newValue,int rowIndex)
		{
			object obj = newValue == null ? this.View.Model.GetValue(key, rowIndex) : newValue;
			if (obj == null)
			{
				return null;
			}
			return new DateTime?(this.SetToday(Convert.ToDateTime(obj.ToString())));
		}
		
		/// <summary>
		/// Formats to HH:mm:ss and parses back, dropping the date part so that all comparisons are
		/// by time of day only.
		/// </summary>
		private DateTime SetToday(DateTime dt) {
			dt = Convert.ToDateTime(dt.ToString("HH:mm:ss"));
			return dt;
		}

		/// <summary>
		/// The morning span counts only when start is not after end. The afternoon span also needs
		/// a morning end no later than the afternoon start, so an afternoon with no morning end
		/// adds 0.
		/// </summary>
		private decimal SetWorkHours(DateTime? amStart, DateTime? amEnd, DateTime? pmStart, DateTime? pmEnd, int rowIndex)
		{
			TimeSpan? amSpan = null;
			TimeSpan? pmSpan = null;
			if (amStart != null && amEnd != null && SetToday(amStart.Value) <= SetToday(amEnd.Value)) {
					amSpan = amEnd - amStart;
				}
			if (pmStart != null && pmEnd != null && SetToday(pmStart.Value) <= SetToday(pmEnd.Value) && amEnd != null && SetToday(amEnd.Value) <= SetToday(pmStart.Value))
			{
				pmSpan = SetToday(pmEnd.Value) - SetToday(pmStart.Value);
			}
			// E.g. 08:30 to 12:00 gives 3.5 and 13:00 to 17:30 gives 4.5, a total of 8.0.
			decimal workHours = Convert.ToDecimal((amSpan != null ? amSpan.Value.TotalHours : 0.0) + (pmSpan != null ? pmSpan.Value.TotalHours : 0.0));
			// A zero total leaves FWorkHours as it was.
			if (workHours > 0)
			{
				this.View.Model.SetValue("FWorkHours", workHours, rowIndex);
				this.View.UpdateView("FWorkHours");
			}
			return workHours;
		}
	}
}

namespace Kingdee.BOS.Workflow.PlugIns.Calendar
{
	// Source file: src/Server/PlugIns/Calendar/TreeNodeListFactory.cs
	using Kingdee.BOS.Core.DynamicForm.PlugIn;
	using Kingdee.BOS.Core.Metadata;
	using Kingdee.BOS.Orm.DataEntity;
	using Kingdee.BOS.Util;
	using Kingdee.BOS.Workflow.ServiceHelper;
	using System.Collections.Generic;
	using System.Linq;
	
	/// <summary>
	/// 部门节点
	/// </summary>
	internal class TreeNodeListInfo : AbstractDynamicFormPlugIn
	{
		/// <summary>
		/// 列表Id
		/// </summary>
		internal int Id
		{
			get;
			private set;
		}

		/// <summary>
		/// 列表名称
		/// </summary>
		internal string Name
		{
			get;
			private set;
		}

		/// <summary>
		/// 列表所属组
		/// </summary>
		internal int GroupId
		{
			get;
			private set;
		}

		internal TreeNodeListInfo(int id, string name, int groupId)
		{
			this.Id = id;
			this.Name = name;
			this.GroupId = groupId;
		}

		/// <summary>
		/// Looks up the grouping for groupId; a missing key gives an empty list. Otherwise it makes
		/// one node per entry, in grouping order, with the entry's id and name.
		/// </summary>
		internal static List<TreeNode> GetTreeNodesByGroupId(int groupId, Dictionary<int, IGrouping<int, TreeNodeListInfo>> deptTreeNodeInfos)
		{
			List<TreeNode> treeNodes = new List<TreeNode>();
			IEnumerable<TreeNodeListInfo> deptInfos;

			IGrouping<int, TreeNodeListInfo> deptInfo;
			deptTreeNodeInfos.TryGetValue(groupId, out deptInfo);
			if (deptInfo != null)
			{
				deptInfos = deptInfo.ToList<TreeNodeListInfo>();
				foreach (TreeNodeListInfo info in deptInfos)
				{
					TreeNode treeNode = new TreeNode
					{
						id = info.Id.ToString(),
						text = info.Name
					};
					treeNodes.Add(treeNode);
				}
			}

			return treeNodes;
		}
	}

	/// <summary>
	/// 组织和部门节点
	/// </summary>
	internal class TreeNodeListGroup
	{
		/// <summary>
		/// 组ID
		/// </summary>
		internal int Id
		{
			get;
			private set;
		}

		/// <summary>
		/// 组名称
		/// </summary>
		internal string Name
		{
			get;
			private set;
		}

		internal TreeNodeListGroup(int id, string name)
		{
			this.Id = id;
			this.Name = name;
		}

		/// <summary>
		/// Produces a flat list with one node per organization and no children.
		/// </summary>
		internal static List<TreeNode> GetGroupTreeNode(Context ctx)
		{
			List<TreeNode> treeNodeGroups = new List<TreeNode>();
			IEnumerable<TreeNodeListGroup> treeNodeListGroups = TreeNodeListFactory.GetTreeNodeListGroups(ctx);
			foreach (TreeNodeListGroup treeNodeListGroup in treeNodeListGroups)
			{
				TreeNode treeNodeGroup = new TreeNode
				{
					id = treeNodeListGroup.Id.ToString(),
					text = treeNodeListGroup.Name
				};
				treeNodeGroups.Add(treeNodeGroup);
			}
			return treeNodeGroups;
		}

	}

	/// <summary>
	/// 树形列表内容工厂：根据需要提供列表显示内容
	/// </summary>
	internal class TreeNodeListFactory
	{
		/// <summary>
		/// Maps each organization row's FORGID, parsed as int, to Id and FNAME to Name; each call
		/// queries the service again.
		/// </summary>
		internal static List<TreeNodeListGroup> GetTreeNodeListGroups(Context ctx)
		{
			List<DynamicObject> dynObjs = WorkflowCalendarServiceHelper.GetOrganization(ctx);
			List<TreeNodeListGroup> listPlugInInfos = new List<TreeNodeListGroup>();
			foreach (DynamicObject dynObj in dynObjs)
			{
				listPlugInInfos.Add(new TreeNodeListGroup(int.Parse(dynObj["FORGID"].ToString()), ObjectUtils.Object2String(dynObj["FNAME"])));
			}
			return listPlugInInfos;

		}

		/// <summary>
		/// Maps department rows the same way, with FUSEORGID as GroupId, which is the key
		/// GetTreeNodesByGroupId expects when entries are grouped by GroupId.
		/// </summary>
		internal static List<TreeNodeListInfo> GetTreeNodeListInfo(Context ctx)
		{
			List<DynamicObject> dynObjs = WorkflowCalendarServiceHelper.GetDepartment(ctx);
			List<TreeNodeListInfo> listPlugInInfos = new List<TreeNodeListInfo>();
			foreach (DynamicObject dynObj in dynObjs)
			{
				listPlugInInfos.Add(new TreeNodeListInfo(int.Parse(dynObj["FDEPTID"].ToString()), ObjectUtils.Object2String(dynObj["FNAME"]), int.Parse(dynObj["FUSEORGID"].ToString())));
			}
			return listPlugInInfos;
		}
	}
}

namespace Kingdee.BOS.Workflow.PlugIns.Chart
{
	// Source file: src/Server/Plugins/Chart/GUIFlowChartViewBuilderPlugIn.cs
	using Kingdee.BOS.Core.DynamicForm;
	using Kingdee.BOS.Core.DynamicForm.PlugIn;
	using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
	using System;
	
	public class GUIFlowChartViewBuilderPlugIn : AbstractDynamicWebFormBuilderPlugIn
	{
		/// <summary>
		/// Only the control with key FWebBrowser is changed, before the base builder runs; all
		/// other controls keep their built model.
		/// </summary>
		public override void CreateControl(CreateControlEventArgs e) {
			//e.ControlAppearance :面板树中此标识对应的节点，及其相关的展示信息 e.Control :以字典展示了ControlAppearance映射的控件信息
			if (e.ControlAppearance.Key.Equals("FWebBrowser"))
			{
				// 在构建器中设置控件模型通过xtype指定对应的kingdee.web.control.* 的web控件
				e.Control["xtype"] = "kdwebbrowser";
				//通过设置width height的值来控制页面呈现
				e.Control["width"] = -1;
				e.Control["height"] = -1;
			}
			base.CreateControl(e);
		}
	}
}

namespace Kingdee.BOS.Workflow.PlugIns.Chart
{
	// Source file: src/Server/Plugins/Chart/GUIFlowChartViewPlugIn.cs
	using Kingdee.BOS.Core.DynamicForm.PlugIn;
	using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
	using Kingdee.BOS.JSON;
	using Kingdee.BOS.Util;
	using System;
	using System.Collections.Generic;
	
	public class GUIFlowChartViewPlugIn : AbstractDynamicFormPlugIn
	{
		/// <summary>
		/// Query-string suffix filled in OnInitialize and appended in OnLoad; it stays empty when
		/// the parameter object has no pairs.
		/// </summary>
		private string sParam = "";

		public override void OnInitialize(InitializeEventArgs e)
		{
			base.OnInitialize(e);
			Object param = e.Paramter.GetCustomParameter("guiflowchartparam");
			// The custom parameter must hold JSON for an object. Each pair is appended as
			// &key=value in enumeration order, e.g. {"a":1,"b":"x"} gives "&a=1&b=x".
			JSONObject jo = KDObjectConverter.DeserializeObject<JSONObject>(param.ToString());
			foreach (KeyValuePair<string, Object> pair in jo)
			{
				sParam += '&' + pair.Key + "=" + pair.Value.ToString();
			}
		}

		/// <summary>
		/// Builds the URL from the LoginUrl config plus the user, token, database, locale and
		/// current organization of the context; a current organization must be set.
		/// </summary>
		public override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);
			string loginURL = CommonUtil.GetTypeKeyConfig("LoginUrl");
			string token = this.Context.UserToken;
			string dbId = this.Context.DBId;
			int locid = this.Context.UserLocale.LCID;
			long userId = this.Context.UserId;
			long orgId = this.Context.CurrentOrganizationInfo.ID;
			int dbType = Convert.ToInt32(this.Context.DatabaseType);

			// A new page id per load, placed first in the query string.
			string pageid = Guid.NewGuid().ToString();
			string url = string.Format("{0}Silverlight/Main.aspx?pageid={1}&userid={2}&usertoken={3}&dbtype={4}&datacenterid={5}&localeid={6}&orgid={7}{8}",
				loginURL, pageid, userId, token, dbType, dbId, locid, orgId, sParam);

			// The browser control loads the built URL through its SetSource method.
			this.View.GetControl("FWebBrowser").InvokeControlMethod("SetSource", url);
		}
	}
}
