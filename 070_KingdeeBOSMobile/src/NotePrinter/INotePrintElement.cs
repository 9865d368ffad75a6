/*
 * Contract for a printable note element: it renders itself as a JSON object.
 */
using Kingdee.BOS.JSON;

namespace Kingdee.BOS.Mobile.NotePrinter
{
	public interface INotePrintElement
	{
		JSONObject ToJSONObject();
	}
}
