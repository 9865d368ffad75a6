/*
 * Base class for bill conversion plugins. SetContext must be called before any hook so that
 * Context, OperationResult, Option and OperationNumber are filled. Each virtual hook passes its
 * own name as a string, with its event args, to InvokePluginMethod. Here that method does nothing
 * and returns null, so every hook is a no-op. A subclass can change this in two ways: override
 * single hooks, as the alias plugins do, or override InvokePluginMethod to dispatch on the name.
 */
using Kingdee.BOS.Core.DynamicForm.Operation;
using Kingdee.BOS.Core.Metadata.ConvertElement.PlugIn.Args;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm;

namespace Kingdee.BOS.Core.Metadata.ConvertElement.PlugIn
{
	public class AbstractConvertPlugIn : IConvertPlugIn
	{
		public Context Context
		{
			get;
			private set;
		}

		public ConvertOperationResult OperationResult
		{
			get;
			private set;
		}

		public OperateOption Option
		{
			get;
			private set;
		}

		public string OperationNumber
		{
			get;
			private set;
		}

		/// <summary>
		/// Option is dereferenced unguarded, so it must not be null. OperationNumber comes from the
		/// "OperationNumber" variable, with null as the default passed when that variable is
		/// absent.
		/// </summary>
		public void SetContext(Context context, ConvertOperationResult operationResult, OperateOption option)
		{
			this.Context = context;
			this.OperationResult = operationResult;
			this.Option = option;
			this.OperationNumber = option.GetVariableValue<string>("OperationNumber", null);
		}

		/// <summary>
		/// The string passed must stay identical to the method name, because an InvokePluginMethod
		/// override sees only that string. Renaming a hook without changing its string would hide
		/// it from name-based dispatch.
		/// </summary>
		public virtual void OnInitVariable(InitVariableEventArgs e)
		{
			this.InvokePluginMethod("OnInitVariable", e);
		}

		public virtual void OnQueryBuilderParemeter(QueryBuilderParemeterEventArgs e)
		{
			this.InvokePluginMethod("OnQueryBuilderParemeter", e);
		}

		public virtual void OnBeforeGetSourceData(BeforeGetSourceDataEventArgs e)
		{
			this.InvokePluginMethod("OnBeforeGetSourceData", e);
		}

		public virtual void OnInSelectedRow(InSelectedRowEventArgs e)
		{
			this.InvokePluginMethod("OnInSelectedRow", e);
		}

		public virtual void OnBeforeFieldMapping(BeforeFieldMappingEventArgs e)
		{
			this.InvokePluginMethod("OnBeforeFieldMapping", e);
		}

		public virtual void OnFieldMapping(FieldMappingEventArgs e)
		{
			this.InvokePluginMethod("OnFieldMapping", e);
		}

		public virtual void OnAfterFieldMapping(AfterFieldMappingEventArgs e)
		{
			this.InvokePluginMethod("OnAfterFieldMapping", e);
		}

		public virtual void OnCreateLink(CreateLinkEventArgs e)
		{
			this.InvokePluginMethod("OnCreateLink", e);
		}

		public virtual void OnSetLinkAmount(SetLinkAmountEventArgs e)
		{
			this.InvokePluginMethod("OnSetLinkAmount", e);
		}

		/// <summary>
		/// This hook reuses CreateLinkEventArgs, the same args type as OnCreateLink, so a
		/// name-based override can tell the two apart only by the string.
		/// </summary>
		public virtual void OnAfterCreateLink(CreateLinkEventArgs e)
		{
			this.InvokePluginMethod("OnAfterCreateLink", e);
		}

		public virtual void OnGetSourceData(GetSourceDataEventArgs e)
		{
			this.InvokePluginMethod("OnGetSourceData", e);
		}

		public virtual void OnCreateTarget(CreateTargetEventArgs e)
		{
			this.InvokePluginMethod("OnCreateTarget", e);
		}

		public virtual void OnParseFilterOptions(ParseFilterOptionsEventArgs e)
		{
			this.InvokePluginMethod("OnParseFilterOptions", e);
		}

		public virtual void OnGetDrawSourceData(GetDrawSourceDataEventArgs e)
		{
			this.InvokePluginMethod("OnGetDrawSourceData", e);
		}

		public virtual void OnCreateDrawTarget(CreateDrawTargetEventArgs e)
		{
			this.InvokePluginMethod("OnCreateDrawTarget", e);
		}

		public virtual void OnBeforeGroupBy(BeforeGroupByEventArgs e)
		{
			this.InvokePluginMethod("OnBeforeGroupBy", e);
		}

		public virtual void OnParseFilter(ParseFilterEventArgs e)
		{
			this.InvokePluginMethod("OnParseFilter", e);
		}

		public virtual void OnGetConvertBusinessService(ConvertBusinessServiceEventArgs e)
		{
			this.InvokePluginMethod("OnGetConvertBusinessService", e);
		}

		public virtual void OnAfterConvertBusinessService(AfterConvertBusinessServiceEventArgs e)
		{
			this.InvokePluginMethod("OnAfterConvertBusinessService", e);
		}

		/// <summary>
		/// This hook has no "On" prefix, and the string passed matches that exactly.
		/// </summary>
		public virtual void AfterConvert(AfterConvertEventArgs e)
		{
			this.InvokePluginMethod("AfterConvert", e);
		}

		/// <summary>
		/// None of the hooks in this class calls this one-argument overload. Every hook calls the
		/// two-argument form below.
		/// </summary>
		protected virtual object InvokePluginMethod(string name)
		{
			return null;
		}

		protected virtual object InvokePluginMethod(string name, object args)
		{
			return null;
		}

		/// <summary>
		/// The tail-diff hooks follow the same forwarding pattern as the hooks above.
		/// </summary>
		public virtual void OnBeforeTailDiff(BeforeTailDiffEventArgs e)
		{
			this.InvokePluginMethod("OnBeforeTailDiff", e);
		}

		public virtual void OnAfterTailDiff(AfterTailDiffEventArgs e)
		{
			this.InvokePluginMethod("OnAfterTailDiff", e);
		}
	}
}
