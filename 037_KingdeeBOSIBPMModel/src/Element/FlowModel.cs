/*
 * A typed view over a DynamicObject that describes a stored process definition. The static
 * constructor builds one DynamicObjectType mapped to the table alias T_IBPM_ProcDef and registers
 * each column as a DynamicProperty with its alias. The instance properties read and write the
 * wrapped DataEntity through those shared static properties, casting to the types given at
 * registration. Every instance wraps a DynamicObject, either a new one of this type or one passed
 * in. Definition is kept in a plain field outside the data entity, so it is not among the
 * registered columns.
 */
using System;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Core.Metadata.FieldElement;

using System.Data;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Orm;

namespace Kingdee.BOS.IBPM.Model.Element
{
    public class FlowModel : DynamicObjectView
    {
        /// <summary>
        /// Shared type descriptor for every FlowModel; the static constructor fills it before any
        /// instance exists, which the parameterless constructor relies on.
        /// </summary>
        public static readonly DynamicObjectType FlowModelType;

        /// <summary>
        /// 流程定义编码
        /// </summary>
        public static readonly DynamicProperty ProcDefIdProperty;

        /// <summary>
        /// 单据编码
        /// </summary>
        public static readonly DynamicProperty NumberProperty;

        /// <summary>
        /// 流程定义名称
        /// </summary>
        public static readonly DynamicProperty NameProperty;

        /// <summary>
        /// 备注
        /// </summary>
        public static readonly DynamicProperty DescriptionProperty;

        /// <summary>
        /// 启用状态
        /// </summary>
        public static readonly DynamicProperty EnableStatusProperty;


        /// <summary>
        /// 所属单据类型
        /// </summary>
        public static readonly DynamicProperty ObjectTypeIdProperty;


        /// <summary>
        /// 所属工作流类型
        /// </summary>
        public static readonly DynamicProperty ProcTypeIdProperty;


        /// <summary>
        /// 创建人
        /// </summary>
        public static readonly DynamicProperty CreatorIdProperty;



        /// <summary>
        /// 创建日期
        /// </summary>
        public static readonly DynamicProperty CreateDateProperty;


        /// <summary>
        /// 修改者
        /// </summary>
        public static readonly DynamicProperty ModifierIdProperty;


        /// <summary>
        /// 修改日期
        /// </summary>
        public static readonly DynamicProperty ModifyDateProperty;


        /// <summary>
        /// 流程设计器XML
        /// </summary>
        public static readonly DynamicProperty DesignerXmlProperty;

        /// <summary>
        /// 流程定义XML
        /// </summary>
        public static readonly DynamicProperty DefinitionXmlProperty;

        /// <summary>
        /// Creates a new data entity of FlowModelType and wraps it through the DynamicObject
        /// constructor.
        /// </summary>
        public FlowModel() : this(new DynamicObject(FlowModel.FlowModelType)) { }

