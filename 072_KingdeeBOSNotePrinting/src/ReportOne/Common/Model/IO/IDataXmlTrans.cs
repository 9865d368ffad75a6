/*
 * Moves data manager contents to and from a data XmlElement; each direction takes its source
 * first.
 */
using Kingdee.BOS.NotePrinting.ReportOne.Common.Data;
using System.Xml;

namespace Kingdee.BOS.NotePrinting.ReportOne.Common.Model.IO
{
	public interface IDataXmlTrans
	{
		void ToXml(IR1DataManager dm, XmlElement datasNode);

		void FromXml(XmlElement datasNode, IR1DataManager dm);
	}
}
