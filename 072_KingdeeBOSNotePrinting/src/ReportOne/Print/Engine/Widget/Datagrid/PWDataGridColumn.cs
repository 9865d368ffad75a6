/*
 * A data grid column print widget that carries only a width. It cannot be executed on its own, and
 * copying it puts the width onto the base copy.
 */
using System;

namespace Kingdee.BOS.NotePrinting.ReportOne.Print.Engine.Widget.Datagrid
{
	public class PWDataGridColumn : AbstractPrintWidget
	{
		private int _width;

		public void setWidth(int w){
			this._width = w;
		}

		public int getWidth(){
			return _width;
		}

		/// <summary>
		/// Always throws, with a localized message loaded from resources.
		/// </summary>
		public override IPrintWidget Execute(IWidgetExecuteHelper helper){
			throw new Exception(Kingdee.BOS.Resource.ResManager.LoadKDString("不支持的方法", "002024030007198", Kingdee.BOS.Resource.SubSystemType.NOTEPRINT));
		}

		protected override void Executing(IWidgetExecuteHelper helper, IPrintWidget outputWidget){
		}

		public override IPrintWidget Copy(){
			PWDataGridColumn other = (PWDataGridColumn) base.Copy();
			other._width = this._width;
			return other;
		}
	}
}
