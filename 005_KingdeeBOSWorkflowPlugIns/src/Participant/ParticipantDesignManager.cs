/*
 * Builds and drives the participant settings area of a workflow designer form. It loads
 * participant types from a cached business form, and for each type it places a panel, opens that
 * type's editing page inside it, and moves member data in and out through the type's handler. The
 * parent view's UserParameterKey picks which type form to load; otherwise the general type list is
 * used. BindParticipant spreads a member list across the per-type pages and an optional
 * combination page, GetParticipant gathers the members back, and CheckParticipant validates them.
 * All of these share the _typeInfos dictionary, which the constructor fills once.
 */
#region Using Directives

using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.ControlElement;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using Kingdee.BOS.Workflow.Contracts;
using Kingdee.BOS.Workflow.PlugIns.ParticipantMember;
using Kingdee.BOS.Workflow.PlugIns.PlugInHelper;
using Kingdee.BOS.WorkflowMember;
using System;
using System.Collections.Generic;
using System.Linq;

#endregion

namespace Kingdee.BOS.Workflow.PlugIns.Participant
{
	/// <summary>
	/// Owns one parent view and the participant types loaded for it. Most members enumerate
	/// _typeInfos, so the tree, enum, panel and data methods all see the types in the same order.
	/// </summary>
	internal class ParticipantDesignManager
	{
		/// <summary>
		/// Form whose cached rows list the general participant types; LoadTypeListNormal uses it
		/// when GetLoadTypeFormId finds no specialised form.
		/// </summary>
		private const string PARTICIPANTTYPEFORMID = "WF_D_ParticipantType";
		//短信设计主表ID
		protected const string PARTICIPANTDESIGNFORSMS = "WF_D_ParticipantOnlyForSMS";
		//短信参与人类型组织信息表
		protected const string PARTICIPANTTYPEFORSMS = "WF_D_ParticipantTypeForSMS";
		/// <summary>
		/// Prefix of the ids given to group nodes in GetTreeNodes, for example "group-1";
		/// IsGroupNode recognises those ids by this prefix.
		/// </summary>
		private const string GroupNodeSuff = "group";

		public FlowDesignContextData FlowDesignContextData { get; set; }

		/// <summary>
		/// Type ids offered in the template permission tree and type list, matched
		/// case-insensitively against ParticipantTypeInfo.Id.
		/// </summary>
		private readonly List<string> _wfTemplateIncludeNodes = new List<string>() { "User", "Role", "Staff", "Post", "Department" };
		private object _lockObj = new object();
		private bool _supportCombination;

		/// <summary>
		/// Participant types keyed by Id and filled once by LoadTypeList. Loading throws when
		/// nothing qualifies, so the dictionary is never empty after construction.
		/// </summary>
		private Dictionary<string, ParticipantTypeInfo> _typeInfos;
		/// <summary>
		/// Stays null when the instance is built with supportCombination false, so every
		/// combination step first tests it.
		/// </summary>
		private CombinationTypeInfo _combinationTypeInfo;
		private IDynamicFormView _parentView;
		/// <summary>
		/// The list last passed to BindParticipant; the single-type BindParticipant overload
		/// filters it again when one page needs refreshing.
		/// </summary>
		private List<IMember> _members;

		/// <summary>
		/// Outside the designer (e.g. choosing the next handlers at run time) there is no design context.
		/// </summary>
		public ParticipantDesignManager(IDynamicFormView parentView) : this(parentView, null)
		{
		}

		/// <summary>
		/// FlowDesignContextData must be assigned before LoadTypeList, because loading copies it
		/// into every IComplexMemberHandler. Setting the property later does not reach handlers
		/// that are already loaded.
		/// </summary>
		public ParticipantDesignManager(IDynamicFormView parentView, FlowDesignContextData flowDesignContextData, bool supportCombination = true)
		{
			_parentView = parentView;
			FlowDesignContextData = flowDesignContextData;
			_supportCombination = supportCombination;

			if (supportCombination)
			{
				// The combination handler gets the same design context as the ordinary handlers.
				_combinationTypeInfo = new CombinationTypeInfo(null);
				_combinationTypeInfo.CombinationHandler.FlowDesignContextData = flowDesignContextData;
			}

			LoadTypeList();
		}

