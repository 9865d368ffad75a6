/*
 * Describes two nested entity types for workflow test data: a test-case type with ids, template
 * ids, timestamps and two XML bodies, holding a collection of process-instance entries, each of
 * which holds a collection of activity-instance entries of TestActivityInstanceType. Each type
 * registers its fields once, in its constructor, and keeps the returned DynamicProperty handles in
 * fields exposed by read-only properties. Callers read and write DynamicObject values through
 * those handles rather than by name. Because the handle fields are excluded from serialization,
 * OnDeserialization looks each one up again by the name it was registered under.
 */
using System;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;

namespace Kingdee.BOS.Workflow.Models.WFTest
{
    /// <summary>
    /// Root of the nesting: the outer alias comes from _tableName, and every field carries its own
    /// F-prefixed alias string.
    /// </summary>
    public class TestCaseInstanceType : DynamicObjectType
    {
        /// <summary>
        /// Passed as the entity name to the base constructor.
        /// </summary>
        public const string DEFAULTENTITYNAME = "TestCase";
        private const string _tableName = "t_WF_TestCase";

        /// <summary>
        /// Every handle field below is NonSerialized, so after deserialization it stays null until
        /// OnDeserialization reassigns it; a new field needs both a registration in
        /// CreateProperties and a matching lookup there.
        /// </summary>
        [NonSerialized]
        private DynamicProperty _idProperty;
        [NonSerialized]
        private DynamicProperty _testTargetProperty;
        [NonSerialized]
        private DynamicProperty _procDefIdProperty;
        [NonSerialized]
        private DynamicProperty _versionIdProperty;
        [NonSerialized]
        private DynamicProperty _templateIdProperty;
        [NonSerialized]
        private DynamicProperty _templateDetailIdProperty;
        [NonSerialized]
        private DynamicProperty _createTimeProperty;
        [NonSerialized]
        private DynamicProperty _completeTimeProperty;
        [NonSerialized]
        private DynamicProperty _definitionXMLProperty;
        [NonSerialized]
        private DynamicProperty _designerXMLProperty;

        /// <summary>
        /// Unlike the handle fields, this element type is not marked NonSerialized, so it travels
        /// with the serialized type and OnDeserialization does not reassign it.
        /// </summary>
        private TestProcInstanceType _procInstanceType; // 流程实例集合
        [NonSerialized]
        private DynamicProperty _procInstancesProperty; // 流程实例集合

        /// <summary>
        /// Registration runs inside the constructor, so every new instance has its full property
        /// set before any caller reads a handle.
        /// </summary>
        public TestCaseInstanceType()
            : base(DEFAULTENTITYNAME, null, null, DataEntityTypeFlag.Class, new DataEntityTypeAttribute { Alias = _tableName })
        {
            CreateProperties();
        }

