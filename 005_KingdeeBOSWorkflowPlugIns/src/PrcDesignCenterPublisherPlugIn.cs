/*
 * Runs a dialog that publishes a workflow model as a new version and can create a process template
 * in the same step. OnInitialize loads the model and its form metadata. AfterCreateNewData fills a
 * default version name and embeds a child template form, whose page id in m_pageId is later used
 * to read template fields and authorization rows. The FIsAutoCreateTemplate checkbox needs a
 * permission check to switch on, and it toggles the child container's enabled state and required
 * fields. Publishing validates the design and version name, then runs InnerPublisher or
 * InnerPublisherAndCreateTemplate, which both finish in AfterPublish on success.
 */
using Kingdee.BOS;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Contracts.Workflow;
using Kingdee.BOS.Core.Bill;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.Permission;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using Kingdee.BOS.Workflow;
using Kingdee.BOS.Workflow.Authoring;
using Kingdee.BOS.Workflow.Elements;
using Kingdee.BOS.Workflow.Models;
using Kingdee.BOS.Workflow.Models.EnumStatus;
using Kingdee.BOS.Workflow.Models.Template;
using Kingdee.BOS.Workflow.Models.Template.Auth;
using Kingdee.BOS.Workflow.PlugIns.Participant;
using Kingdee.BOS.Workflow.ServiceHelper;
using Newtonsoft.Json;
using System;
using System.Diagnostics;
using Process = Kingdee.BOS.Workflow.Elements.Process;
using System.Linq;
using System.Runtime.CompilerServices;

namespace Kingdee.BOS.Workflow.PlugIns
{
	public class PrcDesignCenterPublisherPlugIn : AbstractDynamicFormPlugIn
	{
		private const string TEMPLATE_ISCREATETEMPLATE = "FIsAutoCreateTemplate";

		private const string TEMPLATE_CONFIGPANEL = "FTemplateConfig";

		/// <summary>
		/// Permission id checked by BeforeUpdateValue when the auto-create checkbox is switched on.
		/// </summary>
		private const string TEMPLATE_CREATETEMPLATEAUTH = "fce8b1aca2144beeb3c6655eaf78bc34";

		/// <summary>
		/// Permission id checked at publish time; without it the template can only be created with
		/// status 0 after the user answers Yes.
		/// </summary>
		private const string TEMPLATE_ACTIVETEMPLATEAUTH = "06392ee0a61143de86232dcc4e9d9344";

		private const string TEMPLATE_FORMID_SIMPLE = "WF_Template_Simple";

		private const string TEMPLATE_FORMID = "wf_Template";

		/// <summary>
		/// Workflow model id taken from the open parameters in OnInitialize.
		/// </summary>
		private string _procDefID = "";

		/// <summary>
		/// Loaded workflow model that every publish step reads; GetWorkflowVerModel also resets its
		/// EnableStatus before publishing.
		/// </summary>
		private WorkflowModel _wfMode;

		/// <summary>
		/// Metadata of the form the workflow model is bound to, loaded once in OnInitialize.
		/// </summary>
		private FormMetadata _meta;

		/// <summary>
		/// Cache filled on first call to GetTmplateBusinessInfo and reused after that.
		/// </summary>
		private BusinessInfo _tmpInfo;

		/// <summary>
		/// Child-form fields whose required flag follows the auto-create checkbox in
		/// SetViewFiledMustInput.
		/// </summary>
		private string[] ArrTemplateKey = new string[]
		{
			"FNumber",
			"FName",
			"FFormID",
			"FOrgId",
			"FPolicy"
		};

		/// <summary>
		/// Page id of the embedded template form, set each time ShowSimpleTemplateConfigForm runs
		/// and used by every lookup of the child view.
		/// </summary>
		private string m_pageId;

		private const string PROCVERSION_KEY = "FVersion";

