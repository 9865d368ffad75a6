//此类根据“Kingdee.BOS.IBPM.Model.Designer”生成，请不要手工修改此类

using System;
using Kingdee.BOS.Orm.DataEntity;

using Kingdee.BOS.Core;
using Kingdee.BOS.Core.FormElement;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Objects;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.Metadata.EntityElement;

namespace Kingdee.BOS.IBPM.Model.Designer
{
	/// <summary>
	/// Typed view over the ActionModel entity stored in T_IBPM_Action, with localized Name,
	/// Description and OperationName and a child collection ActionEntry of ActionEntryModel rows.
	/// </summary>
	[Description("IBPM动作模型")]
    public class ActionModel : DynamicObjectView
    {
        /// <summary>
        /// Gets dynamic object type info, the value from designer's item <see cref="Kingdee.BOS.IBPM.Model.Designer.designer.ActionModel">ActionModel</see> 
        /// </summary>
        public static readonly DynamicObjectType ActionModelType = new DynamicObjectType("ActionModel", (DynamicObjectType)null, (Type)null, 0, new DataEntityTypeAttribute() {Alias = "T_IBPM_Action"});

        /// <summary>
        /// Gets Property Id <see cref="Id">Id</see>
        /// </summary>
        [DisplayName("Id"), Description("Id"), SimpleProperty(true, Alias = "FID", PrimaryKey = true)]
        public static readonly DynamicProperty IdProperty = ActionModelType.RegisterSimpleProperty("Id", typeof(string), null, false, new object[] { new SimplePropertyAttribute(true) { Alias = "FID", PrimaryKey = true }});

        /// <summary>
        /// Gets Property Number <see cref="Number">Number</see>
        /// </summary>
        [DisplayName("动作编码"), Description("动作编码"), SimpleProperty(Alias = "FNumber")]
        public static readonly DynamicProperty NumberProperty = ActionModelType.RegisterSimpleProperty("Number", typeof(string), null, false, new object[] { new SimplePropertyAttribute { Alias = "FNumber" }});

        /// <summary>
        /// Gets Property Name <see cref="Name">Name</see>
        /// </summary>
        [DisplayName("动作名称"), Description("动作名称"), SimpleProperty(Alias = "FName")]
        public static readonly DynamicProperty NameProperty = LocaleHelper.RegisterLocaleProperty(ActionModelType, "Name", typeof(string), new object[] { new SimplePropertyAttribute { Alias = "FName" }}, typeof(string));

        /// <summary>
        /// Gets Property Description <see cref="Description">Description</see>
        /// </summary>
        [DisplayName("动作描述"), Description("动作描述"), SimpleProperty(Alias = "FDescription")]
        public static readonly DynamicProperty DescriptionProperty = LocaleHelper.RegisterLocaleProperty(ActionModelType, "Description", typeof(string), new object[] { new SimplePropertyAttribute { Alias = "FDescription" }}, typeof(string));

        /// <summary>
        /// Gets Property TriggerScene <see cref="TriggerScene">TriggerScene</see>
        /// </summary>
        [DisplayName("动作触发场景"), Description("动作触发场景"), SimpleProperty(Alias = "FTriggerScene")]
        public static readonly DynamicProperty TriggerSceneProperty = ActionModelType.RegisterSimpleProperty("TriggerScene", typeof(long), null, false, new object[] { new SimplePropertyAttribute { Alias = "FTriggerScene" }});

        /// <summary>
        /// Gets Property FormId <see cref="FormId">FormId</see>
        /// </summary>
        [DisplayName("关联表单"), Description("关联表单"), SimpleProperty(Alias = "FFormId")]
        public static readonly DynamicProperty FormIdProperty = ActionModelType.RegisterSimpleProperty("FormId", typeof(string), null, false, new object[] { new SimplePropertyAttribute { Alias = "FFormId" }});

        /// <summary>
        /// Gets Property StartConditionId <see cref="StartConditionId">StartConditionId</see>
        /// </summary>
        [DisplayName("启动条件"), Description("启动条件"), SimpleProperty(Alias = "FStartConditionId")]
        public static readonly DynamicProperty StartConditionIdProperty = ActionModelType.RegisterSimpleProperty("StartConditionId", typeof(string), null, false, new object[] { new SimplePropertyAttribute { Alias = "FStartConditionId" }});

