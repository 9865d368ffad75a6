using System.Drawing;
using System.Windows.Forms;

namespace Kingdee.BOS.NotePrinting.ReportOne.Common.GUI.Ruler
{
    /// <summary>
    /// Holds ruler state and the panel it is drawn on; subclasses draw the scale in drawGraduation.
    /// </summary>
    public abstract class AbstractRuler : IR1Ruler
    {
        private RulerPanel _ctrl; // 标尺控件
        private int _zeroOffset = 0; // 0位置相对于标尺刻度起始点（0点）的偏移量。它主要用于标尺组件的定位。
        private int _scrollOffset = 0; // 标尺刻度值的滚动偏移量
        private int _zeroOfmark = 0; // 标尺坐标系的0点，该0点相对于标尺刻度起始点（0点）的偏移量 
        private RulerMark _markPosition = null; // 标记位置
        private float _pixelPerUnit = 1f; // 标尺中每COMPONENT_UNIT占的点数（pixel）
        private int _drawingTenUnit = 1; // 标尺中每十个COMPONENT_UNIT所在的COMPONENT_UNIT数
        private int _rotation = 0; // 标尺刻度旋转的角度

        public AbstractRuler()
        {
            _ctrl = new RulerPanel();
            _ctrl.Font = new Font("Arial", 8);
            // Every repaint of the panel redraws the scale.
            _ctrl.Paint += new PaintEventHandler(_ctrl_Paint);
        }

        /// <summary>
        /// 获得标尺对象的Ctrl
        /// </summary>
        /// <returns>RulerPanel</returns>
        public RulerPanel getCtrl()
        {
            return _ctrl;
        }

        private void _ctrl_Paint(object sender, PaintEventArgs e)
        {
            drawGraduation(e.Graphics);
        }
        /// <summary>
        /// 设置标尺刻度值的滚动偏移量
        /// </summary>
        /// <param name="pixel">标尺刻度值的滚动偏移量</param>
        public void setScrollOffset(int pixel)
        {
            // Does not repaint; the new offset shows on the next paint.
            _scrollOffset = pixel;
        }
        /// <summary>
        /// 获得标尺刻度值的滚动偏移量
        /// </summary>
        /// <returns>int</returns>
        protected int getScrollOffset()
        {
            return _scrollOffset;
        }

        /// <summary>
        /// 设置0位置相对于标尺刻度起始点（0点）的偏移量
        /// </summary>
        /// <param name="pixel">0偏移量</param>
        public void setZeroOffset(int pixel)
        {
            _zeroOffset = pixel;
        }
        /// <summary>
        /// 获得0位置相对于标尺刻度起始点（0点）的偏移量
        /// </summary>
        /// <returns> int >=0 0偏移量</returns>
        protected int getZeroOffset()
        {
            return _zeroOffset;
        }

        /// <summary>
        /// 设置标尺坐标系的0点的偏移量
        /// </summary>
        /// <param name="pixel">标尺坐标系的0点相对于标尺刻度起始点（0点）的偏移量 </param>
        public void setZeroOfmark(int pixel)
        {
            // Unlike the scroll and zero offsets, setting this value repaints at once.
            _zeroOfmark = pixel;
            //执行重绘
            getCtrl().Refresh();
        }

        /// <summary>
        /// 获得标尺坐标系的0点偏移量
        /// </summary>
        /// <returns> int > 0 标尺坐标系的0点相对于标尺刻度起始点（0点）的偏移量 </returns>
        protected int getZeroOfmark()
        {
            return _zeroOfmark;
        }

        /// <summary>
        /// 设置标记位置
        /// </summary>
        /// <param name="pos">标记位置</param>
        public void setMarkPosition(RulerMark pos)
        {
            _markPosition = pos;
            //执行重绘
            getCtrl().Refresh();
        }
        /// <summary>
        /// 获得标记位置
        /// </summary>
        /// <returns> RulerMark 标记位置</returns>
        protected RulerMark getMarkPosition()
        {
            return _markPosition;
        }

        /// <summary>
        /// 设置每COMPONENT_UNIT的像素数
        /// </summary>
        /// <param name="rate">点/每COMPONENT_UNIT</param>
        public void setPixelPerUnit(float rate)
        {
            // Must be nonzero: pixelToUnit divides by this value.
            _pixelPerUnit = rate;
        }

        /// <summary>
        /// 获得每COMPONENT_UNIT的像素数
        /// </summary>
        /// <returns> float </returns>
        protected float getPixelPerUnit()
        {
            return _pixelPerUnit;
        }

        /// <summary>
        /// 设置标尺中每十个COMPONENT_UNIT所在的COMPONENT_UNIT数
        /// </summary>
        /// <param name="ten">标尺中每十个COMPONENT_UNIT所在的COMPONENT_UNIT数</param>
        public void setDrawingTenUnit(int ten)
        {
            _drawingTenUnit = ten;
        }
        /// <summary>
        /// 获得标尺中每十个COMPONENT_UNIT所在的COMPONENT_UNIT数
        /// </summary>
        /// <returns> 标尺中每十个COMPONENT_UNIT所在的COMPONENT_UNIT数 </returns>
        protected int getDrawingTenUnit()
        {
            return _drawingTenUnit;
        }

        /// <summary>
        /// 将pixel数化为COMPONENT_UNIT数
        /// </summary>
        /// <param name="pixel">int数，输入要转换的pixel数</param>
        /// <returns> float</returns>
        protected float pixelToUnit(int pixel)
        {
            // Example: 50 pixels at 2.5 pixels per unit gives 20 units.
            return pixel / getPixelPerUnit();
        }

        /// <summary>
        /// 将unit数化为pixel数
        /// </summary>
        /// <param name="unit">float数，输入要转换的COMPONENT_UNIT数</param>
        /// <returns> int</returns>
        protected int unitToPixel(float unit)
        {
            // Rounds to the nearest pixel for positive values: 3 units at 2.5 gives 7.5 plus 0.5,
            // truncated to 8.
            return (int)(unit * getPixelPerUnit() + 0.5);
        }

        /// <summary>
        /// 设置刻度旋转的角度
        /// </summary>
        /// <param name="rotation">int，刻度旋转的角度</param>
        public void setDrawingRotation(int rotation)
        {
            // Stored only; drawGraduation in HRuler does not read it.
            _rotation = rotation;
        }
        /// <summary>
        /// 获得刻度旋转的角度
        /// </summary>
        /// <returns> int</returns>
        protected int getDrawingRotation()
        {
            return _rotation;
        }

        /// <summary>
        /// 绘制标尺
        /// </summary>
        /// <param name="g">标尺显示容器</param>
        public virtual void drawGraduation(Graphics g)
        {
        }
    }
}
