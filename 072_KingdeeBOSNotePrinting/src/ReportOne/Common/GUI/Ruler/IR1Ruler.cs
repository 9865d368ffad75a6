namespace Kingdee.BOS.NotePrinting.ReportOne.Common.GUI.Ruler
{
	public interface IR1Ruler
	{
		/// <summary>
		/// 返回公用组件标尺控件自身
		/// </summary>
		RulerPanel getCtrl();

		/// <summary>
		/// 滚动条的偏移
		/// </summary>
		void setScrollOffset(int pixel);

		/// <summary>
		/// 0刻度对于标尺的偏移
		/// </summary>
		void setZeroOffset(int pixel);
		
		/// <summary>
		/// 标尺标志位置
		/// </summary>
		void setMarkPosition(RulerMark pos);
		
		/// <summary>
		/// 绘制刻度
		/// </summary>
		void drawGraduation(System.Drawing.Graphics g);

		/// <summary>
		/// Scale and drawing parameters that drawGraduation uses.
		/// </summary>
		void setPixelPerUnit(float rate);

		void setDrawingTenUnit(int ten);

		void setDrawingRotation(int rotation);
	}
}
