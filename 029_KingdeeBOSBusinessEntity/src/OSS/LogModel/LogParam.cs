/*
 * Declares a delegate type that takes one string and returns a string.
 */
namespace Kingdee.BOS.BusinessEntity.OSS.LogModel
{
    public delegate string EncryptFunc(string input);
}
