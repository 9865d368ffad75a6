/*
 * Models a picture element whose image comes either from a file path or from raw bytes; either
 * route decodes the bytes into a cached Image. It also stores scale, link and printer-mode
 * settings, and keeps a NullOutPut binding next to its main data binding. UpdateFieldInfo resolves
 * that secondary binding against the data manager's field list. ActionControlBindData reports both
 * bindings.
 */
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using Kingdee.BOS.NotePrinting.ZENTEDEX;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Data;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Element;
using Kingdee.BOS.NotePrinting.ReportOne.Common.GUI.Core;
using Kingdee.BOS.NotePrinting.ReportOne.Common.GUI.Property;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Model.IO;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Renderer;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Utils;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Designer.GUI.Property.Provider;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Designer.Renderer;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Engine;
using Kingdee.BOS.Resource;

namespace Kingdee.BOS.NotePrinting.ReportOne.Print.Designer.Element
{
	public class PictureObject : AbstractR1PrintObjectWidthData
	{
		private Image img = null;
		internal NullOutPut NullOutPut;
		public PictureObject()
		{
			NullOutPut = new NullOutPut();
		}

		/// <summary>
		/// Defaults to the no-zoom value of Zoom, stored as an int.
		/// </summary>
		private int scale = Convert.ToInt32(Zoom.ZOOM_NONE);
		private string imageExpression;
		private byte[] imageContent;

		private bool isLink = false;

		public override string GetTypePrompt()
		{
			return "Picture";
		}

		public override string GetIdPrefix()
		{
			return "Picture";
		}

		protected override IReportObjectRenderer CreateRenderer()
		{
			return new PictureRenderer();
		}

		public string getImageExpression()
		{
			return imageExpression;
		}

		/// <summary>
		/// Treats the expression as a file path and reads the whole file into imageContent, then
		/// decodes it through setImageContent. The expression is stored first, so a failed read
		/// still leaves the new path set while the old content remains.
		/// </summary>
		public void setImageExpression(string imageExpression)
		{
			this.imageExpression = imageExpression;
			FileStream inFile = null;
			try
			{
				inFile = File.Open(imageExpression, FileMode.Open, FileAccess.Read, FileShare.Read);
				this.imageContent = new byte[inFile.Length];
				inFile.Read(this.imageContent, 0, this.imageContent.Length);
				setImageContent(imageContent);
			}
			catch (Exception ex)
			{
				// Any IOException, including a missing file, is turned into an Exception with a
				// localized "file is open, try later" message containing the path. Other
				// exceptions are rethrown.
				if (ex is IOException)
				{
					var msg = string.Format(ResManager.
						LoadKDString("文件{0}已经被打开，请稍后再试！",
						"002024030006850", SubSystemType.COSMIC, new object[] {}), imageExpression);
					throw new Exception(msg);
				}
				throw ex;
			}
			finally
			{
				// The file stream is disposed whether the read succeeded or failed.
				if (inFile != null) inFile.Dispose();
			}
		}

		public byte[] getImageContent()
		{
			return imageContent;
		}

		/// <summary>
		/// Null clears the cached image; any other array is decoded immediately, so unreadable
		/// image bytes throw here.
		/// </summary>
		public void setImageContent(byte[] imageBytes)
		{
			imageContent = imageBytes;
			if (imageContent == null)
			{
				img = null;
				return;
			}
			img = Image.FromStream(new MemoryStream(imageBytes));
		}

		/// <summary>
		/// Sets the bytes and the image without decoding, so the caller must pass an image that
		/// matches the bytes.
		/// </summary>
		internal void SetImageContent(byte[] imageBytes, Image image)
		{
			imageContent = imageBytes;
			this.img = image;
		}

		public Image getImage()
		{
			return img;
		}

		public bool isLinked()
		{
			return isLink;
		}

		public void setLinked(bool isLinked)
		{
			this.isLink = isLinked;
		}

		public int getScale()
		{
			return scale;
		}

		public void setScale(int scale)
		{
			this.scale = scale;
		}

		/// <summary>
		/// 打印机模式对象，将是否绘制打印图片保持一致
		/// </summary>
		public bool IsDrawPic { get; set; }

