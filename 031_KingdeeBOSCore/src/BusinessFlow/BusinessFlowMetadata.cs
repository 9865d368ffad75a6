/*
 * Runtime metadata of one business flow, built around a FlowElement that the constructor creates.
 * Id and ObjectTypeId are forwarded to that element, so their values live only on Flow and move
 * with it whenever Flow is replaced. The flow-level fields Number, ObjectTypeName, KernelXml,
 * DesignerXml, EnableStatus and Status are added to the base class's flat JSON through
 * SerExtendProperties and read back by DeserExtendProperties. The two methods must keep the same
 * key names.
 */
using System;
using System.Text;
using System.ComponentModel;
using Kingdee.BOS.Orm;
using Kingdee.BOS;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Core.BusinessFlow.Extend;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Util;
using Newtonsoft.Json;
using Kingdee.BOS.Log;

namespace Kingdee.BOS.Core.BusinessFlow
{
    /// <summary>
    /// 业务流程执行期元数据
    /// </summary>
    [Serializable]
    [DataEntityType]
    public class BusinessFlowMetadata : Metadata.AbstractBusinessMetadata, ICloneable, ISupportInitialize
    {
        private bool _isIniting;

        public BusinessFlowMetadata()
        {
            // Flow must never be null, because the Id and ObjectTypeId accessors dereference it;
            // the base DeserExtendProperties also assigns Id, which lands on this element.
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
            // The copy is produced entirely by ObjectUtils.CreateCopy, and this class adds no
            // field handling of its own.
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
                // Id has no backing field of its own; reading or writing it goes straight to
                // Flow.Id.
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
        public override int ModelTypeId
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
        /// 流程编码
        /// </summary>
        public string Number { get; set; }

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
        /// 业务对象类型名称
        /// </summary>
        public LocaleValue ObjectTypeName { get; set; }
        /// <summary>
        /// 流程核心元数据XML
        /// </summary>
        public string KernelXml { get; set; }

        /// <summary>
        /// 流程设计器数据XML
        /// </summary>
        public string DesignerXml { get; set; }

        /// <summary>
        /// 流程的可用状态（方案创建后是否可用）
        /// 已审核未参与可用
        /// </summary>
        public int EnableStatus { get; set; }

        /// <summary>
        /// 流程状态
        /// </summary>
        public int Status { get; set; }

        #endregion
        /// <summary>
        /// 序列化流程元数据附加属性
        /// </summary>
        /// <returns></returns>
        public override JSONObject SerExtendProperties()
        {
            // Starts from the JSON that the base class builds and adds the flow keys to it.
            // ObjectTypeName is stored as a Newtonsoft JSON string inside that value, not as a
            // nested object.
            var json = base.SerExtendProperties();
            json["Number"] = Number;
            json["ObjectTypeName"] = JsonConvert.SerializeObject(ObjectTypeName);
            json["KernelXml"] = KernelXml;
            json["DesignerXml"] = DesignerXml;
            json["EnableStatus"] = EnableStatus;
            json["Status"] = Status;

            return json;
        }

        /// <summary>
        /// 反序列化元数据附加属性
        /// </summary>
        public override void DeserExtendProperties(JSONObject props)
        {
            base.DeserExtendProperties(props);
            Number = props.GetString("Number");
            
            // Reads the key back as a string and deserializes it with Newtonsoft, which mirrors
            // the SerializeObject call in SerExtendProperties.
            ObjectTypeName = JsonConvert.DeserializeObject<LocaleValue>( props.GetString("ObjectTypeName"));

            KernelXml = props.GetString("KernelXml");
            DesignerXml = props.GetString("DesignerXml");
            EnableStatus = props.GetInt("EnableStatus");
            Status = props.GetInt("Status");
        }

    }
}
