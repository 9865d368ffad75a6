/*
 * Serializes a ReportModel or selection model to XmlElement, using a settable translator chain and
 * data translator.
 */
using System.Collections;
using System.Xml;

namespace Kingdee.BOS.NotePrinting.ReportOne.Common.Model.IO
{
	public interface IR1XmlWriter
	{
		void setXmlTransChain(IList list);

		XmlElement toXml(ReportModel model, IDataXmlTrans dataXmlTrans);

        XmlElement selectionToXml(ReportSelectionModel selectionModel);
	}
}
