/*
 * Reports maximum, minimum and preferred sizes and accepts its bounds as x, y, width and height.
 */
using System.Drawing;

namespace Kingdee.BOS.NotePrinting.ReportOne.Form.Engine.X.Common.XYGrid
{
	/// <summary>
	/// 任意坐标内容对象
	/// </summary>
	
	public interface IXYBean
	{
		Size getMaxBeanSize();

		Size getMinBeanSize();

		Size getPrefBeanSize();

        void setBeanBounds(int x, int y, int width, int height);
	}
}