		/// <summary>
		/// The id comes either from "prcDefID" as a plain string or from "inputData" as a JSON
		/// string, so an inputData value of "\"123\"" yields 123.
		/// </summary>
		public override void OnInitialize(InitializeEventArgs e)
		{
			base.OnInitialize(e);
			object customParameter = e.Paramter.GetCustomParameter("prcDefID");
			if (customParameter != null)
			{
				this._procDefID = customParameter.ToString();
			}
			else
			{
				customParameter = e.Paramter.GetCustomParameter("inputData");
				this._procDefID = JsonConvert.DeserializeObject<string>(customParameter.ToString());
			}
			this._wfMode = WorkflowModelServiceHelper.GetModelById(base.Context, this._procDefID);
			if (this._wfMode == null)
			{
				// Throwing here stops the form from opening when no model matches the id.
				throw new WorkflowException(ResManager.LoadKDString("该流程不存在,请选择正确的流程!", "002406030017668", SubSystemType.WF, new object[0]));
			}
			this._meta = (MetaDataServiceHelper.Load(this.View.Context, this._wfMode.ObjectTypeId, true) as FormMetadata);
		}

		public override void AfterCreateNewData(EventArgs e)
		{
			base.AfterCreateNewData(e);
			// The server supplies the next version serial number as the default version name,
			// which the user may still edit.
			string versionSerialNumber = WorkflowModelServiceHelper.GetVersionSerialNumber(this.View.Context, this._wfMode.Id);
			this.View.Model.SetValue("FVersion", versionSerialNumber);
			// The child form is shown here, so m_pageId is only set once new data has been
			// created.
			this.ShowSimpleTemplateConfigForm();
		}

		public override void AfterBindData(EventArgs e)
		{
			base.AfterBindData(e);
			// Restores the container's enabled state from the stored checkbox value; required
			// flags are applied later in CustomEvents.
			bool isEnable = Convert.ToBoolean(this.View.Model.GetValue("FIsAutoCreateTemplate"));
			this.SetViewEnable(isEnable);
		}

		public override void AfterBarItemClick(AfterBarItemClickEventArgs e)
		{
			base.AfterBarItemClick(e);
			string key;
			// The bar item key is lowercased before comparing, so the match ignores case; keys
			// other than the two handled ones do nothing.
			if ((key = e.BarItemKey.ToLower()) != null)
			{
				if (!(key == "tbpublisher"))
				{
					if (!(key == "tbcancel"))
					{
						return;
					}
					this.View.SetClientDialogResult(MessageBoxResult.Cancel);
					this.View.Close();
				}
				else
				{
					// Design validation runs first, then the version name uniqueness check; either
					// failure leaves the dialog open.
					if (!this.CheckTheWorkFlowModel())
					{
						return;
					}
					string strVerName = (string)this.Model.GetValue("FVersion");
					if (!WorkflowModelServiceHelper.VerifyVersionName(base.Context, this._wfMode.Id, strVerName))
					{
						this.View.ShowMessage(string.Format(ResManager.LoadKDString("已经存在名称为{0}的版本号！", "002406030017671", SubSystemType.WF, new object[0]), strVerName), MessageBoxType.Notice);
						return;
					}
					this.Publisher();
					return;
				}
			}
		}

		public override void BeforeUpdateValue(BeforeUpdateValueEventArgs e)
		{
			base.BeforeUpdateValue(e);
			// Only switching the checkbox on is checked; switching it off needs no permission.
			if (StringUtils.EqualsIgnoreCase(e.Key, "FIsAutoCreateTemplate"))
			{
				if (Convert.ToBoolean(e.Value))
				{
					bool hasCreateAuth = this.CheckTemplateAuth("fce8b1aca2144beeb3c6655eaf78bc34");
					if (!hasCreateAuth)
					{
						// Cancelling the update keeps the checkbox unchecked when the permission
						// check fails.
						e.Cancel = true;
						this.View.ShowErrMessage(ResManager.LoadKDString("用户没有创建流程模板的权限！", "002406030017674", SubSystemType.WF, new object[0]), "", MessageBoxType.Notice);
					}
				}
			}
		}

		public override void DataChanged(DataChangedEventArgs e)
		{
			base.DataChanged(e);
			// Enabled state and required flags of the child form both follow the new checkbox
			// value.
			if (StringUtils.EqualsIgnoreCase(e.Field.Key, "FIsAutoCreateTemplate"))
			{
				bool isAutoCreate = Convert.ToBoolean(e.NewValue);
				this.SetViewEnable(isAutoCreate);
				this.SetViewFiledMustInput(isAutoCreate);
			}
		}

