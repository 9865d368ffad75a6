/*
 * Defines the schema for test-case rows. CreateProperties registers ten scalar properties, each
 * mapped to a column alias, plus a ProcInstances child collection whose rows follow
 * TestPorcessInstanceType. The resulting DynamicProperty handles are kept in fields and exposed
 * read-only, so TestCaseInstance can get and set values without name lookups. Because the handle
 * fields are NonSerialized, OnDeserialization looks each one up again in Properties by the name it
 * was registered under.
 */
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using System;

namespace Kingdee.BOS.Workflow.Models.WFTest
{
    /// <summary>
    /// A DynamicObjectType subclass, so the schema object itself carries the typed handles that
    /// each row's view uses.
    /// </summary>
    public class TestCaseInstanceType : DynamicObjectType
    {
        /// <summary>
        /// 实例ID
        /// </summary>
        [NonSerialized]
        DynamicProperty _idProperty;
        /// <summary>
        /// 测试目标
        /// </summary>
        [NonSerialized]
        private DynamicProperty _testTargetProperty;
        /// <summary>
        /// 流程定义ID
        /// </summary>
        [NonSerialized]
        DynamicProperty _procDefIdProperty;

        /// <summary>
        /// 流程定义版本
        /// </summary>
        [NonSerialized]
        DynamicProperty _versionIdProperty;

        /// <summary>
        /// 模板ID
        /// </summary>
        [NonSerialized]
        DynamicProperty _templateIdProperty;

        /// <summary>
        /// 模板明细ID
        /// </summary>
        [NonSerialized]
        DynamicProperty _templateDetailIdProperty;

        /// <summary>
        /// 创建时间
        /// </summary>
        [NonSerialized]
        DynamicProperty _createTimeProperty;
        /// <summary>
        /// 完成时间
        /// </summary>
        [NonSerialized]
        DynamicProperty _completeTimeProperty;
        /// <summary>
        /// 流程定义XML
        /// </summary>
        [NonSerialized]
        private DynamicProperty _definitionXMLProperty;
        /// <summary>
        /// 返回设计器XML
        /// </summary>
        [NonSerialized]
        DynamicProperty _designerXMLProperty;

        /// <summary>
        /// 流程实例
        /// </summary>
        TestPorcessInstanceType _procInstanceType;
        /// <summary>
        /// Applies only to _procInstancesProperty; the _procInstanceType field above has no
        /// NonSerialized attribute.
        /// </summary>
        [NonSerialized]
        DynamicProperty _procInstancesProperty;

        /// <summary>
        /// The names registered here are the keys OnDeserialization uses, so a rename must change
        /// both methods. The types match the view's conversions, such as Int64 for the
        /// Convert.ToInt64 template getters and string for the numeric-text TestTarget.
        /// </summary>
        private void CreateProperties()
        {
            // 实例ID
            _idProperty = RegisterSimpleProperty("Id", typeof(String), null, false, new SimplePropertyAttribute(true) { Alias = "FCaseId" });
            //测试目标
            _testTargetProperty = RegisterSimpleProperty("TestTarget", typeof(string), null, false, new SimplePropertyAttribute { Alias = "FTestTarget" });
            // 流程定义ID
            _procDefIdProperty = RegisterSimpleProperty("ProcDefId", typeof(String), null, false, new SimplePropertyAttribute { Alias = "FProcDefId" });

            // 流程定义版本
            _versionIdProperty = RegisterSimpleProperty("VersionId", typeof(string), null, false, new SimplePropertyAttribute { Alias = "FVersionId" });

            // 模板ID
            _templateIdProperty = RegisterSimpleProperty("TemplateId", typeof(Int64), null, false, new SimplePropertyAttribute { Alias = "FTemplateID" });

            // 模板明细ID
            _templateDetailIdProperty = RegisterSimpleProperty("TemplateDetailId", typeof(Int64), null, false, new SimplePropertyAttribute { Alias = "FTemplateDetailID" });


            // 创建时间
            _createTimeProperty = RegisterSimpleProperty("CreateTime", typeof(DateTime), null, false, new SimplePropertyAttribute { Alias = "FCreateTime" });
            // 完成时间
            _completeTimeProperty = RegisterSimpleProperty("CompleteTime", typeof(DateTime), null, false, new SimplePropertyAttribute { Alias = "FCompleteTime" });
            // 流程定义XML
            _definitionXMLProperty = RegisterSimpleProperty("DefinitionXML", typeof(String), null, false, new SimplePropertyAttribute { Alias = "FDefinition" });
            // 返回设计器XML
            _designerXMLProperty = RegisterSimpleProperty("DesignerXML", typeof(String), null, false, new SimplePropertyAttribute { Alias = "FDesignerXML" });

            // Each call creates a new TestPorcessInstanceType, which becomes the element type of
            // the ProcInstances collection and is exposed through ProcInstanceType.
            _procInstanceType = new TestPorcessInstanceType();
            _procInstancesProperty = RegisterCollectionProperty("ProcInstances", _procInstanceType, null);
        }

