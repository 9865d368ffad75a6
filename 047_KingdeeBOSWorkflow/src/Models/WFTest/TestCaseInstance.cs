/*
 * Typed view over a test-case row, reading and writing through the handles on the row's own
 * TestCaseInstanceType. The test target is stored as numeric text, the timestamps are exposed as
 * strings, and the accessors convert them. Definition lazily turns the stored DefinitionXML into a
 * Process with WorkflowSerializer and caches it for the life of this view. ProcInstances exposes
 * the child collection of process-instance rows.
 */
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Workflow.Elements;
using System;

namespace Kingdee.BOS.Workflow.Models.WFTest
{
    public class TestCaseInstance : DynamicObjectView
    {
        /// <summary>
        /// Schema taken from the wrapped object; every accessor reads its handle from here.
        /// </summary>
        TestCaseInstanceType _dt;
        /// <summary>
        /// Parsed process definition, filled on the first successful read of Definition.
        /// </summary>
        Process _definitionCache;

        public TestCaseInstance(DynamicObject obj)
            : base(obj)
        {
            // Throws InvalidCastException unless obj was created from a TestCaseInstanceType.
            _dt = (TestCaseInstanceType)obj.DynamicObjectType;
        }

        /// <summary>
        /// 实例ID
        /// </summary>
        public String Id
        {
            get { return (_dt.IdProperty.GetValue(base.DataEntity)) as String; }
            set { _dt.IdProperty.SetValue(base.DataEntity, value); }
        }
        /// <summary>
        /// 测试目标
        /// </summary>
        public WorkFlowTestTarget TestTarget
        {
            get
            {
                // The integer is stored as text. For example, "2" gives (WorkFlowTestTarget)2,
                // while null, blank or non-numeric text gives 0.
                string val = (_dt.TestTargetProperty.GetValue(base.DataEntity)) as String;
                int ret = 0;
                if (!string.IsNullOrWhiteSpace(val))
                {
                    int.TryParse(val, out ret);
                }
                return (WorkFlowTestTarget)ret;
            }
            set { _dt.TestTargetProperty.SetValue(base.DataEntity, ((int)value).ToString()); }
        }
        /// <summary>
        /// 流程定义ID
        /// </summary>
        public String ProcDefId
        {
            get { return (_dt.ProcDefIdProperty.GetValue(base.DataEntity)) as String; }
            set { _dt.ProcDefIdProperty.SetValue(base.DataEntity, value); }
        }

        /// <summary>
        /// 版本号
        /// </summary>
        public string VersionId
        {
            get
            {
                return (_dt.VersionIdProperty.GetValue(base.DataEntity)) as string;
            }
            set
            {
                _dt.VersionIdProperty.SetValue(base.DataEntity, value);
            }
        }

        public long TemplateId
        {
            get
            {
                // Convert.ToInt64 maps a null stored value to 0 instead of throwing;
                // TemplateDetailId does the same.
                return Convert.ToInt64(_dt.TemplateIdProperty.GetValue(base.DataEntity));
            }
            set
            {
                _dt.TemplateIdProperty.SetValue(base.DataEntity, value);
            }
        }

        public long TemplateDetailId
        {
            get
            {
                return Convert.ToInt64(_dt.TemplateDetailIdProperty.GetValue(base.DataEntity));
            }
            set
            {
                _dt.TemplateDetailIdProperty.SetValue(base.DataEntity, value);
            }
        }

        public string CreateTime
        {
            get
            {
                object val = _dt.CreateTimeProperty.GetValue(base.DataEntity);
                return val == null ? null : val.ToString();
            }
            set
            {
                if (string.IsNullOrWhiteSpace(value))
                {
                    _dt.CreateTimeProperty.SetValue(base.DataEntity, null);
                }
                else
                {
                    DateTime dt = DateTime.Now;
                    // Blank or unparsable text stores null; TryParse's output always replaces the
                    // DateTime.Now default.
                    if (DateTime.TryParse(value.ToString(), out dt))
                    {
                        _dt.CreateTimeProperty.SetValue(base.DataEntity, dt);
                    }
                    else
                    {
                        _dt.CreateTimeProperty.SetValue(base.DataEntity, null);
                    }
                }
            }
        }

        public string CompleteTime
        {
            get
            {
                object val = _dt.CompleteTimeProperty.GetValue(base.DataEntity);
                // Returns the stored DateTime as ToString formats it in the current culture, or
                // null when unset.
                return val == null ? null : val.ToString();
            }
            set
            {
                if (string.IsNullOrWhiteSpace(value))
                {
                    _dt.CompleteTimeProperty.SetValue(base.DataEntity, null);
                }
                else
                {
                    DateTime dt = DateTime.Now;
                    if (DateTime.TryParse(value.ToString(), out dt))
                    {
                        _dt.CompleteTimeProperty.SetValue(base.DataEntity, dt);
                    }
                    else
                    {
                        _dt.CompleteTimeProperty.SetValue(base.DataEntity, null);
                    }
                }
            }
        }

        public string DefinitionXML
        {
            get { return _dt.DefinitionXMLProperty.GetValue(base.DataEntity) as string; }
            set { _dt.DefinitionXMLProperty.SetValue(base.DataEntity, value); }
        }

        public Process Definition
        {
            get
            {
                // Parsed once per view, so later changes to DefinitionXML or Id do not refresh a
                // cached Process. Blank XML leaves the cache null, so the next read tries again.
                if (_definitionCache == null)
                {
                    string val = DefinitionXML;
                    if (!string.IsNullOrWhiteSpace(val))
                    {
                        WorkflowSerializer serializer = new WorkflowSerializer();
                        _definitionCache = serializer.Deserialize<Process>(val);
                        // The deserialized Process takes this case's Id as its ProcessId,
                        // replacing whatever value deserialization gave it.
                        _definitionCache.ProcessId = Id;
                    }
                }
                return _definitionCache;
            }
        }

        public string DesignerXML
        {
            get { return _dt.DesignerXMLProperty.GetValue(base.DataEntity) as string; }
            // Stored apart from DefinitionXML and never parsed by this class.
            set { _dt.DesignerXMLProperty.SetValue(base.DataEntity, value); }
        }

        public DynamicObjectCollection ProcInstances
        {
            get
            {
                // Returns null if the stored value is not a DynamicObjectCollection.
                return _dt.ProcInstancesProperty.GetValue(base.DataEntity) as DynamicObjectCollection;
            }
        }
    }
}
