/*
 * Two contracts for preset data. The item carries ids, a locale, CDT text and a path; it can set
 * values on a DynamicObject, build one from a DynamicObjectType, serialize itself to a string and
 * report whether it is complete. The service generates items from FormMetadata for a locale,
 * gathers them, and executes or clears them, returning ExecuteResult lists.
 */
using System.Collections.Generic;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;

namespace Kingdee.BOS.Core.Metadata.PreInsertData
{
    /// <summary>
    /// 预置数据接口
    /// </summary>
    public interface IPreInsertData
    {
        string Id { get; set; }

        string PkId { get; set; }

        int LocaleId { get; set; }

        string CDT { get; set; }

        string Path { get; set; }

        void SetValue(DynamicObject dynamicObject);

        DynamicObject BuildDynamicObject(DynamicObjectType dynamicObjectType);

        string SerializeToString();

        bool IsCompletedData();
    }

    /// <summary>
    /// 预置数据服务接口
    /// </summary>
    public interface IPreInsertDataService
    {
        IEnumerable<IPreInsertData> Generate(Context ctx, FormMetadata metaData, int iLocaleId);

        void Gather(Context ctx, IPreInsertData data);

        List<ExecuteResult> Execute(Context ctx, bool bAddNotExistsData);

        List<ExecuteResult> Clear(Context ctx);

        string PreInsertDataName(Context ctx);
    }
}
