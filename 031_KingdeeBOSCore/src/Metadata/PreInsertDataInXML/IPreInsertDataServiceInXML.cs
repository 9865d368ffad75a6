/*
 * Both members take an untyped parameter; Generate returns a string and Execute returns a list of
 * ExecuteResult entries.
 */
using System.Collections.Generic;
using Kingdee.BOS.Core.Metadata.PreInsertData;

namespace Kingdee.BOS.Core.Metadata.PreInsertDataInXML
{
    /// <summary>
    /// XML预置数据服务接口
    /// </summary>
    public interface IPreInsertDataServiceInXML
    {
        string Generate(Context ctx, object para);

        List<ExecuteResult> Execute(Context ctx, object para);
    }
}
