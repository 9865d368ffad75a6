/*
 * Base of the leaf painters. Its constructor calls the virtual UpdateView, so each subclass
 * override picks its view during construction, before the subclass constructor body runs. Hit
 * testing returns false, the editor hooks do nothing and no XML translator is created.
 */
using Kingdee.BOS.NotePrinting.Ctrl.Print.UI.View;

namespace Kingdee.BOS.NotePrinting.Ctrl.Print.UI.Component
{
    public class PainterCell : BasicPainter
    {
        public PainterCell()
        {
            UpdateView();
        }

        /**
	 * 判断坐标是否在本对象范围内
	 * @param point
	 * @return
	 */
        public virtual bool isMouseSelected(System.Drawing.Point point)
        {
            return false;
        }

        /**
	 * 激活编辑state
	 */
        public virtual void activedEditor()
        {
        }

        /**
	 * 销毁编辑state
	 *
	 */
        public virtual void destroyedEditor()
        {
        }

        public override void UpdateView()
        {
        }

        public override Kingdee.BOS.NotePrinting.Ctrl.Print.Config.IXmlTranslate CreateXmlTrans()
        {
            return null;
        }


    }
}
