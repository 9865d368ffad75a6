/*
 * Builds a PWPicture print widget from a design-time picture. ImportSpecial picks the image
 * source: a bound field, a linked expression, or embedded bytes. For embedded bytes, it decodes
 * them once per design id into the importer's static resources and records that id as the widget's
 * key. It then copies the watermark, scaling, background and null-output settings.
 */
using System;
using Kingdee.BOS.NotePrinting.Resources;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Element;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Designer.Element;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Engine.Widget;
using Kingdee.BOS.Log;
using Kingdee.BOS.Util;
using Kingdee.BOS.Core.DynamicForm.PlugIn;

namespace Kingdee.BOS.NotePrinting.ReportOne.Print.Engine.Importer.Impl
{
	/// <summary>
	/// 图片
	/// </summary>
	public class R1PPicture_D2W : AR1PNode_D2W
	{
		protected override IPrintWidget CreateWidget(IReportObject node)
		{
			return new PWPicture();
		}

		protected override void ImportSpecial(IReportObject design, IPrintWidget widget, DynamicFormViewPlugInProxy eventProxy)
		{
			PictureObject designImg = (PictureObject)design;
			PWPicture widgetImg = (PWPicture)widget;

			// Binding is used only when a field is actually present; a bound picture with no field
			// falls through to the linked or embedded branch.
			if (designImg.isBindData() && designImg.GetBindField().GetField() != null)
			{
				widgetImg.setDatasource(designImg.GetDataSource().GetDs());
				widgetImg.setOriValue(designImg.GetBindField().GetField().Name);
			}
			else
			{
				if (designImg.isLinked())
				{
					// A linked picture stores its image expression as its original value.
					widgetImg.setOriValue(designImg.getImageExpression());
				}
				else
				{
					//将静态的图片塞入全局静态资源中
					if (designImg.getImageContent() != null && designImg.getImageContent().Length > 0)
					{
						// The design id is the cache key, so pictures that share an id share one
						// decoded image.
						string designDataStr = designImg.GetId();
						if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(designDataStr) && GetImporter() != null && GetImporter().StaticRes != null)
						{
							R1PrintD2WImporter importer2 = GetImporter();
							var rs = importer2.StaticRes;
							// The bytes are decoded only the first time an id is seen; later
							// pictures with that id just take the key.
							if (!rs.DesignImageContainsKey(designDataStr))
							{
								System.Drawing.Image image = null;
								try
								{
									// Only ArgumentException is caught. It is logged, and the
									// image then stays null, so no resource is stored and no key
									// is set.
									image = System.Drawing.Image.FromStream(new System.IO.MemoryStream(designImg.getImageContent()));
								}
								catch(System.ArgumentException ex)
								{
									Logger.Error("NotePrint.R1PPicture_W2V.loadImage", "流转换为图片异常", ex);
								}
								if (image != null)
								{
									rs.SetDesignImage(designDataStr, image);
									widgetImg.StaticResKey = designDataStr;
								}
							}
							else
							{
								widgetImg.StaticResKey = designDataStr;
							}
						}
					}
					// The raw bytes are set on the widget whether or not they were cached.
					widgetImg.setImage(designImg.getImageContent());
				}
			}

			//图片水印
			if (designImg.IsDrawPic)
			{
				// The watermark settings are copied only when the design asks for it; otherwise
				// the widget keeps its own values.
				widgetImg.IsDrawPic = true;
				widgetImg.PicOpacity = designImg.PicOpacity;
				widgetImg.PicContent = designImg.PicContent;
			}

			widgetImg.setScaleType(designImg.getScale());
			widgetImg.LastActualPrint = designImg.LastActualPrint;

			widgetImg.UsedWhiteBackground = designImg.UsedWhiteBackground;
			
			// For null output, a bound field takes precedence over text. If there is neither a
			// field nor any text, nothing is set.
			if (designImg.NullOutPut != null)
			{
				if (designImg.NullOutPut.GetBindField().GetField() != null)
				{
					widgetImg.NullOutputDs = designImg.NullOutPut.GetDataSource().GetDs();
					widgetImg.NullOutputField = designImg.NullOutPut.GetBindField().GetField().Name;
				}
				else if(!String.IsNullOrEmpty(designImg.NullOutPut.Text))
				{
					widgetImg.NullOutPutText = designImg.NullOutPut.Text;
				}
			}
		}
	}
}