        static FlowModel()
        {
            // Entity type named FlowModel, bound to the table alias given in the attribute; all
            // properties below are registered on it.
            FlowModelType = new DynamicObjectType("FlowModel", null, null, 0, new object[]
			{
				new DataEntityTypeAttribute
				{
					Alias = "T_IBPM_ProcDef"
				}
			});
        
			// ProcDefId is the primary key, a string in column FPROCDEFID.
			ProcDefIdProperty = FlowModelType.RegisterSimpleProperty("ProcDefId", typeof(string), null, false, new object[]
			{
				new SimplePropertyAttribute(true)
				{
					Alias = "FPROCDEFID",
					PrimaryKey = true
				}
			});
			
			NumberProperty = FlowModelType.RegisterSimpleProperty("Number", typeof(string), null, false, new object[]
			{
				new SimplePropertyAttribute
				{
					Alias = "FNumber"
				}
			});
			
			// Name and Description are registered as locale properties, which is why their getters
			// cast to LocaleValue rather than string.
			NameProperty = FlowModelType.RegisterLocaleProperty("Name", typeof(string), new object[]
			{
                     new SimplePropertyAttribute
					{
						Alias = "FName"
					}
			},typeof(string));
			
			DescriptionProperty = FlowModelType.RegisterLocaleProperty("Description", typeof(string), new object[]
			{
                     new SimplePropertyAttribute
					{
						Alias = "FDescription"
					}
			},typeof(string));


            // EnableStatus is registered as a string column; the EnableStatus property below
            // converts between that string and the enum's integer value.
            EnableStatusProperty = FlowModelType.RegisterSimpleProperty("EnableStatus", typeof(string), null, false, new object[]
			{
				new SimplePropertyAttribute
				{
					Alias = "FEnableStatus"
				}
			});
			
			// ObjectTypeId is a string id, whereas ProcTypeId below is registered as an int.
			ObjectTypeIdProperty = FlowModelType.RegisterSimpleProperty("ObjectTypeId", typeof(string), null, false, new object[]
			{
				new SimplePropertyAttribute
				{
					Alias = "FObjectTypeId"
				}
			});
			
			ProcTypeIdProperty = FlowModelType.RegisterSimpleProperty("ProcTypeId", typeof(int), null, false, new object[]
			{
				new SimplePropertyAttribute
				{
					Alias = "FPROCTYPEID"
				}
			});

			// Creator and modifier ids are registered as long, and their getters unbox to exactly
			// that type.
			CreatorIdProperty = FlowModelType.RegisterSimpleProperty("CreatorId", typeof(long), null, false, new object[]
			{
				new SimplePropertyAttribute
				{
					Alias = "FCreatorId"
				}
			});

            // Creation and modification dates are plain DateTime columns; nothing in this class
            // fills them in automatically.
            CreateDateProperty = FlowModelType.RegisterSimpleProperty("CreateDate", typeof(DateTime), null, false, new object[]
			{
				new SimplePropertyAttribute
				{
					Alias = "FCREATEDATE"
				}
			});
			
			ModifierIdProperty = FlowModelType.RegisterSimpleProperty("ModifierId", typeof(long), null, false, new object[]
			{
				new SimplePropertyAttribute
				{
					Alias = "FModifierId"
				}
			});
			
			ModifyDateProperty = FlowModelType.RegisterSimpleProperty("ModifyDate", typeof(DateTime), null, false, new object[]
			{
				new SimplePropertyAttribute
				{
					Alias = "FModifyDate"
				}
			});
			
			// Both XML columns use DbType.Xml; this class stores DesignerXml and DefinitionXml as
			// separate strings and does not keep them in step.
			DesignerXmlProperty = FlowModelType.RegisterSimpleProperty("DesignerXml", typeof(string), null, false, new object[]
			{
				new SimplePropertyAttribute
				{
					Alias = "FDesignerXml",
					DbType = DbType.Xml
				}
			});
			
			DefinitionXmlProperty = FlowModelType.RegisterSimpleProperty("DefinitionXml", typeof(string), null, false, new object[]
			{
				new SimplePropertyAttribute
				{
					Alias = "FDefinitionXml",
					DbType = DbType.Xml
				}
			});
        }

        #region Members
        



        /// <summary>
        /// Wraps an existing data entity; the parameterless constructor and the implicit conversion
        /// both end up here.
        /// </summary>
        public FlowModel (DynamicObject obj) : base(obj) { }

        /// <summary>
        /// Lets a DynamicObject be assigned straight to a FlowModel variable; each conversion
        /// builds a new wrapper around the given object.
        /// </summary>
        public static implicit operator FlowModel(DynamicObject obj)
        {
            return new FlowModel(obj);
        }

        /// <summary>
        /// 主键
        /// </summary>
        public string ProcDefId
        {
            get
            {
                return (string)FlowModel.ProcDefIdProperty.GetValue(base.DataEntity);
            }
            set
            {
                FlowModel.ProcDefIdProperty.SetValue(base.DataEntity, value);
            }
        }

        /// <summary>
        /// 工作流编码
        /// </summary>
        public string Number
        {
            get
            {
                return (string)FlowModel.NumberProperty.GetValue(base.DataEntity);
            }
            set
            {
                FlowModel.NumberProperty.SetValue(base.DataEntity, value);
            }
        }

        /// <summary>
        /// 名称
        /// </summary>
        public LocaleValue Name
        {
            get
            {
                // The stored LocaleValue is returned as a whole; no language is chosen here.
                return (LocaleValue)FlowModel.NameProperty.GetValue(base.DataEntity);
            }
            set
            {

                FlowModel.NameProperty.SetValue(base.DataEntity, value);
            }
        }

