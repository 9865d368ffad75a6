/*
 * Draws a picture element in the designer. draw resolves the style, forces centred alignment, then
 * picks one content source. The source is a bound field's draw string (or a red error text when
 * the field is missing), the element's PicContent string when IsDrawPic is set, the element's own
 * image, or a shared default image. After the dashed marks and border, text goes through the print
 * string renderer, and images go through StyleRender.drawImange with the element's scale.
 */
using System.Drawing;
using Kingdee.BOS.NotePrinting.ZENTEDEX.Style;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Element;
using Kingdee.BOS.NotePrinting.ReportOne.Common.GUI.Core;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Renderer;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Common;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Designer.Element;

namespace Kingdee.BOS.NotePrinting.ReportOne.Print.Designer.Renderer
{
	public class PictureRenderer : AbstractObjectRenderer
	{
		private PictureObject _objPic;

        /// <summary>
        /// Loaded once from an embedded resource of this assembly and shared by every instance; it
        /// is shown for an unbound picture that has no image.
        /// </summary>
        static private Image  DefaultImage = Image.FromStream(System.Reflection.Assembly.GetExecutingAssembly().GetManifestResourceStream("Kingdee.BOS.NotePrinting.logo_k3.gif"));
		
		public override void setReportObject(IReportObject obj)
		{
			_objPic = (PictureObject)obj;
		}
		
		public override void draw(Graphics graphics,
		                 PageContainer c)
		{
            Rectangle rect = new Rectangle(_objPic.getX(), _objPic.getY(), _objPic.getWidth(),
				_objPic.getHeight());
			
			StyleAttributes sa;
            if (_objPic.GetStyleAttribute() == null)
            {
                //打印后的面板需要默认图片的样式
                sa = Styles.getDefaultSA();
            }
            else
            {
                sa = Styles.getSA(_objPic.GetStyleAttribute());
            }

			// Alignment is forced for every picture, overriding whatever the element's style says.
			sa.setHorizontalAlign(HorizontalAlignment.CENTER);
			sa.setVerticalAlign(VerticalAlignment.MIDDLE);

            string drawString = null;
            Image image = null;

            // Bound data wins over any stored image: in this branch image stays null, so the text
            // path below is taken.
            if (_objPic.isBindData())
            {
                if (_objPic.GetBindField().GetField() != null)
                {
                    drawString = _objPic.GetBindField().GetField().ToDrawString();
                }
                else
                {
                    drawString = RendererUtil.ErrorResult;
                    sa.setFontColor(Color.Red);
                }
            }
            else
            {
                if (_objPic.IsDrawPic)
                {
                    drawString = _objPic.PicContent;
                }
                else if (_objPic.getImage() == null)
                {
                    image = DefaultImage;
                }
                else
                {
                    image = _objPic.getImage();
                }
            }
			
			Style style = Styles.getStyle(sa);
			
            RendererUtil.drawDashBorder(graphics, rect);
			drawBorder(graphics, rect, style);
			
			if (image == null)
			{
                R1PrintStringRender render = R1PrintStringRender.GetKeepClipInstance();
                render.DrawText(graphics, rect, drawString, style, drawString);
			}
			else
			{
                Ctrl.Print.UI.View.StyleRender.drawImange(image, rect, style, _objPic.getScale(), graphics);
			}
		}
	}
}
