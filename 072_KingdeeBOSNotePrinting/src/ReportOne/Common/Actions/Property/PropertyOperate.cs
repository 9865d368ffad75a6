/*
 * Opens a modal property dialog for the selected element paths, built from the panels the
 * container's provider returns for them. With several paths selected only panels that apply to a
 * group are kept. On OK an undo state is stored, each panel writes its values to the elements,
 * selection listeners are told and the model is marked dirty. The page is laid out again and
 * repainted however the dialog closes, and true is returned whenever a dialog was shown.
 */
using Kingdee.BOS.NotePrinting.ReportOne.Common.Actions.Operate;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Element;
using Kingdee.BOS.NotePrinting.ReportOne.Common.GUI.Core;
using Kingdee.BOS.NotePrinting.ReportOne.Common.GUI.Property;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Designer.GUI.Property;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Designer.GUI.Property.Grid.RowCol;
using System.Linq;
using System.Windows.Forms;
using Kingdee.BOS.NotePrinting.ReportOne.Common.GUI;
using Kingdee.BOS.Resource;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Designer.GUI;

namespace Kingdee.BOS.NotePrinting.ReportOne.Common.Actions.Property
{
	public class PropertyOperate : AbstractOperation
	{
		public bool ShowPropertyDialog(ElementPath[] eps)
		{
			PropertyDialog dialog = new PropertyDialog();
		 
			IPropertyPanel[] panels = getCore().getPropertyPanelProvider().getPanels(eps);

			// No panels means nothing to edit, so no dialog is shown and false is returned.
			if(panels==null || panels.Length==0)return false;

			if(eps!=null &&  (eps.Length>1))
			{
				// For a multi-selection only style, border, row and common panels survive; if none
				// survive, the check below returns false without showing the dialog.
				panels = panels.Where( p => p is PanelStyle || p is PanelBorder || p is PanelLGridRow || p is PanelElementCommon || p is PanelObjectCommon
				                              || p is PanelDGridRow).ToArray();
			}
			if(panels==null || panels.Length==0)return false;
			
			dialog.addPanels(getCore(), panels, eps);


			InitTitle(dialog, eps);

			DialogResult res = dialog.ShowDialog();
			if(res == DialogResult.OK)
			{
                
                // The undo state is stored before any panel writes, so undo restores the values
                // from before the dialog.
                this.getCore().StoreUndoState(ResManager.LoadKDString("属性设置", "002024030006634", SubSystemType.KD));
				foreach(IPropertyPanel panel in panels)
				{
					panel.updateElementValue(eps);
				}
				getCore().FireSelectedChanged(eps);
				this.getCore().GetModel().IsDirty = true;
			}
			
			// Layout and repaint run on Cancel too.
			getCore().GetModel().Page.layout();
			getCore().Invalidate();
			
			return true;
		}
		
		
		private static void InitTitle(System.Windows.Forms.Form dialogForm,ElementPath[] eps)
		{
			System.Text.StringBuilder sb=new System.Text.StringBuilder( ResManager.LoadKDString("属性设置 - ", "002024030006637", SubSystemType.KD));
			// One path gives a title ending in that element's id; any other count, including zero,
			// gets the localized multi-target label.
			if(eps.Length==1)
			{
				IElement e=(IElement)eps[0].getLastPathComponent();
				sb.Append(e.GetId());
			}
			else
			{
				sb.Append(ResManager.LoadKDString("多选目标", "002024030006640", SubSystemType.KD));
			}


			dialogForm.Text=sb.ToString();
		}
		
		public override bool Operate()
		{
			ElementPath[] selectedEps = GetSelecteds();
			return ShowPropertyDialog(selectedEps);
		}

		public override void SetCore(PageContainer core)
		{
			base.SetCore(core);
		}
		
		public override bool IsValid()
		{
			ElementPath selectedEp = GetSelected();
			// Invalid when nothing is selected, since GetSelected returns null then.
			if( selectedEp == null || selectedEp.getLastPathComponent() is Print.Designer.Element.R1PrintPage)
			{
				return false;
			}

			return true;
		}
		
		public override bool IsNeedShowUI()
		{
			return true;
		}
	}
}
