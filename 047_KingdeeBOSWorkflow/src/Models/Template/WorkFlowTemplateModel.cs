/*
 * Presents one workflow template record as a typed object over a DynamicObject whose type maps to
 * the table t_WF_Template. The static constructor builds that DynamicObjectType once and registers
 * every field on it. Simple fields get a column alias, and the launch-config and five
 * authorization lists are registered as child collections. Each instance accessor reads or writes
 * its value through the shared static DynamicProperty handle against this instance's DataEntity.
 * Policy and Status are stored as strings but exposed as enums. The collection accessors wrap
 * their child collections in view collections that are created on first read and then cached per
 * wrapper.
 */
using System;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Workflow.Models.EnumStatus;
using Kingdee.BOS.Workflow.Models.Template.Auth;
using System.Data;

namespace Kingdee.BOS.Workflow.Models.Template
{
    /// <summary>
    /// 工作流模版
    /// </summary>
    public class WorkFlowTemplateModel : DynamicObjectView
    {
        /// <summary>
        /// Shared type descriptor for every template. The parameterless constructor creates its
        /// DynamicObject from it, and all property handles below belong to it.
        /// </summary>
        public static readonly DynamicObjectType WorkFlowTemplateModelType;

        /// <summary>
        /// The property handles hold no values. Each accessor passes its own DataEntity to GetValue
        /// or SetValue, so one handle serves every instance.
        /// </summary>
        public static readonly DynamicProperty IDProperty;
        public static readonly DynamicProperty CodeProperty;
        public static readonly DynamicProperty DisplayNameProperty;
        public static readonly DynamicProperty DescriptionProperty;
        public static readonly DynamicProperty OrgIDProperty;
        public static readonly DynamicProperty WithOutOrgProperty;
        public static readonly DynamicProperty FormIDProperty;
        public static readonly DynamicProperty DepartmentVariableProperty;
        public static readonly DynamicProperty TemplateTypeProperty;
        public static readonly DynamicProperty ProcessTypeProperty;
        public static readonly DynamicProperty PolicyProperty;
        public static readonly DynamicProperty StatusProperty;
        public static readonly DynamicProperty CanInheritProperty;
        public static readonly DynamicProperty PrcLaunchConfigProperty;
        public static readonly DynamicProperty CreatUserProperty;
        public static readonly DynamicProperty CreatTimeProperty;
        public static readonly DynamicProperty ModifiedUserProperty;
        public static readonly DynamicProperty ModifiedTimeProperty;
        public static readonly DynamicProperty UserAuthProperty;
        public static readonly DynamicProperty RoleAuthProperty;
        public static readonly DynamicProperty DepartmentAuthProperty;
        public static readonly DynamicProperty PostAuthProperty;
        public static readonly DynamicProperty StaffAuthProperty;
        public static readonly DynamicProperty AllowSubmitOpinionProperty;
        public static readonly DynamicProperty ShowPostSelectProperty;
        public static readonly DynamicProperty ShowApprovalPostSelectProperty;
        public static readonly DynamicProperty RejectNotWriteProperty;
        public static readonly DynamicProperty AbortNotWriteProperty;