        /// <summary>
        /// Restores each NonSerialized handle field by looking up its registered name, after the
        /// base type has finished its own deserialization step.
        /// </summary>
        protected override void OnDeserialization(object sender)
        {
            base.OnDeserialization(sender);
            _idProperty = Properties["Id"];
            _testTargetProperty = Properties["TestTarget"];
            _procDefIdProperty = Properties["ProcDefId"];
            _versionIdProperty = Properties["VersionId"];
            _templateIdProperty = Properties["TemplateId"];
            _templateDetailIdProperty = Properties["TemplateDetailId"];
            _createTimeProperty = Properties["CreateTime"];
            _completeTimeProperty = Properties["CompleteTime"];
            _definitionXMLProperty = Properties["DefinitionXML"];
            _designerXMLProperty = Properties["DesignerXML"];
            // ProcInstanceType is not marked NonSerialized and is not restored here.
            _procInstancesProperty = Properties["ProcInstances"];


        }
        /// <summary>
        /// 实例ID
        /// </summary>
        public DynamicProperty IdProperty { get { return _idProperty; } }

        /// <summary>
        /// 测试目标
        /// </summary>
        public DynamicProperty TestTargetProperty { get { return _testTargetProperty; } }

        /// <summary>
        /// 流程定义ID
        /// </summary>
        public DynamicProperty ProcDefIdProperty { get { return _procDefIdProperty; } }
        /// <summary>
        /// 流程定义版本
        /// </summary>
        public DynamicProperty VersionIdProperty { get { return _versionIdProperty; } }

        /// <summary>
        /// Handle for the FTemplateID column, read as Int64 by TestCaseInstance.TemplateId.
        /// </summary>
        public DynamicProperty TemplateIdProperty { get { return _templateIdProperty; } }

        /// <summary>
        /// Handle for the FTemplateDetailID column, read as Int64 by
        /// TestCaseInstance.TemplateDetailId.
        /// </summary>
        public DynamicProperty TemplateDetailIdProperty { get { return _templateDetailIdProperty; } }
        /// <summary>
        /// 创建时间
        /// </summary>
        public DynamicProperty CreateTimeProperty { get { return _createTimeProperty; } }
        /// <summary>
        /// 完成时间
        /// </summary>
        public DynamicProperty CompleteTimeProperty { get { return _completeTimeProperty; } }
        /// <summary>
        /// 流程定义XML
        /// </summary>
        public DynamicProperty DefinitionXMLProperty { get { return _definitionXMLProperty; } }

        /// <summary>
        /// 返回设计器XML
        /// </summary>
        public DynamicProperty DesignerXMLProperty { get { return _designerXMLProperty; } }

        /// <summary>
        /// 流程实例
        /// </summary>
        public TestPorcessInstanceType ProcInstanceType
        {
            get
            {
                return _procInstanceType;
            }
        }
        /// <summary>
        /// Handle for the child process-instance collection, read by
        /// TestCaseInstance.ProcInstances.
        /// </summary>
        public DynamicProperty ProcInstancesProperty
        {
            get
            {
                return _procInstancesProperty;
            }
        }
    }
}
