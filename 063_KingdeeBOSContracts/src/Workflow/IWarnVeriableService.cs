using System.Collections.Generic;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.Core.Warn.Message;

namespace Kingdee.BOS.Contracts.Workflow
{
    /// <summary> 预警变量服务 </summary>
    public interface IWarnVeriableService
    {
        /// <summary> 获取变量列表 </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="warnSolInfo">预警方案业务对象</param>
        /// <param name="warnDSInfo">预警取数业务对象</param>
        /// <param name="containsVeriables">包含的变量列表</param>
        /// <param name="selectEntities">业务对象所属实体标识</param>
        /// <returns>变量列表</returns>
        List<WarnMessageVeriable> GetVeriables(
            Context ctx,
            BusinessInfo warnSolInfo,
            BusinessInfo warnDSInfo,
            List<WarnMessageVeriable> containsVeriables,
            params string[] selectEntities);

        /// <summary> 获取警告的参与者 </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="serializeXml">消息序列化XML</param>
        /// <returns>警告的参与者</returns>
        WarnMessageMembers GetWarnMessageMembers(Context ctx, string serializeXml);

        /// <summary> 获取收件人字符串 </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="inputData">收件人内码</param>
        /// <returns>收件人字符串</returns>
        string GetReceiversDisplayString(Context ctx, string inputData);

        /// <summary> 转换成预警变量集 </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="form">表单</param>
        /// <param name="fields">字段集合</param>
        /// <param name="prefixKey">字段前缀</param>
        /// <returns>预警变量集</returns>
        List<WarnMessageVeriable> ConvertToVeriables(Context ctx, Form form, List<Field> fields, string prefixKey = "");
    }
}