        private void CreateProperties()
        {
            #region Simple Property

            // Id is the only field built with SimplePropertyAttribute(true); every other field
            // uses the parameterless constructor. Id is stored as a string.
            _idProperty = RegisterSimpleProperty("Id", typeof(string), null, false, new SimplePropertyAttribute(true) { Alias = "FTestCaseId" });

            _testTargetProperty = RegisterSimpleProperty("TestTarget", typeof(string), null, false, new SimplePropertyAttribute() { Alias = "FTestTarget" });

            _procDefIdProperty = RegisterSimpleProperty("ProcDefId", typeof(string), null, false, new SimplePropertyAttribute() { Alias = "FProcDefId" });

            _versionIdProperty = RegisterSimpleProperty("VersionId", typeof(string), null, false, new SimplePropertyAttribute() { Alias = "FVersionId" });

            // TemplateId and TemplateDetailId are typed long, unlike the string ids above.
            _templateIdProperty = RegisterSimpleProperty("TemplateId", typeof(long), null, false, new SimplePropertyAttribute() { Alias = "FTmpId" });

            _templateDetailIdProperty = RegisterSimpleProperty("TemplateDetailId", typeof(long), null, false, new SimplePropertyAttribute() { Alias = "FTmpDetailId" });

            // Both timestamps are registered as DateTime with no default value.
            _createTimeProperty = RegisterSimpleProperty("CreateTime", typeof(DateTime), null, false, new SimplePropertyAttribute() { Alias = "FCreateTime" });
            
            _completeTimeProperty = RegisterSimpleProperty("CompleteTime", typeof(DateTime), null, false, new SimplePropertyAttribute() { Alias = "FCompleteTime" });

            // The two XML bodies keep the CLR type string but also set DbType to Xml alongside the
            // alias.
            _definitionXMLProperty = RegisterSimpleProperty("DefinitionXML", typeof(string), null, false, new SimplePropertyAttribute() { Alias = "FDefinitionXML", DbType = System.Data.DbType.Xml });

            _designerXMLProperty = RegisterSimpleProperty("DesignerXML", typeof(string), null, false, new SimplePropertyAttribute() { Alias = "FDesignerXML", DbType = System.Data.DbType.Xml });

            #endregion

            #region Complex Property

            //  流程实例集合
            _procInstanceType = new TestProcInstanceType();
            // Registered under the name "ProceInstances", with the extra e; OnDeserialization
            // looks it up under that exact spelling, so the two strings must stay identical.
            _procInstancesProperty = RegisterCollectionProperty("ProceInstances", _procInstanceType);

            #endregion
        }

        /// <summary>
        /// The base call runs first; each of the eleven NonSerialized handles is then fetched from
        /// Properties by the same name used in CreateProperties.
        /// </summary>
        protected override void OnDeserialization(object sender)
        {
            base.OnDeserialization(sender);

            _idProperty = this.Properties["Id"];
            _testTargetProperty = this.Properties["TestTarget"];
            _procDefIdProperty = this.Properties["ProcDefId"];
            _versionIdProperty = this.Properties["VersionId"];
            _templateIdProperty = this.Properties["TemplateId"];
            _templateDetailIdProperty = this.Properties["TemplateDetailId"];

            _createTimeProperty = this.Properties["CreateTime"];
            _completeTimeProperty = this.Properties["CompleteTime"];

            _definitionXMLProperty = this.Properties["DefinitionXML"];
            _designerXMLProperty = this.Properties["DesignerXML"];

            _procInstancesProperty = this.Properties["ProceInstances"];
        }

        #region 属性成员
        public DynamicProperty IdProperty
        {
            get { return _idProperty; }
        }

        public DynamicProperty TestTargetProperty
        {
            get { return _testTargetProperty; }
        }

        public DynamicProperty ProcDefIdProperty
        {
            get { return _procDefIdProperty; }
        }

        public DynamicProperty VersionIdProperty
        {
            get { return _versionIdProperty; }
        }


        public DynamicProperty TemplateIdProperty
        {
            get { return _templateIdProperty; }
        }

        public DynamicProperty TemplateDetailIdProperty
        {
            get { return _templateDetailIdProperty; }
        }


        public DynamicProperty CreateTimeProperty
        {
            get { return _createTimeProperty; }
        }

        public DynamicProperty CompleteTimeProperty
        {
            get { return _completeTimeProperty; }
        }

        public DynamicProperty DefinitionXMLProperty
        {
            get { return _definitionXMLProperty; }
        }

        public DynamicProperty DesignerXMLProperty
        {
            get { return _designerXMLProperty; }
        }

        /// <summary>
        /// Returns the element type built in CreateProperties; ProcInstancesProperty is the
        /// collection handle that uses it.
        /// </summary>
        public TestProcInstanceType ProcInstanceType  // 流程实例集合元素类型
        {
            get { return _procInstanceType; }
        }

        public DynamicProperty ProcInstancesProperty
        {
            get { return _procInstancesProperty; }
        }
        #endregion
    }

    /// <summary>
    /// Element type of the test case's ProceInstances collection; each TestCaseInstanceType builds
    /// its own instance of it, and each instance in turn builds its own TestActivityInstanceType
    /// for ActivityInstances.
    /// </summary>
    public class TestProcInstanceType : DynamicObjectType
    {
        public const string DEFAULTENTITYNAME = "ProcInstance";
        private const string _tableName = "t_WF_TestProcInst";