        /// <summary>
        /// Gets Property OperationCode <see cref="OperationCode">OperationCode</see>
        /// </summary>
        [DisplayName("关联表单操作编码"), Description("关联表单操作编码"), SimpleProperty(Alias = "FOperationCode")]
        public static readonly DynamicProperty OperationCodeProperty = ActionModelType.RegisterSimpleProperty("OperationCode", typeof(string), null, false, new object[] { new SimplePropertyAttribute { Alias = "FOperationCode" }});

        /// <summary>
        /// Gets Property OperationName <see cref="OperationName">OperationName</see>
        /// </summary>
        [DisplayName("关联表单操作名称"), Description("关联表单操作名称"), SimpleProperty(Alias = "FOperationName")]
        public static readonly DynamicProperty OperationNameProperty = LocaleHelper.RegisterLocaleProperty(ActionModelType, "OperationName", typeof(string), new object[] { new SimplePropertyAttribute { Alias = "FOperationName" }}, typeof(string));

        /// <summary>
        /// Gets Property BillStatus <see cref="BillStatus">BillStatus</see>
        /// </summary>
        [DisplayName("BillStatus"), Description("BillStatus"), SimpleProperty(Alias = "FBillStatus")]
        public static readonly DynamicProperty BillStatusProperty = ActionModelType.RegisterSimpleProperty("BillStatus", typeof(long), null, false, new object[] { new SimplePropertyAttribute { Alias = "FBillStatus" }});

        /// <summary>
        /// Gets Property CreatorId <see cref="CreatorId">CreatorId</see>
        /// </summary>
        [DisplayName("CreatorId"), Description("CreatorId"), SimpleProperty(Alias = "FCreatorId")]
        public static readonly DynamicProperty CreatorIdProperty = ActionModelType.RegisterSimpleProperty("CreatorId", typeof(long), null, false, new object[] { new SimplePropertyAttribute { Alias = "FCreatorId" }});

        /// <summary>
        /// Gets Property CreateDate <see cref="CreateDate">CreateDate</see>
        /// </summary>
        [DisplayName("CreateDate"), Description("CreateDate"), SimpleProperty(Alias = "FCREATEDATE")]
        public static readonly DynamicProperty CreateDateProperty = ActionModelType.RegisterSimpleProperty("CreateDate", typeof(DateTime), null, false, new object[] { new SimplePropertyAttribute { Alias = "FCREATEDATE" }});

        /// <summary>
        /// Gets Property ModifierId <see cref="ModifierId">ModifierId</see>
        /// </summary>
        [DisplayName("ModifierId"), Description("ModifierId"), SimpleProperty(Alias = "FModifierId")]
        public static readonly DynamicProperty ModifierIdProperty = ActionModelType.RegisterSimpleProperty("ModifierId", typeof(long), null, false, new object[] { new SimplePropertyAttribute { Alias = "FModifierId" }});

        /// <summary>
        /// Gets Property ModifyDate <see cref="ModifyDate">ModifyDate</see>
        /// </summary>
        [DisplayName("ModifyDate"), Description("ModifyDate"), SimpleProperty(Alias = "FModifyDate")]
        public static readonly DynamicProperty ModifyDateProperty = ActionModelType.RegisterSimpleProperty("ModifyDate", typeof(DateTime), null, false, new object[] { new SimplePropertyAttribute { Alias = "FModifyDate" }});

        /// <summary>
        /// Gets Property ActionEntry <see cref="ActionEntry">ActionEntry</see>
        /// </summary>
        [DisplayName("动作分录"), Description("动作分录"), Entity(), CollectionProperty("278ad3da-199c-4554-94bc-aa0e9dcead56")]
        public static readonly DynamicProperty ActionEntryProperty = ActionModelType.RegisterCollectionProperty("ActionEntry", ActionEntryModel.ActionEntryModelType, null, new object[] {});
        /// <summary>
        /// Cached wrapper over the entity's entry collection, built on first read of ActionEntry.
        /// </summary>
        private DynamicObjectViewCollection<ActionEntryModel> _actionEntry;
        /// <summary>
        /// Default constructor, will create a instance by default Dynamic Object Type <see cref="Kingdee.BOS.IBPM.Model.Designer.ActionModel">ActionModel</see>
        /// </summary>
        public ActionModel():this(new DynamicObject(ActionModelType))
		{
		}

        /// <summary>
        /// Constructs view from an exist DynamicObject. The DynamicObject should can be cast to data entity type, <see cref="Kingdee.BOS.IBPM.Model.Designer.ActionModel">ActionModel</see>
        /// </summary>
        public ActionModel(DynamicObject obj):base(obj)
		{
		}

