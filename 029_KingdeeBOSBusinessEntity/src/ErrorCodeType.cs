/*
 * Error codes, with None at zero and three fixed numeric codes for exceptions.
 */
namespace Kingdee.BOS.BusinessEntity
{
    public enum ErrorCodeType
    {
        None = 0,
        NetWebException = 4041,
        UnknownException = 5031,
        DeserializeException = 5032
    }
}
