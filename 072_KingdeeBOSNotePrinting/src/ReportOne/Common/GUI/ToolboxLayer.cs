/*
 * Toolbox entry that creates layer objects. It is registered under the key "layer" with a
 * localized tooltip and no icon. Its factory makes a LayerObject styled with the default style
 * attributes and supplies a LayerXmlTrans bound to that factory for XML transfer.
 */
using Kingdee.BOS.NotePrinting.ZENTEDEX.Style;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Element;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Element.Factory;
using Kingdee.BOS.NotePrinting.ReportOne.Common.GUI.Toolbox;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Model.XmlTrans;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Designer.Element;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Designer.Model.XmlTrans;
using Kingdee.BOS.Resource;
using System.Drawing;

namespace Kingdee.BOS.NotePrinting.ReportOne.Common.GUI
{
	public class ToolboxLayer : AbstractToolboxItem
	{
		private class LayerFactory : IAnObjectFactory
		{
			public IReportObject create()
			{
				LayerObject obj = new LayerObject();
				obj.SetStyleAttribute(Styles.getDefaultSA());
				return obj;
			}

			public IObjectXmlTrans getXmlTrans()
			{
				return new LayerXmlTrans(this);
			}
		}

		protected override string getDefaultKey()
		{
			return "layer";
		}

		protected override Icon getButtonIcon()
		{
			return null;
		}

		protected override string getButtonTooltips()
		{
			return ResManager.LoadKDString("层", "002024030012223", SubSystemType.FORM);
		}

		protected override IAnObjectFactory createAnObjectFactory()
		{
			// Each call returns a new factory instance; the factory holds no state of its own.
			return new LayerFactory();
		}
	}
}