        /// <summary>
        /// 备注
        /// </summary>
        public LocaleValue Description
        {
            get
            {
                return (LocaleValue)FlowModel.DescriptionProperty.GetValue(base.DataEntity);
            }
            set
            {
                FlowModel.DescriptionProperty.SetValue(base.DataEntity, value);
            }
        }

        /// <summary>
        /// 启用状态
        /// </summary>
        public EnableStatus EnableStatus
        {
            get
            {
                // The stored string is parsed as an integer and cast to the enum, so a stored "1"
                // becomes the member whose value is 1. A null value throws at ToString and a
                // non-numeric string throws in int.Parse.
                return (EnableStatus)int.Parse(FlowModel.EnableStatusProperty.GetValue(base.DataEntity).ToString());
            }
            set
            {
                // Writes the enum's integer as a decimal string, the same form the getter parses
                // back.
                FlowModel.EnableStatusProperty.SetValue(base.DataEntity, ((int)value).ToString());
            }
        }

        /// <summary>
        /// 所属单据类型
        /// </summary>
        public string ObjectTypeId
        {
            get
            {
                return (string)FlowModel.ObjectTypeIdProperty.GetValue(base.DataEntity);
            }
            set
            {
                FlowModel.ObjectTypeIdProperty.SetValue(base.DataEntity, value);
            }
        }

        /// <summary>
        /// 所属工作流类型
        /// </summary>
        public int ProcTypeId
        {
            get
            {
                // Unboxes to int, matching the type registered for ProcTypeId.
                return (int)FlowModel.ProcTypeIdProperty.GetValue(base.DataEntity);
            }
            set
            {
                FlowModel.ProcTypeIdProperty.SetValue(base.DataEntity, value);
            }
        }


        /// <summary>
        /// 创建人
        /// </summary>
        public long CreatorId
        {
            get
            {
                return (long)FlowModel.CreatorIdProperty.GetValue(base.DataEntity);
            }
            set
            {
                FlowModel.CreatorIdProperty.SetValue(base.DataEntity, value);
            }
        }

        /// <summary>
        /// 创建日期
        /// </summary>
        public DateTime CreateDate
        {
            get
            {
                // Unboxes to DateTime, the type registered for this column; ModifyDate below works
                // the same way.
                return (DateTime)FlowModel.CreateDateProperty.GetValue(base.DataEntity);
            }
            set
            {
                FlowModel.CreateDateProperty.SetValue(base.DataEntity, value);
            }
        }

        /// <summary>
        /// 修改者
        /// </summary>
        public long ModifierId
        {
            get
            {
                return (long)FlowModel.ModifierIdProperty.GetValue(base.DataEntity);
            }
            set
            {
                FlowModel.ModifierIdProperty.SetValue(base.DataEntity, value);
            }
        }

        /// <summary>
        /// 修改日期
        /// </summary>
        public DateTime ModifyDate
        {
            get
            {
                return (DateTime)FlowModel.ModifyDateProperty.GetValue(base.DataEntity);
            }
            set
            {
                FlowModel.ModifyDateProperty.SetValue(base.DataEntity, value);
            }
        }


        /// <summary>
        /// 流程设计XML
        /// </summary>
        public string DesignerXml
        {
            get
            {
                return (string)FlowModel.DesignerXmlProperty.GetValue(base.DataEntity);
            }
            set
            {
                FlowModel.DesignerXmlProperty.SetValue(base.DataEntity, value);
            }
        }

        /// <summary>
        /// 流程定义XML
        /// </summary>
        public string DefinitionXml
        {
            get
            {
                return (string)FlowModel.DefinitionXmlProperty.GetValue(base.DataEntity);
            }
            set
            {
                FlowModel.DefinitionXmlProperty.SetValue(base.DataEntity, value);
            }
        }

        /// <summary>
        /// The element graph lives only in this field and starts as an empty FlowElement; assigning
        /// DesignerXml or DefinitionXml does not change it, and setting it does not change them.
        /// </summary>
        private FlowElement _designDefinition = new FlowElement();
        public FlowElement Definition
        {
            get
            {
                return _designDefinition;
            }
            set
            {
                _designDefinition = value;
            }
        }
        #endregion
    }
}