		/// <summary>
		/// 注册成员面板出现
		/// </summary>
		/// <param name="layout"></param>
		/// <param name="containerPanel"></param>
		public void BuildMemberPanelAppearances(LayoutInfo layout, string containerPanel)
		{
			// Adds one panel per type to a layout the caller supplies. Each panel is keyed by the
			// type's TreeNodeKey, so ShowChildPage can later find it with
			// LayoutInfo.GetAppearance.
			foreach (var typeInfoKeyVal in _typeInfos)
			{
				ParticipantTypeInfo typeInfo = typeInfoKeyVal.Value;
				PanelAppearance memberPanel = new PanelAppearance();
				memberPanel.Key = typeInfo.TreeNodeKey;
				memberPanel.Container = containerPanel;
				memberPanel.Dock = 5; // BOSEnums.Enu_Dock.Fill;
				layout.Add(memberPanel);
			}
		}

		/// <summary>
		/// 动态显示成员设置界面
		/// </summary>
		/// <param name="containerPanel"></param>
		public void ShowMemberPanelAppearances(string containerPanel)
		{
			// Runtime counterpart of BuildMemberPanelAppearances: it builds a fresh layout and
			// inserts it into an existing container control instead of an existing layout.
			Container memberContainer = _parentView.GetControl<Container>(containerPanel);

			LayoutInfo layout = new LayoutInfo();
			foreach (var typeInfoKeyVal in _typeInfos)
			{
				ParticipantTypeInfo typeInfo = typeInfoKeyVal.Value;
				PanelAppearance memberPanel = new PanelAppearance();
				memberPanel.Key = typeInfo.TreeNodeKey;
				memberPanel.Dock = 5;
				layout.Add(memberPanel);
			}

			memberContainer.AddControls(layout);
		}

		/// <summary>
		/// 动态隐藏成员设置界面
		/// </summary>
		public void HideAllMemberPanels()
		{
			// Types whose panel control cannot be found are skipped rather than treated as an
			// error.
			foreach (var typeInfoKeyVal in _typeInfos)
			{
				ParticipantTypeInfo typeInfo = typeInfoKeyVal.Value;
				Control treeNodeKey = _parentView.GetControl(typeInfo.TreeNodeKey);
				if (treeNodeKey != null)
				{
					treeNodeKey.Visible = false;
				}
			}
		}

		/// <summary>
		/// 加载参与人设置界面
		/// </summary>
		public void LoadMemberDesignPages()
		{
			foreach (var typeInfoKeyVal in _typeInfos)
			{
				ParticipantTypeInfo typeInfo = typeInfoKeyVal.Value;
				ShowChildPage(typeInfo);
			}
		}

		/// <summary>
		/// Requires an instance built with supportCombination true, because otherwise
		/// _combinationTypeInfo is null. The given panel key becomes the host panel of the
		/// combination page.
		/// </summary>
		public void LoadCombinationPage(string containerPanel)
		{
			_combinationTypeInfo.TreeNodeKey = containerPanel;
			ShowChildPage(_combinationTypeInfo);
		}

		/// <summary>
		/// 构建类型树
		/// </summary>
		/// <returns></returns>
		public List<TreeNode> GetTreeNodes()
		{
			// Groups keep the order in which each group first appears among the types. For
			// example, types A and C in group X and type B in group Y give "group-1" (X holding A
			// and C) followed by "group-2" (Y holding B).
			int groupIndex = 1;
			List<TreeNode> result = new List<TreeNode>();
			// 同一个分组下的类型
			var groups = _typeInfos.GroupBy(t => t.Value.Group);
			foreach (var group in groups)
			{
				var firstType = group.First();
				ParticipantTypeInfo groupTypeInfo = firstType.Value;

				// 一个分组一个根节点，先构建跟节点
				TreeNode groupNode = new TreeNode()
				{
					id = BuildGroupNodeId(groupIndex),
					text = groupTypeInfo.Group
				};

				// 挨个遍历每个分组下的参与人类型
				foreach (var typeInfoKeyVal in group)
				{
					ParticipantTypeInfo typeInfo = typeInfoKeyVal.Value;

					// 构建子节点
					TreeNode node = new TreeNode()
					{
						id = typeInfo.TreeNodeKey.ToString(), // 改用参与人设置界面的控件Key
						text = typeInfo.Name.ToString()
					};
					// The child id is the type's TreeNodeKey, so selecting a node names the panel
					// control to show.
					node.parentid = groupNode.id;

					// 添加到当前父节点下
					groupNode.children.Add(node);
				}

				result.Add(groupNode);
				groupIndex++;
			}

			return result;
		}

