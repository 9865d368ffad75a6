/*
 * Style command plus helpers that compute the full effective style of selected elements.
 * ShowStyleDialog returns true without further work, so Operate and IsValid report success
 * whatever is selected. MixFullSa takes each path's style, asking a composite root report to mix
 * the sub-element's style and otherwise using the element's own, mixes the collected styles,
 * merges the result with Styles.getDefaultSA() and converts the shared result back to
 * StyleAttributes.
 */
using Kingdee.BOS.NotePrinting.ZENTEDEX.Style;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Actions.Operate;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Element;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Model.IO;
using System.Collections;

namespace Kingdee.BOS.NotePrinting.ReportOne.Common.Actions
{
	/// <summary>
	/// Description of StyleOperate.
	/// </summary>
	public class StyleOperate : AbstractOperation
	{
	    public bool ShowStyleDialog(ElementPath[] eps)
		{
			return true;
		}

        public override bool Operate()
		{
			ElementPath[] selectedEps = GetSelecteds();
            return ShowStyleDialog( selectedEps);
		}

		public override bool IsValid()
		{
			return true;
		}
		
		public override bool IsNeedShowUI()
		{
			return true;
		}
		
		/// <summary>
		/// 全集，不是静态样式，是完整样式
		/// </summary>
		/// <param name="eps"></param>
		/// <returns></returns>
		public static StyleAttributes MixFullSa(ElementPath[] eps)
		{
			ArrayList list = new ArrayList();
			
			
			for (int i = 0; i < eps.Length; i++) {
				// Each path's root is cast to IReportObject and its last component to IElement; a
				// component of another type throws InvalidCastException.
				IReportObject report=(IReportObject)eps[i].getRootPathComponent();
                IElement ele=(IElement)eps[i].getLastPathComponent();
                
                StyleAttributes tmp = null;

				if(report is ICompositeObject)
				{
					tmp=((ICompositeObject)report).mixSubElementStyle(ele);
				}
				else
				{
					tmp= ele.GetStyleAttribute();
				}
				
				// Null styles are skipped, so mixSA may receive an empty array when no element
				// yields a style.
				if (tmp != null) {
					list.Add(tmp);
				}
			}
			
			
			StyleAttributes staticSa= Styles.mixSA((StyleAttributes[])list.ToArray(typeof(StyleAttributes)));
			
			ShareStyleAttributes shareSa=Styles.mergeSSA(new StyleAttributes[]{staticSa,Styles.getDefaultSA()});
			
			return Styles.getSA(shareSa);
		}

		/// <summary>
		/// Single-path form with the same steps as the array overload, so its result matches
		/// MixFullSa called with a one-element array.
		/// </summary>
		public static StyleAttributes MixFullSa(ElementPath ep)
	    {
	        
	        ArrayList list = new ArrayList();
	        IReportObject report=(IReportObject)ep.getRootPathComponent();
                IElement ele=(IElement)ep.getLastPathComponent();
                
                StyleAttributes tmp = null;
                
                if(report is ICompositeObject)
				{
					tmp=((ICompositeObject)report).mixSubElementStyle(ele);
				}
				else
				{
					tmp= ele.GetStyleAttribute();
				}
				
				if (tmp != null) {
					list.Add(tmp);
				}
				
			StyleAttributes staticSa= Styles.mixSA((StyleAttributes[])list.ToArray(typeof(StyleAttributes)));
			
			ShareStyleAttributes shareSa=Styles.mergeSSA(new StyleAttributes[]{staticSa,Styles.getDefaultSA()});
			
			return Styles.getSA(shareSa);
	    }

	}
}
