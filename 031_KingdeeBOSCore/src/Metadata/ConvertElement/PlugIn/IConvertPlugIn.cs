/*
 * Declares the callbacks a bill-conversion plug-in implements. Every member returns void and takes
 * one event-arguments object, so a plug-in can affect conversion only through what it reads from
 * or sets on that object. The interface itself fixes no order among the calls; any sequence comes
 * from the caller.
 */
using Kingdee.BOS.Core.Metadata.ConvertElement.PlugIn.Args;

namespace Kingdee.BOS.Core.Metadata.ConvertElement.PlugIn
{
    /// <summary>
    /// 单据转换插件接口
    /// </summary>
    public interface IConvertPlugIn
    {
        void OnInitVariable(InitVariableEventArgs e);

        void OnQueryBuilderParemeter(QueryBuilderParemeterEventArgs e);

        void OnBeforeGetSourceData(BeforeGetSourceDataEventArgs e);

        void OnInSelectedRow(InSelectedRowEventArgs e);

        void OnBeforeFieldMapping(BeforeFieldMappingEventArgs e);

        void OnFieldMapping(FieldMappingEventArgs e);

        void OnAfterFieldMapping(AfterFieldMappingEventArgs e);

        /// <summary>
        /// OnCreateLink and OnAfterCreateLink take the same CreateLinkEventArgs type, so one
        /// implementation can share handling code between them.
        /// </summary>
        void OnCreateLink(CreateLinkEventArgs e);

        void OnSetLinkAmount(SetLinkAmountEventArgs e);

        void OnAfterCreateLink(CreateLinkEventArgs e);

        void OnGetSourceData(GetSourceDataEventArgs e);

        void OnCreateTarget(CreateTargetEventArgs e);

        void OnParseFilterOptions(ParseFilterOptionsEventArgs e);

        void OnGetDrawSourceData(GetDrawSourceDataEventArgs e);

        void OnCreateDrawTarget(CreateDrawTargetEventArgs e);

        void OnBeforeGroupBy(BeforeGroupByEventArgs e);

        void OnParseFilter(ParseFilterEventArgs e);

        void OnGetConvertBusinessService(ConvertBusinessServiceEventArgs e);

        void OnAfterConvertBusinessService(AfterConvertBusinessServiceEventArgs e);

        void AfterConvert(AfterConvertEventArgs e);

        void OnBeforeTailDiff(BeforeTailDiffEventArgs e);

        void OnAfterTailDiff(AfterTailDiffEventArgs e);
    }
}