        /// <summary>
        /// Runs once, before any static field is read or any instance is built. Every handle is
        /// therefore registered before an accessor can use it.
        /// </summary>
        static WorkFlowTemplateModel()
        {
            WorkFlowTemplateModelType = new DynamicObjectType("WorkFlowTemplateModel", null, null, DataEntityTypeFlag.None,
                new DataEntityTypeAttribute {
                 Alias = "t_WF_Template"   
                });
            // ID is the only property whose attribute is built with the argument true, and it maps
            // to column FTmpID.
            IDProperty = WorkFlowTemplateModelType.RegisterSimpleProperty("ID", typeof(long), null, false,
                new SimplePropertyAttribute(true) { Alias = "FTmpID" });
            CodeProperty = WorkFlowTemplateModelType.RegisterSimpleProperty("Code", typeof(string), null, false,
                new SimplePropertyAttribute { Alias = "fnumber" });
            // DisplayName and Description go through LocaleHelper rather than
            // RegisterSimpleProperty. Their accessors read and write them as LocaleValue objects,
            // not plain strings.
            DisplayNameProperty = LocaleHelper.RegisterLocaleProperty(WorkFlowTemplateModelType, "DisplayName",
                typeof(string), new object[] { new SimplePropertyAttribute { Alias = "fname" } }, typeof(long));
            DescriptionProperty = LocaleHelper.RegisterLocaleProperty(WorkFlowTemplateModelType, "Description",
                typeof(string), new object[] { new SimplePropertyAttribute { Alias = "fdescription" } }, typeof(long));
            OrgIDProperty = WorkFlowTemplateModelType.RegisterSimpleProperty("OrgID", typeof(string), null, false,
                new SimplePropertyAttribute { Alias = "FORGID" });
            // Like the other bool properties here, WithOutOrg is stored in a fixed-length string
            // column of size 1. Turning that single character into a bool and back is left to the
            // ORM layer.
            WithOutOrgProperty = WorkFlowTemplateModelType.RegisterSimpleProperty("WithOutOrg", typeof(bool), null,
                false, new SimplePropertyAttribute { Alias = "FWithOutOrg", DbType = DbType.StringFixedLength, Size = 1 });
            FormIDProperty = WorkFlowTemplateModelType.RegisterSimpleProperty("FormID", typeof(string), null, false,
                new SimplePropertyAttribute { Alias = "FFormID" });
            DepartmentVariableProperty = WorkFlowTemplateModelType.RegisterSimpleProperty("DepartmentVariable", typeof(string), null,
                false, new SimplePropertyAttribute { Alias = "FDepartmentVariable" });
            // TemplateType and ProcessType are registered as int. The ProcessType accessor
            // converts to and from its enum around this int storage.
            TemplateTypeProperty = WorkFlowTemplateModelType.RegisterSimpleProperty("TemplateType", typeof(int), null, false,
                new SimplePropertyAttribute { Alias = "ftemplatetype" });
            ProcessTypeProperty = WorkFlowTemplateModelType.RegisterSimpleProperty("ProcessType", typeof(int), null, false,
                new SimplePropertyAttribute { Alias = "fprocesstype" });
            // Policy is registered as a string column even though its accessor exposes an enum.
            // The accessor does the number-to-string conversion.
            PolicyProperty = WorkFlowTemplateModelType.RegisterSimpleProperty("Policy", typeof(string), null, false,
                new SimplePropertyAttribute { Alias = "FPolicy" });
            // Status maps to column FFORBIDSTATUS and, like Policy, is held as a string.
            StatusProperty = WorkFlowTemplateModelType.RegisterSimpleProperty("Status", typeof(string), null, false,
                new SimplePropertyAttribute { Alias = "FFORBIDSTATUS" });
            CanInheritProperty = WorkFlowTemplateModelType.RegisterSimpleProperty("CanInherit", typeof(bool), null,
                false, new SimplePropertyAttribute { Alias = "FCanInherit", DbType = DbType.StringFixedLength, Size = 1 });
            // A child collection with no column alias. Its element type comes from
            // PrcLaunchConfigModel's static type, so that class's static initialization runs when
            // this line reads the field.
            PrcLaunchConfigProperty = WorkFlowTemplateModelType.RegisterCollectionProperty("PrcLaunchConfig",
                PrcLaunchConfigModel.PrcLaunchConfigModelType, null);
            CreatUserProperty = WorkFlowTemplateModelType.RegisterSimpleProperty("CreatUser", typeof(string), null,
                false, new SimplePropertyAttribute { Alias = "FCREATORID" });
            CreatTimeProperty = WorkFlowTemplateModelType.RegisterSimpleProperty("CreatTime", typeof(DateTime), null,
                false, new SimplePropertyAttribute { Alias = "FCREATEDATE" });
            ModifiedUserProperty = WorkFlowTemplateModelType.RegisterSimpleProperty("ModifiedUser", typeof(string),
                null, false, new SimplePropertyAttribute { Alias = "FMODIFIERID" });
            ModifiedTimeProperty = WorkFlowTemplateModelType.RegisterSimpleProperty("ModifiedTime", typeof(DateTime),
                null, false, new SimplePropertyAttribute { Alias = "FMODIFYDATE" });
            // Five authorization child collections follow, for user, role, department, post and
            // staff. Each takes its element type from the matching model class's static type
            // field.
            UserAuthProperty = WorkFlowTemplateModelType.RegisterCollectionProperty("UserAuth",
                UserAuthModel.UserAuthModelType, null);
            RoleAuthProperty = WorkFlowTemplateModelType.RegisterCollectionProperty("RoleAuth",
                RoleAuthModel.RoleAuthModelType, null);
            DepartmentAuthProperty = WorkFlowTemplateModelType.RegisterCollectionProperty("DepartmentAuth",
                DepartmentAuthModel.DepartmentAuthType, null);
            PostAuthProperty = WorkFlowTemplateModelType.RegisterCollectionProperty("PostAuth",
                PostAuthModel.PostAuthModelType, null);
            StaffAuthProperty = WorkFlowTemplateModelType.RegisterCollectionProperty("StaffAuth",
                StaffAuthModel.StaffAuthModelType, null);

            // The last five bool flags all use the same one-character fixed-length string storage
            // as WithOutOrg and CanInherit.
            AllowSubmitOpinionProperty = WorkFlowTemplateModelType.RegisterSimpleProperty("AllowSubmitOpinion", typeof(bool),
                null, false, new SimplePropertyAttribute { Alias = "FAllowSubmitOpinion", 
                    DbType = DbType.StringFixedLength, Size = 1 });
            ShowPostSelectProperty = WorkFlowTemplateModelType.RegisterSimpleProperty("ShowPostSelect", typeof(bool),
                null, false, new SimplePropertyAttribute {
                    Alias = "FShowPostSelect",
                    DbType = DbType.StringFixedLength,
                    Size = 1
                });
            ShowApprovalPostSelectProperty = WorkFlowTemplateModelType.RegisterSimpleProperty("ShowApprovalPostSelect", 
                typeof(bool), null, false, new SimplePropertyAttribute
                {
                    Alias = "FShowApprovalPostSelect",
                    DbType = DbType.StringFixedLength,
                    Size = 1
                });

            RejectNotWriteProperty = WorkFlowTemplateModelType.RegisterSimpleProperty("RejectNotWrite",
                typeof(bool), null, false, new SimplePropertyAttribute
                {
                    Alias = "FRejectNotWrite",
                    DbType = DbType.StringFixedLength,
                    Size = 1
                });

            AbortNotWriteProperty = WorkFlowTemplateModelType.RegisterSimpleProperty("AbortNotWrite",
                typeof(bool), null, false, new SimplePropertyAttribute
                {
                    Alias = "FAbortNotWrite",
                    DbType = DbType.StringFixedLength,
                    Size = 1
                });
            
        }

