/*
 * Runtime metadata for a single version of a business flow. As with the flow metadata, the
 * constructor creates a FlowElement, and Id and ObjectTypeId are forwarded to it. The version
 * fields ProcDefId, DesignerXml, NVersion and IsDefault are added to the base JSON keys by
 * SerExtendProperties, and DeserExtendProperties reads the same keys back after letting the base
 * class read the shared ones.
 */
using System;
using System.ComponentModel;
using Kingdee.BOS;
using Kingdee.BOS.Core.BusinessFlow.Extend;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;
using Newtonsoft.Json;

namespace Kingdee.BOS.Core.BusinessFlow
{
    /// <summary>
    /// 执行期业务流程版本元数据
    /// </summary>
    [Serializable]
    [DataEntityType]
    public class BusinessFlowVersionMetadata : AbstractBusinessMetadata, ICloneable, ISupportInitialize
    {
        private bool _isIniting;

        public BusinessFlowVersionMetadata()
        {
            // Created eagerly because the Id and ObjectTypeId accessors dereference Flow, and the
            // base deserialization writes Id through it.
            this.Flow = new FlowElement();

        }



        [ComplexProperty]
        public FlowElement Flow
        {
            get;
            set;
        }

        public void BeginInit()
        {
            _isIniting = true;
        }

        public void EndInit()
        {
            _isIniting = false;
        }

        public object Clone()
        {
            return ObjectUtils.CreateCopy(this);
        }

        #region  需要保存到数据库中

        /// <summary>
        /// 主键
        /// </summary>
        public override string Id
        {
            get
            {
                // Id is stored on Flow, so replacing Flow also changes the Id this object reports.
                return Flow.Id;
            }
            set
            {
                Flow.Id = value;
            }
        }    

        /// <summary>
        /// 流程类型
        /// </summary>
        [SimpleProperty]
        public override  int ModelTypeId
        {
            get;
            set;
        }

        /// <summary>
        /// 流程名称
        /// </summary>
        [SimpleProperty]
        public override LocaleValue Name { get; set; }

        /// <summary>
        /// 流程描述
        /// </summary>
        [SimpleProperty]
        public LocaleValue Description { get; set; }






        /// <summary>
        /// 流程定义XML
        /// </summary>
        public string ProcDefId { get; set; }

        /// <summary>
        /// 业务对象类型Id
        /// </summary>
        public string ObjectTypeId 
        {
            get 
            {
                return Flow.ObjectTypeId;
            }
            set
            {
                Flow.ObjectTypeId = value;
            }
        }

        /// <summary>
        /// 流程设计器数据XML
        /// </summary>
        public string DesignerXml { get; set; }

        /// <summary>
        /// 流程发布状态
        /// </summary>
        public int Status { get; set; }

        /// <summary>
        /// 流程版本
        /// </summary>
        public string NVersion { get; set; }

        /// <summary>
        /// 该版本是否默认
        /// </summary>
        public bool IsDefault { get; set; }

        #endregion

        /// <summary>
        /// 反序列化元数据附加属性
        /// </summary>
        public override void DeserExtendProperties(JSONObject props)
        {
            // The base call runs first and assigns Id through the override, which writes Flow.Id;
            // after that the version-specific keys are read.
            base.DeserExtendProperties(props);
            ProcDefId = props.GetString("ProcDefId");
            DesignerXml = props.GetString("DesignerXml");
            NVersion = props.GetString("NVersion");
            IsDefault = props.GetBool("IsDefault");

        }

        /// <summary>
        /// 序列化流程元数据附加属性
        /// </summary>
        /// <returns></returns>
        public override JSONObject SerExtendProperties()
        {
            // The keys written here are the same four that DeserExtendProperties reads, and they
            // sit beside the base keys in one flat object.
            var json = base.SerExtendProperties();
            json["ProcDefId"] = ProcDefId;
            json["DesignerXml"] = DesignerXml;
            json["NVersion"] = NVersion;
            json["IsDefault"] = IsDefault;

            return json;
        }
    }
}
