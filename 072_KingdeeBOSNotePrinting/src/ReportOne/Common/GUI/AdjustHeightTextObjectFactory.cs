/*
 * A factory that creates a new AdjustHeightTextObject on each create() call, and a new
 * AdjustHeightTextXmlTrans bound to itself on each getXmlTrans() call. Instance() lazily creates
 * one shared factory. The constructor is public, though, so separate factories can also exist
 * beside it.
 */
using Kingdee.BOS.NotePrinting.ReportOne.Common.Element;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Element.Factory;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Designer.Element;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Designer.Model.XmlTrans;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Model.XmlTrans;

namespace Kingdee.BOS.NotePrinting.ReportOne.Common.GUI {
	class AdjustHeightTextObjectFactory : IAnObjectFactory {

		private static AdjustHeightTextObjectFactory factory;

		public static AdjustHeightTextObjectFactory Instance() {
			// The shared factory is created on the first call and reused afterwards.
			if(factory == null) {
				factory = new AdjustHeightTextObjectFactory();
			}
			return factory;
		}

		public IReportObject create() {
			return new AdjustHeightTextObject();
		}
		public IObjectXmlTrans getXmlTrans() {
			return new AdjustHeightTextXmlTrans(this);
		}
		public AdjustHeightTextObjectFactory() {
		}
	}
}