        /// <summary>
        /// Builds a fresh, empty DynamicObject of the template type and hands it to the wrapping
        /// constructor.
        /// </summary>
        public WorkFlowTemplateModel()
            : this(new DynamicObject(WorkFlowTemplateModelType))
        { }

        /// <summary>
        /// Wraps an existing DynamicObject. Every accessor reads and writes through the DataEntity
        /// the base class exposes for it.
        /// </summary>
        public WorkFlowTemplateModel(DynamicObject obj)
            : base(obj)
        { }

        /// <summary>
        /// Lets a DynamicObject be assigned straight to a WorkFlowTemplateModel variable. Each
        /// conversion creates a new wrapper, so cached collection views are not shared between two
        /// conversions of the same object.
        /// </summary>
        public static implicit operator WorkFlowTemplateModel(DynamicObject obj)
        {
            return new WorkFlowTemplateModel(obj);
        }


        /// <summary>
        /// 办理人指定变量时的部门变量(动态表达式)
        /// </summary>
        public string DepartmentVariable
        {
            // A reference cast, so a missing value comes back as null rather than throwing.
            get { return (string)DepartmentVariableProperty.GetValue(DataEntity); }
            set { DepartmentVariableProperty.SetValue(DataEntity, value); }
        }

        /// <summary>
        /// 工作流模版主键
        /// </summary>
        public long ID
        {
            // This cast unboxes, so the stored value must be a boxed long. A null value throws
            // NullReferenceException.
            get { return (long)IDProperty.GetValue(DataEntity); }
            set { IDProperty.SetValue(DataEntity, value); }
        }
        /// <summary>
        /// 工作流模版编码
        /// </summary>
        public string Code
        {
            get { return (string)CodeProperty.GetValue(DataEntity); }
            set { CodeProperty.SetValue(DataEntity, value); }
        }

