/*
 * Sets up a ruler panel and a page container. A horizontal ruler, placed inside its own panel, and
 * a vertical ruler are added to one container panel, and both rulers start counting from the page
 * container's paper position. The title and the page container are plain get/set state.
 */
using Kingdee.BOS.NotePrinting.Ctrl.Common;
using Kingdee.BOS.NotePrinting.ReportOne.Common.GUI.Ruler;

namespace Kingdee.BOS.NotePrinting.ReportOne.Common.GUI.Core
{
	public class ComboPanel : IReportUI
	{
		private KDPanel _panel;

		private KDPanel _panContainRuler;

		private PageContainer _pageContainer;

		private IR1Ruler _hRuler;

		private IR1Ruler _vRuler;

		private string _title;

		private ReportModel _model;

		public static readonly string PROPERTY_TITLE = "title";

		public PageContainer CurrentPageContainer
		{
			get
			{
				return _pageContainer;
			}
			set
			{
				_pageContainer = value;
			}
		}

		public ReportModel getModel()
		{
			return _model;
		}

		public void setTitle(string title)
		{
			_title = title;
		}

		public string getTitle()
		{
			return _title;
		}

		public ComboPanel()
		{
			InitComponent();
		}

		public KDPanel GetPanel()
		{
			return null;
		}

		private void InitComponent()
		{
			_panContainRuler = new KDPanel();
			_pageContainer = new PageContainer();
			_hRuler = new HRuler();
			_vRuler = new VRuler();
			// The zero offsets come from the paper's X and Y, so the 0 mark of each ruler lines up
			// with the paper's edge rather than the container's edge.
			_hRuler.setZeroOffset(_pageContainer.GetPaperPosition().X);
			_vRuler.setZeroOffset(_pageContainer.GetPaperPosition().Y);
			// The horizontal ruler goes into its own panel, which is added to _panContainRuler
			// together with the vertical ruler.
			KDPanel kDPanel = new KDPanel();
			kDPanel.Controls.Add(_hRuler.getCtrl());
			_panContainRuler.Controls.Add(kDPanel);
			_panContainRuler.Controls.Add(_vRuler.getCtrl());
		}
	}
}