		/// <summary>
		/// 获取枚举项
		/// </summary>
		/// <returns></returns>
		public List<EnumItem> GetEnumItems()
		{
			List<EnumItem> result = new List<EnumItem>();


			foreach (var typeInfoKeyVal in _typeInfos)
			{
				ParticipantTypeInfo typeInfo = typeInfoKeyVal.Value;

				// Only types whose handler has a CombinationFormId are offered, which limits the
				// list to types usable inside a combination.
				if (typeInfo.MemberHandler != null && !String.IsNullOrWhiteSpace(typeInfo.MemberHandler.CombinationFormId))
				{
					EnumItem item = new EnumItem(new DynamicObject(EnumItem.EnumItemType))
					{
						Value = typeInfo.Id,
						EnumId = typeInfo.Id,
						Caption = new LocaleValue(typeInfo.Name, _parentView.Context.UserLocale.LCID)
					};
					result.Add(item);
				}
			}

			bool isStandardEdition = _parentView != null && _parentView.Context.IsStandardEdition();
			if (!isStandardEdition)
			{
				// "Organization" does not come from _typeInfos; GetHandler answers this id with a
				// new OrganizationHandler.
				EnumItem metaOrg = new EnumItem(new DynamicObject(EnumItem.EnumItemType))
				{
					Value = "Organization",
					EnumId = "Organization",
					Caption = new LocaleValue(ResManager.LoadKDString("组织", "002406030022971", SubSystemType.WF), _parentView.Context.UserLocale.LCID)
				};
				result.Add(metaOrg);
			}
			return result;

		}

		/// <summary>
		/// 回显参与人数据
		/// </summary>
		/// <param name="members"></param>
		public void BindParticipant(List<IMember> members)
		{
			// Keeps a reference to the caller's list, not a copy. The combination step below may
			// add an element to it.
			_members = members;
			if (_parentView == null)
			{
				return;
			}

			// 兼容组合类型
			if (_combinationTypeInfo != null)
			{
				// 用于设置组合设置控件的成员数据，剩余的需要分发给具体的成员处理类处理
				IMember unionMember = _members.FirstOrDefault(t => t.GetType() == _combinationTypeInfo.CombinationHandler.MemberType);
				// When no combination member exists, an empty one of the handler's MemberType is
				// created and added so the combination control always has a member to edit.
				if (unionMember == null)
				{
					unionMember = Activator.CreateInstance(_combinationTypeInfo.CombinationHandler.MemberType) as IMember;
					_members.Add(unionMember);
				}
				// 采用获取再赋值的做法，防止指向了另外一个对象（设置多个参与人时）
				IDynamicFormView combMembersView = _combinationTypeInfo.CombinationHandler.GetMembersEditView(_parentView);
				// 填充扩展数据，组合控件内如果渲染“展开”，需要内部成员名称赋值
				IMemberService memberService = ServiceFactory.GetMemberService(_parentView.Context);
				// Fills in member names first, so that an expanded combination control can show
				// the names of its inner members.
				memberService.UpdateRowMemberNames(_parentView.Context, new List<IMember>(1) { unionMember });
				_combinationTypeInfo.CombinationHandler.SetReceivers(combMembersView, new List<IMember>(1) { unionMember });

				if (combMembersView != null)
					// 常规的SetReceivers实现中也有sendAction，但没有做非空判断
					_parentView.SendDynamicFormAction(combMembersView);
			} // _combinationTypeInfo != null

			foreach (var typeInfoKeyVal in _typeInfos)
			{
				ParticipantTypeInfo typeInfo = typeInfoKeyVal.Value;

				// Members are assigned to a type by exact runtime type, so subclasses of
				// MemberType are not picked up.
				IMember[] typeMembers = _members.Where(t => t.GetType() == typeInfo.MemberHandler.MemberType).ToArray();

				// 自定义参与人类型，在设计页面如果有多个相同参与人类型的参与人，静态数据需要和参与人类型Id关联区分
				if (typeInfo.MemberHandler is CustomPartiHandler)
				{
					// Custom types can share one member class, so the members are also split by
					// ParticipantTypeId. For example, a member stamped "CustomA" shows only under
					// type "CustomA".
					typeMembers = typeMembers.Where(i => StringUtils.EqualsIgnoreCase(typeInfo.Id, i.ParticipantTypeId)).ToArray();
				}

				IDynamicFormView membersView = typeInfo.MemberHandler.GetMembersEditView(_parentView);

				if (membersView != null && membersView.Session != null)
					// 回显数据时要明确参与人控件内不刷新父控件
					membersView.Session["RefreshParentView"] = "false";
				typeInfo.MemberHandler.SetReceivers(membersView, typeMembers);

				// set方法内是否有sendAction视情况而定，所以包装成public方法来断定是否发送
				if (membersView != null)
				{
					// 发送完重置为空，防止给其他地方用到时认为是不用刷新，eg. 排他网关下属连线和参与人页面都是同一个redux模块，切换连线节点不刷新，导致数据未刷新
					if (membersView.Session != null)
						membersView.Session["RefreshParentView"] = null;
					// The flag is cleared before the action is sent so that later refreshes of the
					// shared view are not suppressed.
					_parentView.SendDynamicFormAction(membersView);
				}
			} // for

		}