        /// <summary>
        /// 工作流模版显示名称
        /// </summary>
        public Kingdee.BOS.LocaleValue DisplayName
        {
            // The stored value must be a LocaleValue or null, because the property was registered
            // through LocaleHelper.
            get { return (Kingdee.BOS.LocaleValue)DisplayNameProperty.GetValue(DataEntity); }
            set { DisplayNameProperty.SetValue(DataEntity, value); }
        }

        /// <summary>
        /// 工作流模版描述
        /// </summary>
        public Kingdee.BOS.LocaleValue Description
        {
            get { return (Kingdee.BOS.LocaleValue)DescriptionProperty.GetValue(DataEntity); }
            set { DescriptionProperty.SetValue(DataEntity, value); }
        }

        /// <summary>
        /// 组织
        /// </summary>
        public string OrgID
        {
            // OrgID is held as a string, not a numeric key. A null value passes through unchanged.
            get { return (string)OrgIDProperty.GetValue(DataEntity); }
            set { OrgIDProperty.SetValue(DataEntity, value); }
        }

        /// <summary>
        /// 无组织控制
        /// </summary>
        public bool WithOutOrg
        {
            // Unboxing cast: a null or non-bool stored value throws instead of yielding false.
            get { return (bool)WithOutOrgProperty.GetValue(DataEntity); }
            set { WithOutOrgProperty.SetValue(DataEntity, value); }
        }

        /// <summary>
        /// 单据标识
        /// </summary>
        public string FormID
        {
            get { return (string)FormIDProperty.GetValue(DataEntity); }
            set { FormIDProperty.SetValue(DataEntity, value); }
        }

        /// <summary>
        /// 模版类型 
        /// 1：图形
        /// 2：嵌入字符串
        /// </summary>
        public int TemplateType
        {
            // Unboxes an int. The summary lists 1 for graphic and 2 for embedded string, but the
            // code does not restrict the value to those.
            get { return (int)TemplateTypeProperty.GetValue(DataEntity); }
            set { TemplateTypeProperty.SetValue(DataEntity, value); }
        }


        /// <summary>
        /// 流程类型
        /// 0：用户流程
        /// 1：全局产生流程
        /// 2：定时产生流程
        /// 3：从全局产生流程分离（异构产生）
        /// </summary>
        public EnumStatus.ProcessType ProcessType
        {
            // The getter unboxes the stored object straight into the enum. The setter stores
            // (int)value, so the boxed type stays the int the property was registered with.
            get { return (EnumStatus.ProcessType)ProcessTypeProperty.GetValue(DataEntity); }
            set { ProcessTypeProperty.SetValue(DataEntity, (int)value); }
        }
        /// <summary>
        /// 流程实例化策略
        /// 1：相同发起先驱动，后创建相同类型流程
        /// 2：不允许相同类型流程重复发起
        /// </summary>
        public EnumStatus.PrcPolicy Policy
        {
            // The stored string is parsed with Convert.ToInt32 and cast to the enum, so "2"
            // becomes PrcPolicy value 2. A null value gives 0, and a non-numeric string throws
            // FormatException. The setter writes value 1 as "1".
            get { return (EnumStatus.PrcPolicy)Convert.ToInt32(PolicyProperty.GetValue(DataEntity)); }
            set { PolicyProperty.SetValue(DataEntity, ((int)value).ToString()); }
        }
        /// <summary>
        /// 状态
        /// </summary>
        public EnumStatus.TemplateStatus Status
        {
            // Same string round trip as Policy, against column FFORBIDSTATUS. For example, a
            // status with value 1 is saved as "1" and read back as 1.
            get { return (EnumStatus.TemplateStatus)Convert.ToInt32(StatusProperty.GetValue(DataEntity)); }
            set { StatusProperty.SetValue(DataEntity, ((int)value).ToString()); }
        }

