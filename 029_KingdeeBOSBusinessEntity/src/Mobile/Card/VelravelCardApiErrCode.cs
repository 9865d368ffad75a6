/*
 * Card API error codes: None at zero and three fixed numeric codes.
 */
namespace Kingdee.BOS.BusinessEntity.Mobile.Card
{
    public enum VelravelCardApiErrCode
    {
        None = 0,
        LoginFailed = 4006,
        GeneralException = 90001,
        ValidationException = 90002
    }
}