		/// <summary>
		/// Re-binds a single type's page from the cached _members. It does nothing when the id is
		/// blank, when the list overload has not run yet, or when the id matches neither the
		/// combination type nor a loaded type.
		/// </summary>
		public void BindParticipant(string typeInfoId)
		{
			if (String.IsNullOrWhiteSpace(typeInfoId))
			{
				return;
			}

			//默认为空参与者
			if (_members == null)
			{
				return;
			}

			ParticipantTypeInfo typeInfo = null;

			if (_combinationTypeInfo != null && StringUtils.EqualsIgnoreCase(typeInfoId, _combinationTypeInfo.Id))
			{
				typeInfo = _combinationTypeInfo;
			}
			else
			{
				// When the id is unknown, TryGetValue leaves typeInfo null and the early return
				// below handles it.
				_typeInfos.TryGetValue(typeInfoId, out typeInfo);
			}

			if (typeInfo == null)
			{
				return;
			}

			// Like the list overload, custom kinds are also filtered by ParticipantTypeId.
			IMember[] typeMembers = _members.Where(t => t.GetType() == typeInfo.MemberHandler.MemberType).ToArray();
			if (typeInfo.MemberHandler is CustomPartiHandler)
			{
				typeMembers = typeMembers.Where(i => StringUtils.EqualsIgnoreCase(typeInfo.Id, i.ParticipantTypeId)).ToArray();
			}

			IMemberHandler handler = typeInfo.MemberHandler;

			IDynamicFormView members = typeInfo.MemberHandler.GetMembersEditView(_parentView);
			// Unlike the list overload, this path does not set the RefreshParentView session flag.
			typeInfo.MemberHandler.SetReceivers(members, typeMembers);
			if (members != null)
			{
				_parentView.SendDynamicFormAction(members);
			}
		}

		public List<IMember> GetParticipant()
		{
			List<IMember> members = new List<IMember>();
			// Each member read back is stamped with its type's Id, which is what lets the
			// custom-type filter in BindParticipant separate them again. Combination members are
			// appended afterwards and are not stamped.
			foreach (var typeInfoKeyVal in _typeInfos)
			{
				ParticipantTypeInfo typeInfo = typeInfoKeyVal.Value;
				IDynamicFormView membersView = typeInfo.MemberHandler.GetMembersEditView(_parentView);
				List<IMember> typeMembers = typeInfo.MemberHandler.GetReceivers(membersView);

				foreach (IMember member in typeMembers)
				{
					member.ParticipantTypeId = typeInfo.Id;
				}

				members.AddRange(typeMembers);
			}

			if (_combinationTypeInfo != null)
			{
				IDynamicFormView combinationView = _combinationTypeInfo.CombinationHandler
					.GetMembersEditView(_parentView);
				members.AddRange(_combinationTypeInfo.CombinationHandler.GetReceivers(combinationView));
			}

			return members;
		}

		//保存、提交前，检查参与人
		public bool CheckParticipant()
		{
			// 检查常规参与人类型
			foreach (var typeInfoKeyVal in _typeInfos)
			{
				ParticipantTypeInfo typeInfo = typeInfoKeyVal.Value;
				IDynamicFormView membersView = typeInfo.MemberHandler.GetMembersEditView(_parentView);

				// Stops at the first type that fails. Types after it and the combination page are
				// not checked.
				if (!typeInfo.MemberHandler.CheckParticipant(membersView))
				{
					return false;
				}
			}

			// 检查组合参与人类型
			if (_combinationTypeInfo != null)
			{
				IDynamicFormView combinationView = _combinationTypeInfo.CombinationHandler.GetMembersEditView(_parentView);
				// When combination is enabled, the combination check decides the final result once
				// all ordinary types have passed.
				return _combinationTypeInfo.CombinationHandler.CheckParticipant(combinationView);
			}

			return true;
		}