        /// <summary>
        /// 允许子节点更改模板内容
        /// </summary>
        public bool CanInherit
        {
            // Unboxing cast, so a null stored value throws rather than reading as false.
            get { return (bool)CanInheritProperty.GetValue(DataEntity); }
            set { CanInheritProperty.SetValue(DataEntity, value); }
        }
        /// <summary>
        /// 定时产生流程配置集
        /// </summary>
        public DynamicObjectViewCollection<PrcLaunchConfigModel> PrcLaunchConfig
        {
            get
            {
                // Built on first read from the DynamicObjectCollection inside DataEntity and
                // reused afterwards. There is no setter, so callers change the list's contents
                // instead of replacing it. The cached wrapper keeps pointing at the collection it
                // found on that first read.
                if (_prcLaunchConfig == null)
                    _prcLaunchConfig = new DynamicObjectViewCollection<PrcLaunchConfigModel>(
                        (DynamicObjectCollection)PrcLaunchConfigProperty.GetValue(DataEntity));
                return _prcLaunchConfig;
            }
        }
        /// <summary>
        /// Null until PrcLaunchConfig is first read. It is per wrapper instance, not static.
        /// </summary>
        private DynamicObjectViewCollection<PrcLaunchConfigModel> _prcLaunchConfig;

        /// <summary>
        /// 创建者标识
        /// </summary>
        public string CreatUser
        {
            // CreatUser is stored as a string identifier in column FCREATORID.
            get { return (string)CreatUserProperty.GetValue(DataEntity); }
            set { CreatUserProperty.SetValue(DataEntity, value); }
        }

        /// <summary>
        /// 创建日期
        /// </summary>
        public DateTime CreatTime
        {
            // Unboxes a DateTime, so a null creation date throws rather than giving
            // DateTime.MinValue.
            get { return (DateTime)CreatTimeProperty.GetValue(DataEntity); }
            set { CreatTimeProperty.SetValue(DataEntity, value); }
        }

        /// <summary>
        /// 最近修改人标识
        /// </summary>
        public string ModifiedUser
        {
            // A reference cast, so a missing modifier comes back as null.
            get { return (string)ModifiedUserProperty.GetValue(DataEntity); }
            set { ModifiedUserProperty.SetValue(DataEntity, value); }
        }

        /// <summary>
        /// 修改日期
        /// </summary>
        public DateTime ModifiedTime
        {
            // Same unboxing rule as CreatTime: a null stored value throws.
            get { return (DateTime)ModifiedTimeProperty.GetValue(DataEntity); }
            set { ModifiedTimeProperty.SetValue(DataEntity, value); }
        }


        /// <summary>
        /// 允许输入审核意见
        /// </summary>
        public bool AllowSubmitOpinion
        {
            // Unboxing bool read of the one-character column. The stored value must be a boxed
            // bool.
            get { return (bool)AllowSubmitOpinionProperty.GetValue(DataEntity); }
            set { AllowSubmitOpinionProperty.SetValue(DataEntity, value); }
        }

        /// <summary>
        /// 显示岗位相关控件
        /// </summary>
        public bool ShowPostSelect
        {
            // Same unboxing rule as the other bool flags. A null stored value throws.
            get { return (bool)ShowPostSelectProperty.GetValue(DataEntity); }
            set { ShowPostSelectProperty.SetValue(DataEntity, value); }
        }

        /// <summary>
        /// 显示审批岗位相关控件
        /// </summary>
        public bool ShowApprovalPostSelect
        {
            // Separate from ShowPostSelect, with its own column FShowApprovalPostSelect.
            get { return (bool)ShowApprovalPostSelectProperty.GetValue(DataEntity); }
            set { ShowApprovalPostSelectProperty.SetValue(DataEntity, value); }
        }