		public override void CustomEvents(CustomEventsArgs e)
		{
			string id = this.View.BusinessInfo.GetForm().Id;
			// Reacts only to this form's own LoadingCompleted event, then applies the required
			// flags to the child form's fields.
			if (StringUtils.EqualsIgnoreCase(id, e.Key) && StringUtils.EqualsIgnoreCase(e.EventName, "LoadingCompleted"))
			{
				bool autoCreateTemplate = Convert.ToBoolean(this.View.Model.GetValue("FIsAutoCreateTemplate"));
				this.SetViewFiledMustInput(autoCreateTemplate);
			}
		}

		private void Publisher()
		{
			// A null or non-bool value counts as false, so publishing then skips template
			// creation.
			if (this.View.Model.GetValue("FIsAutoCreateTemplate") as bool? ?? false)
			{
				this.InnerPublisherAndCreateTemplate();
			}
			else
			{
				this.InnerPublisher();
			}
		}

		private void InnerPublisher()
		{
			// One new sequence value is used as the id of the version being published.
			string[] sequenceString = DBServiceHelper.GetSequenceString(base.Context, 1);
			string verID = sequenceString[0];
			bool isDefaultVer;
			bool isSetDefVer;
			WorkflowModelVersion wfVerMode = this.GetWorkflowVerModel(verID, out isDefaultVer, out isSetDefVer);
			ValidationStream validationStream = new ValidationStream(true);
			WorkflowModelServiceHelper.Publish(base.Context, this._wfMode, wfVerMode, isSetDefVer, validationStream);
			// On validation errors the errors are listed and the dialog stays open; only a clean
			// publish closes it through AfterPublish.
			if (validationStream.Errors.Count > 0)
			{
				OperateResultCollection operateResult = validationStream.GetOperateResult();
				this.View.ShowOperateResult(operateResult, "BOS_BatchTips");
			}
			else
			{
				this.AfterPublish(verID, isDefaultVer);
			}
		}

		/// <summary>
		/// Builds the version record from the current design and reports, through the out flags,
		/// whether it becomes the default version.
		/// </summary>
		private WorkflowModelVersion GetWorkflowVerModel(string verID, out bool isDefaultVer, out bool isSetDefVer)
		{
			string strVersion = (string)this.Model.GetValue("FVersion");
			DateTime systemDateTime = TimeServiceHelper.GetSystemDateTime(base.Context);
			isSetDefVer = (bool)this.Model.GetValue("FIsSetDefaultVer");
			// A model with no current version id has never been published, so its first version is
			// always made the default, whatever the checkbox says.
			if (string.IsNullOrWhiteSpace(this._wfMode.VersionId))
			{
				isSetDefVer = true;
			}
			// Example: VersionId empty and FIsSetDefaultVer false gives both flags true, so
			// AfterPublish returns the new id.
			isDefaultVer = isSetDefVer;
			// The shared model object is changed here before any publish call.
			this._wfMode.EnableStatus = 0;
			LocaleValue description = this.Model.GetValue("FDescription") as LocaleValue;
			// The version captures the model's current design definition and designer XML along
			// with the user, server time and entered description.
			return new WorkflowModelVersion
			{
				CreateTime = systemDateTime,
				CreatorId = this.View.Context.UserId,
				Definition = this._wfMode.DesignDefinition,
				DesignerXml = this._wfMode.DesignerXml,
				VersionId = verID,
				Version = strVersion,
				Description = description,
				Status = 0
			};
		}

