/*
 * Three plug-in contracts for metadata services. The internal one handles design-time read, save
 * and delete events. The function-interface plug-in has two bool checks that take the metadata and
 * the before-save arguments. The metadata service plug-in covers serialization, table names,
 * resources and persistence, and holds the metadata it works on in a settable property.
 */
using System;
using Kingdee.BOS.Core.Metadata.ServicePlugIn.Args;

namespace Kingdee.BOS.Core.Metadata.ServicePlugIn
{
    /// <summary>
    /// 动态表单元数据插件接口
    /// </summary>
    internal interface IDynamicFormMetadataPlugIn
    {
        void AfterRead(AfterMetaReadArgs e);

        void AfterSaveDesignTime(AfterMetaSaveArgs e);

        void AfterDeleteDesignTime(AfterMetaDeleteArgs e);
    }

    /// <summary>
    /// 功能接口插件
    /// </summary>
    public interface IFuncInterfacePlugIn
    {
        bool MustImplementFuncInterface(AbstractBusinessMetadata metadata, BeforeSaveMetadataArgs eventArgs);

        bool Check(AbstractBusinessMetadata metadata, BeforeSaveMetadataArgs eventArgs);

        void AfterSave(AfterSaveMetadataArgs args);

        void AfterDelete(AfterDeleteMetadataArgs args);
    }

    /// <summary>
    /// 元数据服务插件接口
    /// </summary>
    public interface IMetadtaServicePlugIn
    {
        AbstractBusinessMetadata Metadata { get; set; }

        void OnSerializing(SerializingArgs e);

        void OnGetTableName(GetTableNameArgs e);

        void OnDeserialization(DeserializationArgs e);

        void OnGetMetadataResource(GetMetadataResourceArgs e);

        void AfterRead(AfterReadArgs e);

        void OnLoadEmbedRefObject(AfterReadArgs e);

        /// <summary>
        /// These three callbacks take plain EventArgs and so carry no typed payload. The settable
        /// Metadata property is the member here that gives them the object.
        /// </summary>
        void AfterDelete(EventArgs eventArgs);

        void AfterSave(EventArgs eventArgs);

        void AfterSaveTransaction(EventArgs eventArgs);
    }
}
