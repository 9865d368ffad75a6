/*
 * Gives metadata service plug-ins default behaviour for each hook. Serializing and deserializing
 * both go through a DcxmlSerializer built with CreateDcxmlBinder, whose default binder wraps the
 * DomainModel given to the constructor. Overriding the binder changes both directions at once, and
 * overriding OnGetTableName moves the storage tables. OnGetMetadataResource,
 * OnLoadMetadataResource, AfterRead, OnLoadEmbedRefObject, BeforeSave, AfterSave,
 * AfterSaveTransaction and AfterDelete do nothing unless overridden. ReloadPlugInDescription lets
 * derived classes fill plug-in descriptions from their types.
 */
using System;
using System.Collections.Generic;

using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.AppServer;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Serialization;
using Kingdee.BOS.Util;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.Core.Metadata.ElementMetadata;
using Kingdee.BOS.Core.Metadata.ServicePlugIn.Args;

namespace Kingdee.BOS.Core.Metadata.ServicePlugIn
{
    /// <summary>
    /// 元数据存储结构
    /// <para>主要是提供默认的序列化存储表单界面模型</para>
    /// </summary>
    public abstract class AbstractMetadtaServicePlugIn : AppServerObject, IMetadtaServicePlugIn
    {

        /// <summary>
        /// 界面模型
        /// </summary>
        protected DomainModel DomainModel
        {
            get;
            private set;
        }

        /// <summary>
        /// 构造
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="domainModel">界面模型</param>
        public AbstractMetadtaServicePlugIn(Context ctx, DomainModel domainModel)
            : base(ctx)
        {
            DomainModel = domainModel;
        }

        /// <summary>
        /// 抽象元数据
        /// </summary>
        public AbstractBusinessMetadata Metadata { get; set; }

        /// <summary>
        /// 序列化元数据事件
        /// </summary>
        public virtual void OnSerializing(SerializingArgs e)
        {
            // Metadata must be set before this hook runs. The result is written back through
            // e.Xml.
            DcxmlSerializer serializer = new DcxmlSerializer(CreateDcxmlBinder());
            e.Xml = serializer.SerializeToString(this.Metadata, null);
        }

        /// <summary>
        /// 创建默认的序列化绑定器
        /// </summary>
        /// <returns></returns>
        public virtual DcxmlBinder CreateDcxmlBinder()
        {
            // The default binder is used for both serializing and deserializing, so both
            // directions share one type mapping.
            return new DomainModleDcxmlBinder(DomainModel);
        }

        /// <summary>
        /// 创建类型全词条编辑绑定器
        /// </summary>
        public virtual DcxmlBinder CreateFullLocaleValueDcxmlBinder()
        {
            // There is no full-locale binder unless a subclass overrides this method.
            return null;
        }
        /// <summary>
        /// 获取带语言标识的序列化表名称
        /// </summary>
        public virtual void OnGetTableName(GetTableNameArgs e)
        {
            // These are the default main table and language table names for stored metadata.
            e.TableName = "T_META_OBJECTTYPE";
            e.LangTableName = "T_META_OBJECTTYPE_L";
        }

        /// <summary>
        /// 获取元数据资源类型（单词案、提示、控件标题等）
        /// </summary>
        /// <param name="e"></param>
        public virtual void OnGetMetadataResource(GetMetadataResourceArgs e)
        {
        }

        /// <summary>
        /// 反序列化元数据的处理事件
        /// </summary>
        public virtual void OnDeserialization(DeserializationArgs e)
        {
            DcxmlSerializer serializer = new DcxmlSerializer(CreateDcxmlBinder());
            // The cast throws InvalidCastException when the XML's root object is not an
            // AbstractBusinessMetadata.
            e.Metadata = (AbstractBusinessMetadata)serializer.DeserializeFromString(e.Xml, null);
        }

        /// <summary>
        /// 加载元数据资源类型（单词案、提示、控件标题等）
        /// </summary>
        public virtual void OnLoadMetadataResource(OnLoadMetadataResourceArgs e)
        {
        }

        /// <summary>
        /// 元数据读取后的处理
        /// </summary>
        public virtual void AfterRead(AfterReadArgs e)
        {
        }

        public virtual void OnLoadEmbedRefObject(AfterReadArgs e)
        {
        }

        /// <summary>
        /// 事务提交后
        /// </summary>
        /// <param name="eventArgs"></param>
        public virtual void AfterSaveTransaction(EventArgs eventArgs)
        {
        }

        /// <summary>
        /// 保存前
        /// </summary>
        public virtual void BeforeSave(BeforeSaveMetadataArgs eventArgs)
        {
        }

        /// <summary>
        /// 保存后
        /// </summary>
        public virtual void AfterSave(EventArgs eventArgs)
        {
        }

        /// <summary>
        /// 删除后
        /// </summary>
        public virtual void AfterDelete(EventArgs eventArgs)
        {
        }

        /// <summary>
        /// 重新加载插件的描述
        /// </summary>
        /// <param name="ctx">ctx</param>
        /// <param name="plugIns">插件列表</param>
        protected void ReloadPlugInDescription(Context ctx, List<PlugIn> plugIns)
        {
            // A null list is a no-op.
            if (plugIns == null) { return; }
            //重载描述
            foreach (PlugIn plugIn in plugIns)
            {
                try
                {
                    // For PlugInType 1 the class name itself becomes the description, and no type
                    // is loaded.
                    if (plugIn.PlugInType == 1)
                    {
                        plugIn.Description = plugIn.ClassName;
                        continue;
                    }

                    // Type.GetType returns null for a name it cannot resolve; such plug-ins keep
                    // their current description.
                    Type typeOfDotNETClass = Type.GetType(plugIn.ClassName);
                    if (typeOfDotNETClass == null) { continue; }
                    string description = "";
                    // Only a DescriptionAttribute declared on the type itself is read, not an
                    // inherited one. With several, the first is used.
                    object[] descAttrs = typeOfDotNETClass.GetCustomAttributes(typeof(System.ComponentModel.DescriptionAttribute), false);//获取属性中的描述信息
                    if (descAttrs.Length > 0)
                    {
                        description = ((System.ComponentModel.DescriptionAttribute)descAttrs[0]).Description;
                    }
                    plugIn.Description = description;
                    // A null or whitespace-only description is stored as "".
                    if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(plugIn.Description))
                    {
                        plugIn.Description = "";
                    }
                }
                catch (Exception)
                {

                }
            }
        }


    }
}