		private void InnerPublisherAndCreateTemplate()
		{
			// The version record is built before the permission check so both branches, including
			// the callback below, publish the same version.
			string[] sequenceString = DBServiceHelper.GetSequenceString(base.Context, 1);
			string verID = sequenceString[0];
			bool isDefaultVer;
			bool isSetDefVer;
			WorkflowModelVersion wfVerMode = this.GetWorkflowVerModel(verID, out isDefaultVer, out isSetDefVer);
			bool isAuthed = this.CheckTemplateAuth("06392ee0a61143de86232dcc4e9d9344");
			if (isAuthed)
			{
				// Template creation with Activate status is only attempted when the user holds the
				// activation permission.
				WorkFlowTemplateModel workFlowTemplateModel = this.GetTemplateModel(verID, TemplateStatus.Activate);
				IOperationResult operationResult = new OperationResult();
				BusinessInfo tmplateBusinessInfo = this.GetTmplateBusinessInfo();
				// Publishing stops with an error if the template form metadata cannot be loaded.
				if (tmplateBusinessInfo == null)
				{
					this.View.ShowErrMessage(ResManager.LoadKDString("找不到流程模板的元数据！", "002406030017680", SubSystemType.WF, new object[0]), "", MessageBoxType.Notice);
				}
				else
				{
					// Per the message shown, a false result means the template code is already in
					// use, so publishing stops.
					if (!WorkflowTemplateServiceHelper.CheckTempNumberRepeat(this.View.Context, workFlowTemplateModel.Code))
					{
						this.View.ShowErrMessage(string.Format(ResManager.LoadKDString("违反字段唯一性要求：编码：{0} 在当前系统中已经使用！", "002406030017683", SubSystemType.WF, new object[0]), workFlowTemplateModel.Code), "", MessageBoxType.Notice);
					}
					else
					{
						// The legality check fills operationResult, which is shown on failure.
						bool templateLegal = WorkflowTemplateServiceHelper.CheckTemplateOprLegal(this.View.Context, workFlowTemplateModel.DataEntity, "", ref operationResult);
						if (templateLegal)
						{
							ValidationStream validationStream = new ValidationStream(true);
							// Version and template are published in one call; errors go into
							// validationStream.
							WorkflowModelServiceHelper.PublishAndCreateTemplate(this.View.Context, this._wfMode, wfVerMode, workFlowTemplateModel, isSetDefVer, validationStream);
							bool hasPublishErrors = validationStream.Errors.Count > 0;
							if (hasPublishErrors)
							{
								OperateResultCollection operateResult = validationStream.GetOperateResult();
								this.View.ShowOperateResult(operateResult, "BOS_BatchTips");
							}
							else
							{
								this.AfterPublish(verID, isDefaultVer);
							}
						}
						else
						{
							this.View.ShowOperateResult(operationResult.OperateResult, "BOS_BatchTips");
						}
					}
				}
			}
			else
			{
				IDynamicFormView view = this.View;
				string message = ResManager.LoadKDString("您当前没有流程模板的启用权限，是否发布为【创建】状态的流程模板？", "002406030017686", SubSystemType.WF, new object[0]);
				MessageBoxOptions options = MessageBoxOptions.YesNo;
				// The callback runs after the user answers; No does nothing and the dialog stays
				// open.
				view.ShowMessage(message, options, delegate(MessageBoxResult e)
				{
					bool publishAsCreated = e == MessageBoxResult.Yes;
					if (publishAsCreated)
					{
						// Passes status 0 instead of TemplateStatus.Activate, reusing the version
						// id and record built before the prompt.
						WorkFlowTemplateModel workFlowTemplateModel2 = this.GetTemplateModel(verID, 0);
						ValidationStream validationStream2 = new ValidationStream(true);
						WorkflowModelServiceHelper.PublishAndCreateTemplate(this.View.Context, this._wfMode, wfVerMode, workFlowTemplateModel2, isSetDefVer, validationStream2);
						bool hasCreatedPublishErrors = validationStream2.Errors.Count > 0;
						if (hasCreatedPublishErrors)
						{
							OperateResultCollection operateResult2 = validationStream2.GetOperateResult();
							this.View.ShowOperateResult(operateResult2, "BOS_BatchTips");
						}
						else
						{
							this.AfterPublish(verID, isDefaultVer);
						}
					}
				}, "", MessageBoxType.Notice);
			}
		}

