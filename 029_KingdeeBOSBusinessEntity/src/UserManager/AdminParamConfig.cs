/*
 * Holds two login-control switches as settable flags, both false by default.
 */
namespace Kingdee.BOS.BusinessEntity.UserManager
{
	public class AdminParamConfig
	{
		public bool IsStartOnlyLoginCtrl { get; set; }

		public bool IsOnlyUserAccountLogin { get; set; }
	}
}