		/// <summary>
		/// 打印机模式对象，将不透明度保持一致
		/// </summary>
		public float PicOpacity { get; set; }

		/// <summary>
		/// 打印机模式对象，将图片Id保持一致
		/// </summary>
		public string PicContent { get; set; }

		/// <summary>
		/// 打印机模式对象，终止打印标志
		/// </summary>
		public bool LastActualPrint { get;  set; }

		internal bool UsedWhiteBackground { get; set; }

		public override string GetType()
		{
			return R1PrintConstant.Node_Picture;
		}

		public override string[] GetPropertyPanelKeys(ICompositeObject co)
		{
			return new String[]{R1PrintPropertyPanelProvider.Picture,
				R1PrintPropertyPanelProvider.NullOutputSetting,
                R1PrintPropertyPanelProvider.Border,
                R1PrintPropertyPanelProvider.ReportObjectCommon};
		}

		public override int ElementType => 1011;

        /// <summary>
        /// Resolves the null-output field against the field list that the data manager returns for
        /// the null-output data source. It returns early when there is no data source name, no
        /// bound field, or the object is not a List&lt;Field&gt;. InitBasetData is called when a
        /// dotted name has no exact match, or when a plain name has no match among fields that have
        /// a parent.
        /// </summary>
        public override void UpdateFieldInfo(IR1DataManager dm)
        {
            base.UpdateFieldInfo(dm);
            if (this.NullOutPut == null) return;
            var dsName = this.NullOutPut.GetDataSource().GetDs();
            var bindFld = this.NullOutPut.GetBindField().GetField();
            if (string.IsNullOrEmpty(dsName) || bindFld == null)
            {
                return;
            }
            var dsObj = dm.GetObject(dsName);
            var fldArray = dsObj as System.Collections.Generic.List<Field>;
            if (fldArray != null)
            {
                if (bindFld.Name.Contains("."))
                {
                    if (!fldArray.Exists(p => p.Name.Equals(bindFld.Name)))
                    {
                        InitBasetData(bindFld, fldArray);
                    }
                }
                else
                {
                    if (!fldArray.Exists((p) =>
                    {
                        return p.ParentField != null && p.Name.Equals(bindFld.Name);
                    }))
                    {
                        InitBasetData(bindFld, fldArray);
                    }
                }
                var bindFldName = bindFld.Name;
                // The first case-insensitive name match whose FieldObject is null replaces the
                // bound field. For data sources whose name contains "workflow.", that field is
                // also flagged for full-name display.
                foreach (var item in fldArray)
                {
                    if (item.Name.Equals(bindFldName, StringComparison.OrdinalIgnoreCase) && item.FieldObject == null)
                    {
                        if (dsName.Contains("workflow."))
                        {
                            item.IsFullNameDisplay = true;
                        }
                        this.NullOutPut.GetBindField().SetField(item);
                        return;
                    }
                }
                // When no match is found, a non-blank name is rebound through Field.ValueOf, and a
                // blank name clears the binding.
                if (!string.IsNullOrWhiteSpace(bindFldName)) this.NullOutPut.GetBindField().SetField(Field.ValueOf(bindFldName));
                else this.NullOutPut.GetBindField().SetField(null);
            }
        }

        /// <summary>
        /// Reports the main binding and then the null-output binding, each with its own data source
        /// name and false as the last argument. Either one is skipped when its field is missing.
        /// </summary>
        internal override void ActionControlBindData(IElement parent, Action<string, string, Field, bool> FieldAction)
        {
            if(GetBindField()!=null && GetBindField().GetField()!=null)
            {
                var name = GetBindField().GetField().Name;
                var ds = GetDataSource().GetDs();
                FieldAction(ds, name, null, false);
            }

            if(this.NullOutPut != null && this.NullOutPut.GetBindField()!=null && this.NullOutPut.GetBindField().GetField()!=null)
            {
                var name = this.NullOutPut.GetBindField().GetField().Name;
                var ds = this.NullOutPut.GetDataSource().GetDs();
                FieldAction(ds, name, null, false);
            }
        }
    }
}