		/// <summary>
		/// 加载流程模板的参与人类型集合
		/// </summary>
		private void LoadTypeList()
		{
			//使用对象存储参与人设计表单Id
			var loadTypeFormId = GetLoadTypeFormId(_parentView.UserParameterKey);
			// A specialised type form exists only for the design forms listed in
			// GetLoadTypeFormId; any other key gives an empty result and the general list.
			if (!ObjectUtils.IsNullOrEmpty(loadTypeFormId))
			{
				LoadTypeListForMSG(loadTypeFormId);
			}
			else
			{
				LoadTypeListNormal();
			}
		}

		/// <summary>
		/// Maps a participant design form id to the form that lists its participant types. For
		/// example, "BAS_EmailParticipantDesign" maps to "BAS_EmailParticipantType", and an
		/// unmatched id leaves String.Empty.
		/// </summary>
		public string GetLoadTypeFormId(string participantDesignFormId)
		{
			string loadTypeFormId = String.Empty;
			switch (participantDesignFormId)
			{
				case PARTICIPANTDESIGNFORSMS:
					loadTypeFormId = PARTICIPANTTYPEFORSMS;
					break;
				case "WF_D_ParticipantOnlyForMSG":
					loadTypeFormId = "WF_D_ParticipantTypeForMSG";
					break;
				case "BAS_BDParticipantDesign":
					loadTypeFormId = "BAS_BDParticipantType";
					break;
				case "BAS_VarParticipantDesign":
					loadTypeFormId = "BAS_VarParticipantType";
					break;
				case "BAS_MobileParticipantDesign":
					loadTypeFormId = "BAS_MobileParticipantType";
					break;
				case "BAS_EmailParticipantDesign":
					loadTypeFormId = "BAS_EmailParticipantType";
					break;
				case "BAS_OperaParticipantDesign":
					loadTypeFormId = "BAS_OperaParticipantType";
					break;
				case "BAS_WarnParticipantDesign":
					loadTypeFormId = "BAS_WarnParticipantType";
					break;
			}

			return loadTypeFormId;
		}
		private void LoadTypeListNormal()
		{
			// Loads only while the dictionary is unset. Types are read from cache, sorted by
			// FOrder, and added with Dictionary.Add, so two rows with the same Id would throw.
			if (_typeInfos == null)
			{
				_typeInfos = new Dictionary<string, ParticipantTypeInfo>();
				var types = BusinessDataServiceHelper.LoadFromCache(this._parentView.Context, PARTICIPANTTYPEFORMID,
					null, null)
					.OrderBy(t => t["FOrder"])
					.ToArray();

				// 如果参与人设计器不是电子邮件或者短信，则不加载邮件和手机变量类型
				var isEmailOrSms = _parentView.ParentFormView != null &&
					new String[] { "AF_D_MessageActivity", "WF_D_MessageAction", }.Contains(
									_parentView.ParentFormView.BusinessInfo.GetForm().Id);

				List<String> skipIds = new List<string>() { "EmailVariable", "PhoneVariable" };

				foreach (DynamicObject type in types)
				{
					ParticipantTypeInfo typeInfo = new ParticipantTypeInfo(type);

					if (!isEmailOrSms && skipIds.Contains(typeInfo.Id))
					{
						continue;
					}

					// A type is usable only when it has both a handler and a wrapper class. Others
					// are dropped silently, and if none remain, the exception below is thrown.
					if (typeInfo.MemberHandler != null
						&& !String.IsNullOrWhiteSpace(typeInfo.WrapperClass))
					{
						_typeInfos.Add(typeInfo.Id, typeInfo);
					}
				}
			}

			if (_typeInfos.Count == 0)
			{
				throw new WorkflowException(ResManager.LoadKDString("参与人类型为空。", "002406030017479", SubSystemType.WF));
			}

			//调用IComplexMemberHandler
			foreach (var typeInfoKeyVal in _typeInfos)
			{
				ParticipantTypeInfo typeInfo = typeInfoKeyVal.Value;
				var complexMemberHandler = typeInfo.MemberHandler as IComplexMemberHandler;
				if (complexMemberHandler != null)
				{
					complexMemberHandler.FlowDesignContextData = FlowDesignContextData;
				}
			}
		}
		/// <summary>
		/// Same loading rules as LoadTypeListNormal, but from the given specialised form and
		/// without the email or phone filter.
		/// </summary>
		private void LoadTypeListForMSG(string participantTypeFormId)
		{
			if (_typeInfos == null)
			{
				_typeInfos = new Dictionary<string, ParticipantTypeInfo>();

				DynamicObject[] types = BusinessDataServiceHelper.LoadFromCache(_parentView.Context, participantTypeFormId,
										null, null).OrderBy(t => t["FOrder"]).ToArray();
				foreach (DynamicObject type in types)
				{
					ParticipantTypeInfo typeInfo = new ParticipantTypeInfo(type);

					if (typeInfo.MemberHandler != null
						&& !String.IsNullOrWhiteSpace(typeInfo.WrapperClass))
					{
						_typeInfos.Add(typeInfo.Id, typeInfo);
					}
				}
			}

			if (_typeInfos.Count == 0)
			{
				throw new WorkflowException(ResManager.LoadKDString("参与人类型为空。", "002406030017479", SubSystemType.WF));
			}

			//调用IComplexMemberHandler
			foreach (var typeInfoKeyVal in _typeInfos)
			{
				ParticipantTypeInfo typeInfo = typeInfoKeyVal.Value;
				var complexMemberHandler = typeInfo.MemberHandler as IComplexMemberHandler;
				if (complexMemberHandler != null)
				{
					complexMemberHandler.FlowDesignContextData = FlowDesignContextData;
				}
			}
		}

