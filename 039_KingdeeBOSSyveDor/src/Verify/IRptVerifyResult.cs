/*
 * Declares a verification result with a success flag, a message, a read-only XmlNode and a way to
 * add verify-formula arguments.
 */
using System.Xml;
namespace Kingdee.BOS.SyveDor.Verify
{
    public interface IRptVerifyResult
    {
        bool IsSuccess { get; set; }

        string Message { get; set; }

        XmlNode ResultNode { get; }

        void AddVerifyFormula(AbstractRptVerifyArgs args);
    }
}