        /// <summary>
        /// Cast from DynamicObject to data entity <see cref="Kingdee.BOS.IBPM.Model.Designer.ActionModel">ActionModel</see>
        /// </summary>
        public static implicit operator ActionModel(DynamicObject obj)
        {
            // Wraps without copying; the view and the DynamicObject share the same data.
            return new ActionModel(obj);
        }
        #region Property Id<Id>
        /// <summary>
        /// Gets or sets the value of property <see cref="Id">Id/Id</see> , its type is string
        /// </summary>
        [Description("Id")]
        public string Id
        {
            get
            {
                // The primary key here is a string, unlike the long key of ActivityMqStore.
                return (string)IdProperty.GetValue(this.DataEntity);
            }
            set
            {
                IdProperty.SetValue(this.DataEntity, value);
            }
        }
        #endregion
        #region Property Number<Number>
        /// <summary>
        /// Gets or sets the value of property <see cref="Number">Number/动作编码</see> , its type is string
        /// </summary>
        [Description("动作编码")]
        public string Number
        {
            get
            {
                return (string)NumberProperty.GetValue(this.DataEntity);
            }
            set
            {
                NumberProperty.SetValue(this.DataEntity, value);
            }
        }
        #endregion
        #region Property Name<Name>
        /// <summary>
        /// Gets or sets the value of property <see cref="Name">Name/动作名称</see> , its type is string
        /// </summary>
        [Description("动作名称")]
        public LocaleValue Name
        {
            get
            {
                // Localized properties hold a LocaleValue with one text per language, not a plain
                // string; the cast throws if another type is stored.
                return (LocaleValue)NameProperty.GetValue(this.DataEntity);
            }
            set
            {
                NameProperty.SetValue(this.DataEntity, value);
            }
        }
        #endregion
        #region Property Description<Description>
        /// <summary>
        /// Gets or sets the value of property <see cref="Description">Description/动作描述</see> , its type is string
        /// </summary>
        [Description("动作描述")]
        public LocaleValue Description
        {
            get
            {
                return (LocaleValue)DescriptionProperty.GetValue(this.DataEntity);
            }
            set
            {
                DescriptionProperty.SetValue(this.DataEntity, value);
            }
        }
        #endregion
        #region Property TriggerScene<TriggerScene>
        /// <summary>
        /// Gets or sets the value of property <see cref="TriggerScene">TriggerScene/动作触发场景</see> , its type is long
        /// </summary>
        [Description("动作触发场景")]
        public TriggerScene TriggerScene
        {
            get
            {
                // TriggerScene is registered as long; the value goes through ToString and
                // int.Parse, so a stored 3L reads as (TriggerScene)3, while a value above
                // int.MaxValue throws OverflowException and a null throws.
                return (TriggerScene)int.Parse(TriggerSceneProperty.GetValue(this.DataEntity).ToString());
            }
            set
            {
                // Stores the integer as a string on a property registered as long, relying on
                // SetValue to convert it; the getter accepts either form because it parses the
                // text.
                TriggerSceneProperty.SetValue(this.DataEntity, ((int)value).ToString());
            }
        }
        #endregion
        #region Property FormId<FormId>
        /// <summary>
        /// Gets or sets the value of property <see cref="FormId">FormId/关联表单</see> , its type is string
        /// </summary>
        [Description("关联表单")]
        public string FormId
        {
            get
            {
                return (string)FormIdProperty.GetValue(this.DataEntity);
            }
            set
            {
                FormIdProperty.SetValue(this.DataEntity, value);
            }
        }
        #endregion
        #region Property StartConditionId<StartConditionId>
        /// <summary>
        /// Gets or sets the value of property <see cref="StartConditionId">StartConditionId/启动条件</see> , its type is string
        /// </summary>
        [Description("启动条件")]
        public string StartConditionId
        {
            get
            {
                return (string)StartConditionIdProperty.GetValue(this.DataEntity);
            }
            set
            {
                StartConditionIdProperty.SetValue(this.DataEntity, value);
            }
        }
        #endregion
        #region Property OperationCode<OperationCode>
        /// <summary>
        /// Gets or sets the value of property <see cref="OperationCode">OperationCode/关联表单操作编码</see> , its type is string
        /// </summary>
        [Description("关联表单操作编码")]
        public string OperationCode
        {
            get
            {
                return (string)OperationCodeProperty.GetValue(this.DataEntity);
            }
            set
            {
                OperationCodeProperty.SetValue(this.DataEntity, value);
            }
        }
        #endregion
        #region Property OperationName<OperationName>
        /// <summary>
        /// Gets or sets the value of property <see cref="OperationName">OperationName/关联表单操作名称</see> , its type is string
        /// </summary>
        [Description("关联表单操作名称")]
        public LocaleValue OperationName
        {
            get
            {
                return (LocaleValue)OperationNameProperty.GetValue(this.DataEntity);
            }
            set
            {
                OperationNameProperty.SetValue(this.DataEntity, value);
            }
        }
        #endregion
        #region Property BillStatus<BillStatus>
        /// <summary>
        /// Gets or sets the value of property <see cref="BillStatus">BillStatus/BillStatus</see> , its type is long
        /// </summary>
        [Description("BillStatus")]
        public ActionBillStatus BillStatus
        {
            get
            {
                // Same string round trip as TriggerScene: the stored long is read as text and
                // parsed to int before the enum cast.
                return (ActionBillStatus)int.Parse(BillStatusProperty.GetValue(this.DataEntity).ToString());
            }
            set
            {
                // Written as the integer's text on a long property, mirroring TriggerScene.
                BillStatusProperty.SetValue(this.DataEntity, ((int)value).ToString());
            }
        }
        #endregion
        #region Property CreatorId<CreatorId>
        /// <summary>
        /// Gets or sets the value of property <see cref="CreatorId">CreatorId/CreatorId</see> , its type is long
        /// </summary>
        [Description("CreatorId")]
        public long CreatorId
        {
            get
            {
                // Unboxing cast; a null or a non-long stored value throws.
                return (long)CreatorIdProperty.GetValue(this.DataEntity);
            }
            set
            {
                CreatorIdProperty.SetValue(this.DataEntity, value);
            }
        }
        #endregion
        #region Property CreateDate<CreateDate>
        /// <summary>
        /// Gets or sets the value of property <see cref="CreateDate">CreateDate/CreateDate</see> , its type is System.DateTime
        /// </summary>
        [Description("CreateDate")]
        public DateTime CreateDate
        {
            get
            {
                // DateTime unboxing throws on null, so the creation date must be set before it is
                // read.
                return (DateTime)CreateDateProperty.GetValue(this.DataEntity);
            }
            set
            {
                CreateDateProperty.SetValue(this.DataEntity, value);
            }
        }
        #endregion
        #region Property ModifierId<ModifierId>
        /// <summary>
        /// Gets or sets the value of property <see cref="ModifierId">ModifierId/ModifierId</see> , its type is long
        /// </summary>
        [Description("ModifierId")]
        public long ModifierId
        {
            get
            {
                return (long)ModifierIdProperty.GetValue(this.DataEntity);
            }
            set
            {
                ModifierIdProperty.SetValue(this.DataEntity, value);
            }
        }
        #endregion
        #region Property ModifyDate<ModifyDate>
        /// <summary>
        /// Gets or sets the value of property <see cref="ModifyDate">ModifyDate/ModifyDate</see> , its type is System.DateTime
        /// </summary>
        [Description("ModifyDate")]
        public DateTime ModifyDate
        {
            get
            {
                // Same as CreateDate: a null stored value throws when read.
                return (DateTime)ModifyDateProperty.GetValue(this.DataEntity);
            }
            set
            {
                ModifyDateProperty.SetValue(this.DataEntity, value);
            }
        }
        #endregion
        #region Property ActionEntry<ActionEntry>
        /// <summary>
        /// Gets or sets the value of property <see cref="ActionEntry">ActionEntry/动作分录</see> , its type is Kingdee.BOS.IBPM.Model.Designer.Impl.ActionEntryModelCollection
        /// </summary>
        [Description("动作分录")]
        public DynamicObjectViewCollection<ActionEntryModel> ActionEntry
        {
            get
            {
                // Built once per view and then reused; if the underlying collection object is
                // replaced on the DataEntity afterwards, this view keeps pointing at the old one.
                if (this._actionEntry == null)
                {
                    // The wrapper is over the live DynamicObjectCollection, so adding or removing
                    // entries through it changes the entity directly.
                    this._actionEntry = new DynamicObjectViewCollection<ActionEntryModel>((DynamicObjectCollection)ActionEntryProperty.GetValue(this.DataEntity));
                }
                return this._actionEntry;
            }
        }
        #endregion
    }
}