		/// <summary>
		/// Opens the type's editing form inside its panel. Nothing happens when the type has no
		/// panel key, the key has no appearance in the parent layout, or the handler names no batch
		/// setting form.
		/// </summary>
		private void ShowChildPage(ParticipantTypeInfo typeInfo)
		{
			// 参与人设置界面采用控件的方式，不再采用舞台控件方式
			string containerPanel = typeInfo.TreeNodeKey;
			if (String.IsNullOrWhiteSpace(containerPanel))
			{
				return;
			}

			AbstractElement ele = _parentView.LayoutInfo.GetAppearance(containerPanel);
			if (ele == null)
			{
				return;
			}

			if (String.IsNullOrWhiteSpace(typeInfo.MemberHandler.BatchSettingFormId))
			{
				return;
			}

			// 返回具体参与人处理类时会访问Key和parentView
			string intervalPageId = Guid.NewGuid().ToString();
			// The handler must know its page id before ShowForm, because it later finds its
			// editing view through this id and the parent view.
			typeInfo.MemberHandler.BatchSettingPageId = intervalPageId;

			// 参与人设置界面动态插入到DynamicForm页面
			DynamicFormShowParameter showParameter = new DynamicFormShowParameter();
			showParameter.FormId = typeInfo.MemberHandler.BatchSettingFormId;
			showParameter.PageId = intervalPageId;
			showParameter.OpenStyle.ShowType = ShowType.InContainer;
			showParameter.OpenStyle.TagetKey = containerPanel;
			showParameter.CustomParams.Add("ParticipantTypeId", typeInfo.Id);
			showParameter.CustomParams.Add("ParticipantWrapperClass", typeInfo.WrapperClass);

			// 设置唯一标识
			_parentView.Session[typeInfo.Id] = typeInfo.MemberHandler;

			// 直接添加到participantSettingPanel上，复用当前页面
			_parentView.ShowForm(showParameter);
		}

		public string BuildGroupNodeId(int groupIndex)
		{
			string nodeId = String.Format("{0}-{1}", GroupNodeSuff, groupIndex);
			return nodeId;
		}