		/// <summary>
		/// Builds the template from the embedded child form; returns null when no view is found
		/// under m_pageId.
		/// </summary>
		private WorkFlowTemplateModel GetTemplateModel(string verID, TemplateStatus statue)
		{
			IDynamicFormView view = this.View.GetView(this.m_pageId);
			bool flag = view == null;
			WorkFlowTemplateModel result;
			if (flag)
			{
				result = null;
			}
			else
			{
				WorkFlowTemplateModel workFlowTemplateModel = new WorkFlowTemplateModel();
				workFlowTemplateModel.Code = (view.Model.GetValue("FNumber") as string);
				workFlowTemplateModel.DisplayName = (view.Model.GetValue("FName") as LocaleValue);
				workFlowTemplateModel.FormID = this._wfMode.ObjectTypeId;
				BaseDataField baseDataField = view.BusinessInfo.GetField("FOrgId") as BaseDataField;
				// Reads the raw reference id of the FOrgId base-data field instead of the
				// referenced object.
				workFlowTemplateModel.OrgID = baseDataField.RefIDDynamicProperty.GetValue(view.Model.DataObject).ToString();
				workFlowTemplateModel.Policy = (PrcPolicy)Convert.ToInt32(view.Model.GetValue("FPolicy"));
				workFlowTemplateModel.CanInherit = Convert.ToBoolean(view.Model.GetValue("FCanInherit"));
				workFlowTemplateModel.Description = (view.Model.GetValue("FDescription") as LocaleValue);
				workFlowTemplateModel.CreatTime = TimeServiceHelper.GetSystemDateTime(view.Context);
				workFlowTemplateModel.CreatUser = view.Context.UserId.ToString();
				workFlowTemplateModel.Status = statue;
				workFlowTemplateModel.WithOutOrg = Convert.ToBoolean(view.Model.GetValue("FWithoutOrg"));
				workFlowTemplateModel.ProcessType = this._wfMode.ProcessType;
				// The launch config links the template to this model and to the new version as its
				// default process.
				PrcLaunchConfigModel prcLaunchConfigModel = new PrcLaunchConfigModel();
				prcLaunchConfigModel.IsDefaultPrc = true;
				prcLaunchConfigModel.PrcID = this._wfMode.Id;
				prcLaunchConfigModel.Version = verID;
				workFlowTemplateModel.PrcLaunchConfig.Add(prcLaunchConfigModel);
				// Appends authorization entries from five child entry grids, each built by its own
				// method below.
				this.SetUserAuth(view, workFlowTemplateModel);
				this.SetRoleAuth(view, workFlowTemplateModel);
				this.SetPostAuth(view, workFlowTemplateModel);
				this.SetStaffAuth(view, workFlowTemplateModel);
				this.SetDepartmentAuth(view, workFlowTemplateModel);
				result = workFlowTemplateModel;
			}
			return result;
		}

		/// <summary>
		/// Validates the design definition, lists any errors, and returns true only when there are
		/// none.
		/// </summary>
		private bool CheckTheWorkFlowModel()
		{
			Process designDefinition = this._wfMode.DesignDefinition;
			ValidationStream validationStream = new ValidationStream(true);
			designDefinition.Validate(validationStream);
			bool hasErrors = validationStream.Errors.Count > 0;
			if (hasErrors)
			{
				OperateResultCollection operateResult = validationStream.GetOperateResult();
				this.View.ShowOperateResult(operateResult, "BOS_BatchTips");
			}
			return !hasErrors;
		}

		private bool CheckTemplateAuth(string permissionId)
		{
			// Function permission is checked against the wf_Template business object for the given
			// permission id.
			PermissionAuthResult permissionAuthResult = PermissionServiceHelper.FuncPermissionAuth(this.View.Context, new BusinessObject
			{
				Id = "wf_Template"
			}, permissionId);
			return permissionAuthResult.Passed;
		}

		/// <summary>
		/// Closes the dialog with OK, returning the version id to the parent only when it became
		/// the default; otherwise the return data is an empty string.
		/// </summary>
		private void AfterPublish(string verId, bool isDefaultVer)
		{
			this.View.SetClientDialogResult(MessageBoxResult.OK);
			string clientReturnData = isDefaultVer ? verId : "";
			this.View.SetClientReturnData(clientReturnData);
			this.View.ReturnToParentWindow(true);
			this.View.Close();
		}

