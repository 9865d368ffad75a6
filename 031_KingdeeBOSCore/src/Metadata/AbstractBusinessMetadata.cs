/*
 * Base class for business metadata that holds identity, inheritance, version, layout and ISV
 * information. CheckMetadata runs every check rule of a domain model whose FitDomainModelIds
 * contain that model's id and merges the results. SerExtendProperties writes the fields to a flat
 * JSONObject and DeserExtendProperties reads the same keys back. Subclasses override both methods,
 * call the base first and append their own keys, so each key written must have a matching read.
 * EmbedRefObjectLoaded is kept in a concurrent dictionary rather than in a plain field.
 */
using Kingdee.BOS.Core.Metadata.ElementMetadata;
using Kingdee.BOS.Core.Metadata.MetaCheck;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;

namespace Kingdee.BOS.Core.Metadata
{
    /// <summary>
    /// 业务对象升级元数据
    /// </summary>
    [Serializable]
    public class AbstractBusinessMetadata : IBusinessMetadata, IInheritProperty, IKingdeeProperty
    {
        /// <summary>
        /// A public field that is persisted under the JSON key "UpdateIdToKey", a name that differs
        /// from the field's own.
        /// </summary>
        public bool _bUpdateIdToKey;

        /// <summary>
        /// 对象实例是否已加载所有引用到的对象（比如列表行定义）
        /// </summary>
        private ConcurrentDictionary<string, bool> _dctEmbedRefObjectLoaded = new ConcurrentDictionary<string, bool>();

        /// <summary>
        /// Setting EmbedRefObjectLoaded here creates the dictionary entry that its getter reads
        /// through the indexer; without this assignment, reading the property would throw
        /// KeyNotFoundException.
        /// </summary>
        public AbstractBusinessMetadata()
        {
            // The setter is private, so this constructor is the only place the list is assigned;
            // callers can only add to it or remove from it.
            this.InheritPathDescription = new List<Tuple<string, LocaleValue>>();
            this.BaseObjectId = "";
            this.EmbedRefObjectLoaded = false;
        }

        #region IBusinessMetadata 成员

        /// <summary>
        /// 原业务对象ID，只有该属性与Id属性不一样时，升级的时候会删除老的业务对象
        /// </summary>
        public string OldId { get; set; }

        /// <summary>
        /// 业务对象ID
        /// </summary>
        public virtual string Id { get; set; }

        /// <summary>
        /// 基础对象ID
        /// </summary>
        public virtual string BaseObjectId { get; set; }

        /// <summary>
        /// 原业务对象表单ID；方便转换时定位并加载
        /// </summary>
        public virtual string SourceFormId { get; set; }

        /// <summary>
        /// 开发类型
        /// </summary>
        public virtual Enu_DevType DevType { get; set; }

        /// <summary>
        /// 业务对象已经有对象继承自己
        /// </summary>
        public bool HasExtends { get; set; }

        /// <summary>
        /// 继承路径描述
        /// </summary>
        public List<Tuple<string, LocaleValue>> InheritPathDescription { get; private set; }

        /// <summary>
        /// 继承路径
        /// </summary>
        public virtual string InheritPath { get; set; }

        /// <summary>
        /// 是否继承的元素
        /// </summary>
        public bool IsInheritElement { get; set; }

        /// <summary>
        /// 是否原厂元素
        /// </summary>
        public bool IsKingdeeElement { get; set; }

        /// <summary>
        /// 业务对象名称
        /// </summary>
        public virtual LocaleValue Name { get; set; }

        /// <summary>
        /// 模型类型
        /// </summary>
        public virtual int ModelTypeId { get; set; }

        /// <summary>
        /// 子系统Id
        /// </summary>
        public virtual string SubSystemId { get; set; }

        /// <summary>
        /// 元数据子类型
        /// </summary>
        public virtual int ModelTypeSubId { get; set; }

        /// <summary>
        /// 元数据定位点
        /// </summary>
        public string Version { get; set; }

        /// <summary>
        /// 元数据主版本号
        /// </summary>
        public string MainVersion { get; set; }

        /// <summary>
        /// 是否是运行期元素，设计期下不需要创建运行期元素
        /// </summary>
        public bool RunTime { get; set; }

        /// <summary>
        /// 对象实例是否已加载所有引用到的对象（比如列表行定义）
        /// </summary>
        public bool EmbedRefObjectLoaded { get=> _dctEmbedRefObjectLoaded["EmbedRefObjectLoaded"]; set=> _dctEmbedRefObjectLoaded["EmbedRefObjectLoaded"]= value; }

        /// <summary>
        /// ISV 信息
        /// </summary>
        public ISV ISV { get; set; }

        /// <summary>
        /// 包ID
        /// </summary>
        public string PackageId { get; set; }

        /// <summary>
        /// view id
        /// </summary>
        public virtual string LayoutViewId { get; set; }

        /// <summary>
        /// 原来的视图id
        /// </summary>
        public virtual string OldLayoutViewId { get; set; }

        /// <summary>
        /// 布局视图版本
        /// </summary>
        public string LayoutViewVersion { get; set; }

        /// <summary>
        /// 新旧对比所依赖的元数据id
        /// </summary>
        public string DependencyObjectId { get; set; }

        /// <summary>
        /// 第一个非扩展对象Id
        /// </summary>
        public string FirstNonExtendObjectID { get; set; }

        /// <summary>
        /// 是否需要更新元数据
        /// </summary>
        public bool IsNeedReloadMeta { get; set; }

        #endregion IBusinessMetadata 成员

