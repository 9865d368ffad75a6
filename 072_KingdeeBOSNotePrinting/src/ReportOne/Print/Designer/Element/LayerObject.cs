/*
 * Defines a layer in the report designer, stored as a page node and drawn by LayerRenderer. It
 * starts filled in both directions, and these fill flags are not editable; its width always
 * follows the paper, and it has no property panels.
 */
using Kingdee.BOS.NotePrinting.ReportOne.Common;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Element.Properties;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Model.IO;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Renderer;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Designer.Renderer;
using Kingdee.BOS.Resource;

namespace Kingdee.BOS.NotePrinting.ReportOne.Print.Designer.Element
{
	/// <summary> 
	/// 报表设计器的层
	/// </summary>
	public class LayerObject : AbstractR1Page, IRequestFill
	{
		public LayerObject()
		{

		}

		protected override IReportObjectRenderer CreateRenderer()
		{
			return new LayerRenderer();
		}

		public override string GetType()
		{
			return Engine.R1PrintConstant.Node_Page;
		}

		public override string GetIdPrefix()
		{
			return "Layer";
		}

		public override string GetTypePrompt()
		{
			return ResManager.LoadKDString("层", "002024030012223", SubSystemType.BOS);
		}

		public override string[] GetPropertyPanelKeys(ICompositeObject co)
		{
			// Returns null rather than an empty array: a layer has no property panel keys.
			return null;
		}

		public void syncModelWhenResized(ReportModel model)
		{
		}

		public bool isWidthSyncFromPaper()
		{
			// Fixed at true; setWidthSyncFromPaper ignores its argument.
			return true;
		}

		public void setWidthSyncFromPaper(bool bSync)
		{
		}

		public override int ElementType
		{
			get { return 90; }
		}

		/* IRequestFill接口*/
		public bool isInitHFill()
		{
			return true;
		}

		public bool isInitVFill()
		{
			return true;
		}

		public bool isHFillEditable()
		{
			return false;
		}

		public bool isVFillEditable()
		{
			return false;
		}
	}
}