        /// <summary>
        /// Same handle pattern as the test-case type: each field is NonSerialized and restored in
        /// OnDeserialization.
        /// </summary>
        [NonSerialized]
        private DynamicProperty _idProperty;
        [NonSerialized]
        private DynamicProperty _procDefIdProperty;
        [NonSerialized]
        private DynamicProperty _versionIdProperty;
        [NonSerialized]
        private DynamicProperty _templateIdProperty;
        [NonSerialized]
        private DynamicProperty _templateDetailIdProperty;
        [NonSerialized]
        private DynamicProperty _createTimeProperty;
        [NonSerialized]
        private DynamicProperty _completeTimeProperty;
        [NonSerialized]
        private DynamicProperty _originatorIdProperty;
        [NonSerialized]
        private DynamicProperty _originatorPostIdProperty;
        [NonSerialized]
        private DynamicProperty _statusProperty;
        [NonSerialized]
        private DynamicProperty _failureMessageProperty;
        [NonSerialized]
        private DynamicProperty _failureOutInfoProperty;
        [NonSerialized]
        private DynamicProperty _varInstListProperty;
        [NonSerialized]
        private DynamicProperty _testProcessProperty;

        private TestActivityInstanceType _activityInstanceType; // 活动实例集合
        [NonSerialized]
        private DynamicProperty _activityInstancesProperty;  // 活动实例集合

        public TestProcInstanceType()
            : base(DEFAULTENTITYNAME, null, null, DataEntityTypeFlag.Class, new DataEntityTypeAttribute { Alias = _tableName })
        {
            CreateProperties();
        }

        private void CreateProperties()
        {
            #region Simple Property

            // Only Id passes true to SimplePropertyAttribute; the ProcDefId, VersionId, template
            // and time aliases repeat those used by the test-case type.
            _idProperty = RegisterSimpleProperty("Id", typeof(string), null, false, new SimplePropertyAttribute(true) { Alias = "FProcInstId" });

            _procDefIdProperty = RegisterSimpleProperty("ProcDefId", typeof(string), null, false, new SimplePropertyAttribute() { Alias = "FProcDefId" });

            _versionIdProperty = RegisterSimpleProperty("VersionId", typeof(string), null, false, new SimplePropertyAttribute() { Alias = "FVersionId" });

            _templateIdProperty = RegisterSimpleProperty("TemplateId", typeof(long), null, false, new SimplePropertyAttribute() { Alias = "FTmpId" });

            _templateDetailIdProperty = RegisterSimpleProperty("TemplateDetailId", typeof(long), null, false, new SimplePropertyAttribute() { Alias = "FTmpDetailId" });

            _createTimeProperty = RegisterSimpleProperty("CreateTime", typeof(DateTime), null, false, new SimplePropertyAttribute() { Alias = "FCreateTime" });

            _completeTimeProperty = RegisterSimpleProperty("CompleteTime", typeof(DateTime), null, false, new SimplePropertyAttribute() { Alias = "FCompleteTime" });

            // Both originator ids are long, while Status and the two failure fields below are
            // plain strings.
            _originatorIdProperty = RegisterSimpleProperty("OriginatorId", typeof(long), null, false, new SimplePropertyAttribute() { Alias = "FOriginatorId" });

            _originatorPostIdProperty = RegisterSimpleProperty("OriginatorPostId", typeof(long), null, false, new SimplePropertyAttribute() { Alias = "FOriginatorPostId" });

            _statusProperty = RegisterSimpleProperty("Status", typeof(string), null, false, new SimplePropertyAttribute() { Alias = "FStatus" });

            _failureMessageProperty = RegisterSimpleProperty("FailureMessage", typeof(string), null, false, new SimplePropertyAttribute() { Alias = "FFailureMessage" });

            _failureOutInfoProperty = RegisterSimpleProperty("FailureOutInfo", typeof(string), null, false, new SimplePropertyAttribute() { Alias = "FFailureOutInfo" });

            // VarInstList and TestProcess are string-typed but marked with DbType Xml, like the
            // XML bodies of the test-case type.
            _varInstListProperty = RegisterSimpleProperty("VarInstList", typeof(string), null, false, new SimplePropertyAttribute() { Alias = "FVarInstList", DbType = System.Data.DbType.Xml });
            
            _testProcessProperty = RegisterSimpleProperty("TestProcess", typeof(string), null, false, new SimplePropertyAttribute() { Alias = "FTestProcess", DbType = System.Data.DbType.Xml });

            #endregion

            #region Complex Property

            // 活动实例集合
            _activityInstanceType = new TestActivityInstanceType();
            // This nested collection makes the shape three levels deep: test case, process
            // instances, activity instances.
            _activityInstancesProperty = RegisterCollectionProperty("ActivityInstances", _activityInstanceType);

            #endregion
        }

