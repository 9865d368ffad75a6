/*
 * Runs the base action, then gets the entry grid control for the entity key in the arguments and
 * asks it for its selected rows. ReceiveAndCheckInParam requires an active row and stores the
 * service metadata in _serviceConfig.
 */
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel;
using Kingdee.BOS.Core.Metadata.BusinessService;
using IxbeNo.Core.MFG.BizService;

namespace IxbeNo.MFG.BusinessCommon.BusinessService
{
	/// <summary>
	/// 更新预留关系
	/// </summary>
	public class UpdateReserveLink: AbstractMfgDynForgaldeRo
	{
		#region 配置信息
		/// <summary>
		/// 配置信息
		/// </summary>
		UpdateReserveLinkBusinessServiceMeta _serviceConfig = null;
		#endregion

		/// <summary>
		/// 获取当前业务服务包的实例
		/// </summary>
		/// <returns></returns>
		public override IFormBusinessSercice GetNewInstance()
		{
			return new UpdateReserveLink();
		}

		/// <summary>
		/// 执行操作
		/// </summary>
		public override void DoAction(FormBusinessServiceArgs e)
		{
			base.DoAction(e);
			EntryGrid control = base.View.GetControl<EntryGrid>(e.EntityKey);
			control.GetSelectedRows();
		}
		#region private method

		private bool ReceiveAndCheckInParam(FormBusinessServiceArgs e)
		{
			if (e.ActiveRow == null)
				return false;

			// The cast leaves _serviceConfig null when the service is another type.
			_serviceConfig = e.Service as UpdateReserveLinkBusinessServiceMeta;

			return true;
		}
		#endregion
	}
}
