/*
 * A toolbox item that holds a settable element key and always returns the shared
 * AdjustHeightTextObjectFactory, which builds the elements it places.
 */
using Kingdee.BOS.NotePrinting.ReportOne.Common.Element.Factory;
using Kingdee.BOS.NotePrinting.ReportOne.Common.GUI.Toolbox;

namespace Kingdee.BOS.NotePrinting.ReportOne.Common.GUI {
	class AdjustHeightTextControlItem:IToolboxItem {

		private string elementKey;
	
		public void setKey(string key) {
			elementKey = key;
		}

		public string getKey() {
			return elementKey;
		}
		public IAnObjectFactory getAnObjectFactory() {
			return AdjustHeightTextObjectFactory.Instance();
		}
		public AdjustHeightTextControlItem() {
		}
	}
}