        /// <summary>
        /// Restores all fifteen handles after the base call; _activityInstanceType is left as
        /// deserialized rather than rebuilt.
        /// </summary>
        protected override void OnDeserialization(object sender)
        {
            base.OnDeserialization(sender);

            _idProperty = this.Properties["Id"];
            _procDefIdProperty = this.Properties["ProcDefId"];
            _versionIdProperty = this.Properties["VersionId"];
            _templateIdProperty = this.Properties["TemplateId"];
            _templateDetailIdProperty = this.Properties["TemplateDetailId"];

            _createTimeProperty = this.Properties["CreateTime"];
            _completeTimeProperty = this.Properties["CompleteTime"];

            _originatorIdProperty = this.Properties["OriginatorId"];
            _originatorPostIdProperty = this.Properties["OriginatorPostId"];

            _statusProperty = this.Properties["Status"];
            _failureMessageProperty = this.Properties["FailureMessage"];
            _failureOutInfoProperty = this.Properties["FailureOutInfo"];
            _varInstListProperty = this.Properties["VarInstList"];
            _testProcessProperty = this.Properties["TestProcess"];

            _activityInstancesProperty = this.Properties["ActivityInstances"];
        }

        #region 属性成员

        public DynamicProperty IdProperty
        {
            get { return _idProperty; }
        }

        public DynamicProperty ProcDefIdProperty
        {
            get { return _procDefIdProperty; }
        }

        public DynamicProperty VersionIdProperty
        {
            get { return _versionIdProperty; }
        }

        public DynamicProperty TemplateIdProperty
        {
            get { return _templateIdProperty; }
        }

        public DynamicProperty TemplateDetailIdProperty
        {
            get { return _templateDetailIdProperty; }
        }


        public DynamicProperty CreateTimeProperty
        {
            get { return _createTimeProperty; }
        }

        public DynamicProperty CompleteTimeProperty
        {
            get { return _completeTimeProperty; }
        }

        public DynamicProperty OriginatorIdProperty
        {
            get { return _originatorIdProperty; }
        }

        public DynamicProperty OriginatorPostIdProperty
        {
            get { return _originatorPostIdProperty; }
        }

        public DynamicProperty StatusProperty
        {
            get { return _statusProperty; }
        }

        public DynamicProperty FailureMessageProperty
        {
            get { return _failureMessageProperty; }
        }

        public DynamicProperty FailureOutInfoProperty
        {
            get { return _failureOutInfoProperty; }
        }
        public DynamicProperty VarInstListProperty
        {
            get { return _varInstListProperty; }
        }

        public DynamicProperty TestProcessProperty
        {
            get { return _testProcessProperty; }
        }

        /// <summary>
        /// Element type of ActivityInstances, built in CreateProperties and, unlike the handles,
        /// not NonSerialized.
        /// </summary>
        public TestActivityInstanceType ActivityInstanceType
        {
            get { return _activityInstanceType; }
        }
        public DynamicProperty ActivityInstancesProperty
        {
            get { return _activityInstancesProperty; }
        }
        #endregion
    }
}