		/// <summary>
		/// Any id starting with the prefix counts, for example "group-12" or "groupX", while null
		/// or blank ids do not.
		/// </summary>
		private bool IsGroupNode(string nodeId)
		{
			if (String.IsNullOrWhiteSpace(nodeId))
			{
				return false;
			}
			if (nodeId.StartsWith(GroupNodeSuff))
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// 第一个类型Id
		/// </summary>
		internal string FirstTypeId
		{
			get
			{
				// Safe to index because loading throws on an empty dictionary. "First" means the
				// first entry in the dictionary's enumeration.
				return _typeInfos.ElementAt(0).Value.Id;
			}
		}

		internal string FirstNodeKey
		{
			get
			{
				return _typeInfos.ElementAt(0).Value.TreeNodeKey;
			}
		}

		/// <summary>
		/// 参与人类型实体标识，如User，Role等
		/// </summary>
		internal string[] EntityKeys
		{
			get
			{
				// One entry per loaded type, in the same order as FieldKeys and GetTypeInfos.
				return _typeInfos.Select(t => t.Value.MemberHandler.EntityKey).ToArray();
			}
		}

		/// <summary>
		/// 参与人类型界面中列表的FieldKey
		/// </summary>
		internal string[] FieldKeys
		{
			get
			{
				return _typeInfos.Select(t => t.Value.MemberHandler.FieldKey).ToArray();
			}
		}

		internal ParticipantTypeInfo[] GetTypeInfos()
		{
			return _typeInfos.Select(t => t.Value).ToArray();
		}

		/// <summary>
		/// "Organization" is matched case-insensitively and gets a new handler on every call. Any
		/// other id must be a loaded type Id, otherwise a WorkflowException is thrown.
		/// </summary>
		internal IMemberHandler GetHandler(string typeId)
		{
			if (StringUtils.EqualsIgnoreCase(typeId, "Organization"))
			{
				return new OrganizationHandler();
			}

			ParticipantTypeInfo typeInfo = null;
			if (!_typeInfos.TryGetValue(typeId, out typeInfo))
			{
				throw new WorkflowException(String.Format(ResManager.LoadKDString("Id为{0}的处理类不存在。", "002406030017482", SubSystemType.WF), typeId));
			}
			return typeInfo.MemberHandler;
		}


		//构建权限分发维度设置树
		internal List<TreeNode> GetTemplateTreeNodes()
		{
			List<TreeNode> result = new List<TreeNode>();

			TreeNode root = new TreeNode()
			{
				id = "root",
				text = ResManager.LoadKDString("发起权限维度类型", "002406030017485", SubSystemType.WF)
			};
			foreach (var typeInfoKeyVal in _typeInfos)
			{
				ParticipantTypeInfo typeInfo = typeInfoKeyVal.Value;
				// Children follow the order of _typeInfos, not the order of
				// _wfTemplateIncludeNodes.
				if (_wfTemplateIncludeNodes.Exists(i => StringUtils.EqualsIgnoreCase(i, typeInfo.Id)))
				{
					TreeNode node = new TreeNode()
					{
						id = typeInfo.TreeNodeKey,
						text = typeInfo.Name,
						parentid = "root"
					};
				
					root.children.Add(node);
				}
			}

			result.Add(root);
			return result;
		}

		//获取授权控件
		internal Control GetTemplateAuthGrid(String treeNodeKey)
		{
			// TreeNodeKey is compared with ==, so case matters. When nothing matches,
			// FirstOrDefault returns a default pair whose Value is null, which leads to the
			// exception.
			var item = _typeInfos.FirstOrDefault(t => t.Value.TreeNodeKey == treeNodeKey);
			if (item.Value == null)
			{
				throw new WorkflowException(String.Format(ResManager.LoadKDString("TreeNodeKey为{0}的处理类不存在。", "002406030017488", SubSystemType.WF), treeNodeKey));
			}
			ParticipantTypeInfo typeInfo = item.Value;
			string FEntityKey = typeInfo.MemberHandler.EntityKey;
			// The returned control is the one keyed by the handler's EntityKey, not the panel
			// named by treeNodeKey.
			return _parentView.GetControl(FEntityKey);
		}

		//获取所有参与对象类型信息
		internal ParticipantTypeInfo[] GetTemplateTypeInfos()
		{
			var result = new List<ParticipantTypeInfo>();
			foreach (var typeInfoKeyVal in _typeInfos)
			{
				ParticipantTypeInfo typeInfo = typeInfoKeyVal.Value;
				// Uses the same filter as GetTemplateTreeNodes, so this list matches that tree's
				// children one for one.
				if (_wfTemplateIncludeNodes.Exists(i => StringUtils.EqualsIgnoreCase(i, typeInfo.Id)))
				{
					result.Add(typeInfo);
				}
			}
			return result.ToArray();
		}
	}
}