		private BusinessInfo GetTmplateBusinessInfo()
		{
			if (this._tmpInfo == null)
			{
				// Loads the WF_Template_Simple form metadata once and caches its BusinessInfo in
				// _tmpInfo.
				FormMetadata formMetadata = MetaDataServiceHelper.Load(this.View.Context, "WF_Template_Simple", true) as FormMetadata;
				this._tmpInfo = formMetadata.BusinessInfo;
			}
			return this._tmpInfo;
		}

		private void ShowSimpleTemplateConfigForm()
		{
			BillShowParameter billShowParameter = new BillShowParameter();
			// A new Guid each call gives the embedded form a fresh page id, which later lookups
			// depend on.
			this.m_pageId = Guid.NewGuid().ToString();
			billShowParameter.PageId = this.m_pageId;
			billShowParameter.Status = 0;
			billShowParameter.FormId = "WF_Template_Simple";
			// The template form opens inside the FTemplateConfig container instead of as a
			// separate window.
			billShowParameter.OpenStyle.ShowType = ShowType.InContainer;
			billShowParameter.OpenStyle.TagetKey = "FTemplateConfig";
			// The model's process type and bound form id are handed to the child form as custom
			// parameters.
			billShowParameter.CustomParams.Add("ProcessType", this._wfMode.DesignDefinition.ProcessType);
			billShowParameter.CustomParams.Add("FormID", this._wfMode.ObjectTypeId);
			this.View.ShowForm(billShowParameter);
		}

		private void SetViewEnable(bool isEnable)
		{
			// Enables or disables the templateControl element inside the FTemplateConfig
			// container.
			this.View.StyleManager.SetEnabled("FTemplateConfig", "templateControl", new bool?(isEnable));
		}

		private void SetViewFiledMustInput(bool isMustInput)
		{
			IDynamicFormView view = this.View.GetView(this.m_pageId);
			// Applies the flag to every key in ArrTemplateKey, then sends the child view's pending
			// actions to the client.
			foreach (string key in this.ArrTemplateKey)
			{
				this.MustInputSetting(view, key, isMustInput);
			}
			this.View.SendAynDynamicFormAction(view);
		}

		private void MustInputSetting(IDynamicFormView view, string key, bool isMustInput)
		{
			FieldEditor fieldEditor = view.GetFieldEditor(key, 0);
			fieldEditor.MustInput = isMustInput;
			// Sets the server-side editor flag and the client property so both sides agree on the
			// required state.
			fieldEditor.SetCustomPropertyValue("MustInput", isMustInput);
		}

		private bool CheckAuth()
		{
			IDynamicFormView childView = this.View.GetView(this.m_pageId);
			ParticipantDesignManager participantDesignManager = new ParticipantDesignManager(this.View, null, false);
			// True when any participant template type has at least one entry in the child form, as
			// counted by WorkflowPlugInHelper.GetEntryCount.
			return participantDesignManager.GetTemplateTypeInfos().Any((ParticipantTypeInfo t) => WorkflowPlugInHelper.GetEntryCount(childView, t.MemberHandler.EntityKey, t.MemberHandler.FieldKey) > 0);
		}

		private void SetDepartmentAuth(IDynamicFormView childView, WorkFlowTemplateModel tmpmodel)
		{
			// The helper count only decides whether to scan; the loop then walks every row of the
			// entry.
			int num = WorkflowPlugInHelper.GetEntryCount(childView, "FDepartments", "FDepartmentKey");
			if (num > 0)
			{
				num = childView.Model.GetEntryRowCount("FDepartments");
				for (int i = 0; i < num; i++)
				{
					DynamicObject dynamicObject = childView.Model.GetValue("FDepartmentKey", i) as DynamicObject;
					// Rows with no department are skipped, so three rows with the second empty
					// yield two department entries.
					bool hasDepartment = dynamicObject != null;
					if (hasDepartment)
					{
						bool isIncludeSub = Convert.ToBoolean(childView.Model.GetValue("FIsIncludeSub", i));
						// The latitude value is stored as an integer and cast to
						// DepartmentAuthLautitude.
						DepartmentAuthLautitude latitude = (DepartmentAuthLautitude)Convert.ToInt32(childView.Model.GetValue("FLatitude", i));
						DepartmentAuthModel departmentAuthModel = new DepartmentAuthModel();
						departmentAuthModel.DepartmentId = Convert.ToInt64(dynamicObject["Id"]);
						departmentAuthModel.IsIncludeSub = isIncludeSub;
						departmentAuthModel.Latitude = latitude;
						tmpmodel.DepartmentAuth.Add(departmentAuthModel);
					}
				}
			}
		}

