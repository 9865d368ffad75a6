/*
 * Carries deployment metadata for one metadata object and round-trips it through ISerializable
 * using reflection. GetObjectData writes every serializable field of the runtime type under its
 * field name. The protected constructor reads each entry back, turns an auto-property
 * backing-field name into its property name, and sets that property, or else a field with the
 * entry's exact name. A subclass therefore round-trips its own fields without serialization code
 * of its own.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Kingdee.BOS.JSON;
using System.Runtime.Serialization;
using System.Reflection;

namespace Kingdee.BOS.Core.Deploy
{
    /// <summary>
    /// 部署元数据接口
    /// </summary>
    [Serializable]
    [JsonWithInstClassName]
    public class AbstractDeployMetaInfo : IDeployInfo, ISerializable
    {
        /// <summary>
        /// Field initializers run before either constructor body, so a deserialized object first
        /// gets the current local time, then the stored value when that entry is present.
        /// </summary>
        public DateTime DeployCreateDate = DateTime.Now;

        public AbstractDeployMetaInfo()
        {

        }

        public string Id { get; set; }

        public int ModelTypeId { get; set; }

        public LocaleValue Name { get; set; }

        public Metadata.Enu_DevType DevType { get; set; }

        /// <summary>
        ///  元数据内容值holder 0本地化 1主版本化 2发布版本化
        /// </summary>
        public Dictionary<int, String> MetaXml { get; set; }

        /// <summary>
        /// 基础元数据的id
        /// </summary>
        public string BaseObjectId { get; set; }

        /// <summary>
        /// 第一次派生的元数据Id
        /// </summary>
        public string FirstNonExtendObjectID { get; set; }

        /// <summary>
        /// 继承路径
        /// </summary>
        public string InheritPath { get; set; }

        /// <summary>
        /// ISV
        /// </summary>
        public ISV Isv { get; set; }

        /// <summary>
        /// 对应的包Id
        /// </summary>
        public string PackageId { get; set; }

        /// <summary>
        /// 元数据包版本号
        /// </summary>
        public string Version { get; set; }

        /// <summary>
        /// 序列化
        /// </summary>
        /// <param name="info"></param>
        /// <param name="context"></param>
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // Fields of the runtime type are collected, subclasses included; inherited private
            // fields come back named with their declaring type, as in
            // AbstractDeployMetaInfo+<Id>k__BackingField.
            MemberInfo[] members = FormatterServices.GetSerializableMembers(this.GetType());
            object[] objs = FormatterServices.GetObjectData(this, members);
            // members and objs are parallel arrays, so index i pairs each field name with its
            // value.
            for (int i = 0; i < members.Length; i++)
            {
                info.AddValue(members[i].Name, objs[i]);
            }
        }

        /// <summary>
        /// 构造器 传输序列化构造
        /// </summary>
        /// <param name="info"></param>
        /// <param name="context"></param>
        protected AbstractDeployMetaInfo(SerializationInfo info, StreamingContext context)
        {
            try
            {
                foreach (var item in info)
                {
                    var name = item.Name;
                    if (name.Contains("+<") && name.Contains(">k__BackingField"))
                    {
                        // For AbstractDeployMetaInfo+<Id>k__BackingField the start is just past
                        // '<' and the end is at '>', leaving Id. A backing field declared on the
                        // runtime type itself has no '+' and keeps its full name, so the field
                        // fallback below finds it.
                        var tmpStart = name.IndexOf('<') + 1;
                        var tmpEnd = name.IndexOf('>');
                        name = name.Substring(tmpStart, tmpEnd - tmpStart);
                    }
                    // Property lookup uses the trimmed name, but the field fallback uses the
                    // original entry name. Both public and non-public fields are matched.
                    var prop = this.GetType().GetProperty(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                    if (prop != null)
                    {
                        // SetValue throws when the stored value doesn't fit the property type, and
                        // that exception leaves the constructor.
                        prop.SetValue(this, item.Value);
                    }
                    else
                    {
                        var field = this.GetType().GetField(item.Name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                        // Entries matching neither a property nor a field are ignored.
                        if (field != null)
                        {
                            field.SetValue(this, item.Value);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
    }
}