        /// <summary>
        /// 检查元数据
        /// </summary>
        /// <param name="domainModel"></param>
        /// <returns></returns>
        public virtual PropertyCheckResult CheckMetadata(DomainModel domainModel, ISV isv)
        {
            // A domain model that has no rule list gets an empty result back.
            PropertyCheckResult checkResult = new PropertyCheckResult();
            if (domainModel.MetaCheckRules == null)
            {
                return checkResult;
            }
            else
            {
                foreach (var rule in domainModel.MetaCheckRules)
                {
                    // A rule runs only when its FitDomainModelIds contain this model's Id, and
                    // each rule's result is merged into a single PropertyCheckResult.
                    if (rule.FitDomainModelIds.Contains(domainModel.Id))
                    {
                        var result = rule.Check(this, domainModel, isv);
                        checkResult.Marge(result);
                    }
                }
                return checkResult;
            }
        }

        /// <summary>
        /// 反序列化元数据附加属性
        /// </summary>
        public virtual void DeserExtendProperties(BOS.JSON.JSONObject props)
        {
            this.ModelTypeId = props.GetInt("ModelTypeId");

            this.OldId = props.GetString("OldId");
            // Id is virtual, so in the business-flow subclasses this assignment writes into
            // Flow.Id.
            this.Id = props.GetString("Id");
            this.BaseObjectId = props.GetString("BaseObjectId");
            // DevType is stored as an int and cast back without a range check, so an unknown
            // number becomes an enum value that has no name.
            this.DevType = (Enu_DevType)props.GetInt("DevType");
            this.SubSystemId = props.GetString("SubSystemId");
            this.Version = props.GetString("Version");
            this.PackageId = props.GetString("PackageId");

            this.HasExtends = props.GetBool("HasExtends");

            this.RunTime = props.GetBool("RunTime");

            this.LayoutViewId = props.GetString("LayoutViewId");
            this.OldLayoutViewId = props.GetString("OldLayoutViewId");
            this.LayoutViewVersion = props.GetString("LayoutViewVersion");

            this.DependencyObjectId = props.GetString("DependencyObjectId");
            this.FirstNonExtendObjectID = props.GetString("FirstNonExtendObjectID");

            // ISV is rebuilt only when the JSON contains an ISV object; otherwise the current ISV
            // value is left as it is.
            BOS.JSON.JSONObject isvJson = props.GetJSONObject("ISV");
            if (isvJson != null)
            {
                this.ISV = new ISV();
                this.ISV.Id = isvJson.GetString("Id");
                this.ISV.Name = isvJson.GetString("Name");
                this.ISV.ISVSignal = isvJson.GetString("ISVSignal");
                this.ISV.PackageSignal = isvJson.GetString("PackageSignal");
                this.ISV.DevCode = isvJson.GetString("DevCode");
            }

            this._bUpdateIdToKey = props.GetBool("UpdateIdToKey");
            this.SourceFormId = props.GetString("SourceFormId");
            this.InheritPath = props.GetString("InheritPath");
            this.IsInheritElement = props.GetBool("IsInheritElement");
            this.ModelTypeSubId = props.GetInt("ModelTypeSubId");
            this.MainVersion = props.GetString("MainVersion");
            // Name arrives as a JSON string and is parsed with Newtonsoft, which mirrors the
            // SerializeObject call in SerExtendProperties.
            this.Name = Newtonsoft.Json.JsonConvert.DeserializeObject<BOS.LocaleValue>(props.GetString("Name"));
        }

        /// <summary>
        /// 序列化元数据附加属性
        /// </summary>
        public virtual BOS.JSON.JSONObject SerExtendProperties()
        {   
            // A new JSONObject is created on every call; overriding methods add their keys to the
            // one that is returned.
            BOS.JSON.JSONObject json = new BOS.JSON.JSONObject();
            json["Id"] = this.Id;
            json["OldId"] = this.OldId;
            json["ModelTypeId"] = this.ModelTypeId;
            json["BaseObjectId"] = this.BaseObjectId;
            // The enum is written as its int value, and DeserExtendProperties casts that value
            // back.
            json["DevType"] = (int)this.DevType;
            json["SubSystemId"] = this.SubSystemId;
            json["Version"] = this.Version;
            json["PackageId"] = this.PackageId;
            json["HasExtends"] = this.HasExtends;
            json["RunTime"] = this.RunTime;

            json["LayoutViewId"] = this.LayoutViewId;
            json["OldLayoutViewId"] = this.OldLayoutViewId;
            json["LayoutViewVersion"] = this.LayoutViewVersion;

            json["DependencyObjectId"] = this.DependencyObjectId;
            json["FirstNonExtendObjectID"] = this.FirstNonExtendObjectID;

            // A null ISV is left out of the JSON, and deserializing that JSON then leaves ISV
            // unchanged rather than resetting it.
            if (this.ISV != null)
            {
                var isvJson = new BOS.JSON.JSONObject();
                isvJson["Id"] = this.ISV.Id;
                isvJson["Name"] = this.ISV.Name;
                isvJson["ISVSignal"] = this.ISV.ISVSignal;
                isvJson["PackageSignal"] = this.ISV.PackageSignal;
                isvJson["DevCode"] = this.ISV.DevCode;
                json["ISV"] = isvJson;
            }

            json["UpdateIdToKey"] = _bUpdateIdToKey;
            json["SourceFormId"] = this.SourceFormId;

            json["InheritPath"] = this.InheritPath;
            json["IsInheritElement"] = this.IsInheritElement;
            json["ModelTypeSubId"] = this.ModelTypeSubId;
            json["MainVersion"] = this.MainVersion;
            // Name is stored as a Newtonsoft JSON string inside the value, not as a nested JSON
            // object.
            json["Name"] = Newtonsoft.Json.JsonConvert.SerializeObject(this.Name);

            return json;
        }
    }
}
