/*
 * Holds what one user interaction needs: the context, business info and entities involved, and
 * either a form id to show or a simple message. InteractionUtil uses InteractionFormId ahead of
 * SimpleMessage when both are set.
 */
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Orm;
using System;

namespace Kingdee.BOS.Core.Interaction
{
	[Serializable]
	public class InteractionContext
	{
		public Context Context
		{
			get;
			set;
		}

		public BusinessInfo BusinessInfo
		{
			get;
			set;
		}

		public ExtendedDataEntity[] DataEntities
		{
			get;
			set;
		}

		public string InteractionFormId
		{
			get;
			set;
		}

		public DynamicFormShowParameter FormShowParameter
		{
			get;
			set;
		}

		public string SimpleMessage
		{
			get;
			set;
		}

		public K3DisplayerModel K3DisplayerModel
		{
			get;
			set;
		}

		public OperateOption Option
		{
			get;
			set;
		}

		public bool IsInteractive
		{
			get;
			set;
		}

		public bool SupportMobile
		{
			get;
			set;
		}

		/// <summary>
		/// Starts with a fresh OperateOption, interactive and not mobile.
		/// </summary>
		public InteractionContext()
		{
			Option = OperateOption.Create();
			IsInteractive = true;
			SupportMobile = false;
		}
	}
}