		private void SetStaffAuth(IDynamicFormView childView, WorkFlowTemplateModel tmpmodel)
		{
			// Same scan as the department case for the FStaffs entry; empty staff rows are
			// skipped.
			int num = WorkflowPlugInHelper.GetEntryCount(childView, "FStaffs", "FBaseStaff");
			if (num > 0)
			{
				num = childView.Model.GetEntryRowCount("FStaffs");
				for (int i = 0; i < num; i++)
				{
					DynamicObject dynamicObject = childView.Model.GetValue("FBaseStaff", i) as DynamicObject;
					bool hasStaff = dynamicObject != null;
					if (hasStaff)
					{
						StaffAuthModel staffAuthModel = new StaffAuthModel();
						staffAuthModel.StaffId = Convert.ToInt64(dynamicObject["Id"]);
						tmpmodel.StaffAuth.Add(staffAuthModel);
					}
				}
			}
		}

		private void SetPostAuth(IDynamicFormView childView, WorkFlowTemplateModel tmpmodel)
		{
			// Same scan for the FPOSTS entry, adding one post entry per filled row.
			int num = WorkflowPlugInHelper.GetEntryCount(childView, "FPOSTS", "FBasePost");
			if (num > 0)
			{
				num = childView.Model.GetEntryRowCount("FPOSTS");
				for (int i = 0; i < num; i++)
				{
					DynamicObject dynamicObject = childView.Model.GetValue("FBasePost", i) as DynamicObject;
					bool hasPost = dynamicObject != null;
					if (hasPost)
					{
						PostAuthModel postAuthModel = new PostAuthModel();
						postAuthModel.PostId = Convert.ToInt64(dynamicObject["Id"]);
						tmpmodel.PostAuth.Add(postAuthModel);
					}
				}
			}
		}

		private void SetRoleAuth(IDynamicFormView childView, WorkFlowTemplateModel tmpmodel)
		{
			// Same scan for the FRoles entry, adding one role entry per filled row.
			int num = WorkflowPlugInHelper.GetEntryCount(childView, "FRoles", "FBaseRole");
			if (num > 0)
			{
				num = childView.Model.GetEntryRowCount("FRoles");
				for (int i = 0; i < num; i++)
				{
					DynamicObject dynamicObject = childView.Model.GetValue("FBaseRole", i) as DynamicObject;
					bool hasRole = dynamicObject != null;
					if (hasRole)
					{
						RoleAuthModel roleAuthModel = new RoleAuthModel();
						roleAuthModel.RoleId = Convert.ToInt64(dynamicObject["Id"]);
						tmpmodel.RoleAuth.Add(roleAuthModel);
					}
				}
			}
		}

		private void SetUserAuth(IDynamicFormView childView, WorkFlowTemplateModel tmpmodel)
		{
			// Same scan for the FUsers entry, adding one user entry per filled row.
			int num = WorkflowPlugInHelper.GetEntryCount(childView, "FUsers", "FBaseUser");
			if (num > 0)
			{
				num = childView.Model.GetEntryRowCount("FUsers");
				for (int i = 0; i < num; i++)
				{
					DynamicObject dynamicObject = childView.Model.GetValue("FBaseUser", i) as DynamicObject;
					bool hasUser = dynamicObject != null;
					if (hasUser)
					{
						UserAuthModel userAuthModel = new UserAuthModel();
						userAuthModel.UserId = Convert.ToInt64(dynamicObject["Id"]);
						tmpmodel.UserAuth.Add(userAuthModel);
					}
				}
			}
		}
	}
}
