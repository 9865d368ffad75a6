/*
 * Receives notices at output start and end, at each page start and end with an id and index, and a
 * check call.
 */
using Kingdee.BOS.NotePrinting.ReportOne.Print.Engine.Widget;

namespace Kingdee.BOS.NotePrinting.ReportOne.Print.Engine
{
	public interface IR1PrintEngineListener
	{
		void BeginOutput();

        void EndOutput();

		void BeginPageOutput(string id, int index);

		void EndPageOutput(string id, int index);

		void CheckOutput();
	}
}
