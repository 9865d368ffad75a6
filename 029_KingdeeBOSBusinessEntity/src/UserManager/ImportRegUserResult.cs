/*
 * Reports the outcome of an import as an error code, a message, an error count and a nested
 * PostRegUserResult that both constructors always create. XunTongResult is left null unless a
 * caller sets it.
 */
namespace Kingdee.BOS.BusinessEntity.UserManager
{
	public class ImportRegUserResult
	{
		public ImportRegUserResult()
		{
			this.ErrorCode = RegUserErrorCode.OK;
			PostRegUserResult = new PostRegUserResult();
		}

		public ImportRegUserResult(RegUserErrorCode errorCode, string errorMsg)
		{
			this.ErrorCode = errorCode;
			this.ErrorMsg = errorMsg;
			PostRegUserResult = new PostRegUserResult();
		}

		public RegUserErrorCode ErrorCode { get; set; }

		public string ErrorMsg { get; set; }

		public PostRegUserResult PostRegUserResult { get; set; }

		public XunTongUserResult XunTongResult { get; set; }

		public int ImportRegUserErrorCount { get; set; }
	}
}
