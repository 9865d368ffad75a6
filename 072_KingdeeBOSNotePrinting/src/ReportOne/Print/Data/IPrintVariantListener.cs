/*
 * Answers a request for a named variable of a given type with a string.
 */
namespace Kingdee.BOS.NotePrinting.ReportOne.Print.Data
{
	/// <summary>
	/// 外界打印变量的请求接口
	/// </summary>
	public interface IPrintVariantListener
	{
		string RequestVar(string type, string varName);
	}
}