        /// <summary>
        /// 驳回不重新提交修改单据
        /// </summary>
        public bool RejectNotWrite
        {
            // Unboxing read: the stored value must be a boxed bool.
            get { return (bool)RejectNotWriteProperty.GetValue(DataEntity); }
            set { RejectNotWriteProperty.SetValue(DataEntity, value); }
        }

        /// <summary>
        /// 废弃流程单据不可编辑
        /// </summary>
        public bool AbortNotWrite
        {
            // Unboxing read of FAbortNotWrite, following the same rule as the other bool flags.
            get { return (bool)AbortNotWriteProperty.GetValue(DataEntity); }
            set { AbortNotWriteProperty.SetValue(DataEntity, value); }
        }

        /// <summary>
        /// 授权操作-用户权限
        /// </summary>
        public DynamicObjectViewCollection<UserAuthModel> UserAuth
        {
            get
            {
                // Lazy wrapper, created like PrcLaunchConfig. The first read fixes which
                // underlying collection it wraps.
                if (_userAuths == null)
                    _userAuths = new DynamicObjectViewCollection<UserAuthModel>(
                        (DynamicObjectCollection)UserAuthProperty.GetValue(DataEntity));
                return _userAuths;
            }
        }
        /// <summary>
        /// Null until UserAuth is first read.
        /// </summary>
        private DynamicObjectViewCollection<UserAuthModel> _userAuths;

        /// <summary>
        /// 授权操作-角色权限
        /// </summary>
        public DynamicObjectViewCollection<RoleAuthModel> RoleAuth
        {
            get
            {
                // Created once from the RoleAuth child collection, then returned unchanged on
                // later reads.
                if (_roleAuths == null)
                    _roleAuths = new DynamicObjectViewCollection<RoleAuthModel>(
                        (DynamicObjectCollection)RoleAuthProperty.GetValue(DataEntity));
                return _roleAuths;
            }
        }
        /// <summary>
        /// Null until RoleAuth is first read.
        /// </summary>
        private DynamicObjectViewCollection<RoleAuthModel> _roleAuths;

        /// <summary>
        /// 授权操作-岗位权限
        /// </summary>
        public DynamicObjectViewCollection<PostAuthModel> PostAuth
        {
            get
            {
                // Wraps the PostAuth child collection on first read and caches the view.
                if (_postAuths == null)
                    _postAuths =
                        new DynamicObjectViewCollection<PostAuthModel>((DynamicObjectCollection)PostAuthProperty.GetValue(
                            DataEntity));
                return _postAuths;
            }
        }
        /// <summary>
        /// Null until PostAuth is first read.
        /// </summary>
        private DynamicObjectViewCollection<PostAuthModel> _postAuths;

        /// <summary>
        /// 授权操作-部门权限
        /// </summary>
        public DynamicObjectViewCollection<DepartmentAuthModel> DepartmentAuth
        {
            get
            {
                // The property handle is DepartmentAuthProperty, and its element type came from
                // DepartmentAuthModel.DepartmentAuthType.
                if (_departmentAuths == null)
                    _departmentAuths = new DynamicObjectViewCollection<DepartmentAuthModel>(
                        (DynamicObjectCollection)DepartmentAuthProperty.GetValue(DataEntity));
                return _departmentAuths;
            }
        }
        /// <summary>
        /// Null until DepartmentAuth is first read.
        /// </summary>
        private DynamicObjectViewCollection<DepartmentAuthModel> _departmentAuths;

        /// <summary>
        /// 授权操作-员工权限
        /// </summary>
        public DynamicObjectViewCollection<StaffAuthModel> StaffAuth
        {
            get
            {
                // Wraps the StaffAuth child collection on first read. Later reads return the same
                // view.
                if (_staffAuths == null)
                    _staffAuths =
                        new DynamicObjectViewCollection<StaffAuthModel>((DynamicObjectCollection)StaffAuthProperty.GetValue(
                            DataEntity));
                return _staffAuths;
            }
        }
        /// <summary>
        /// Null until StaffAuth is first read.
        /// </summary>
        private DynamicObjectViewCollection<StaffAuthModel> _staffAuths;
    }
}
