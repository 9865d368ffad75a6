/*
 * Produces a barcode image for one print field. Executing reads the value either from a text
 * expression, which GetTextValue evaluates, or from the field that the original value names in the
 * bound datasource. It renders the value at the widget's size through the barcode setting and
 * stores the PNG bytes as the output value. When the setting asks for automatic sizing with a
 * user-defined stretching ratio, the minimum-module barcode width is measured by the barcode
 * service or a client proxy, then scaled, and it may narrow the widget. The remaining members
 * carry settings, copying and field-value handling for the engine.
 */
using System;
using System.Drawing;
using System.IO;
using System.Web;
using Kingdee.BOS.Core.NotePrint;
using Kingdee.BOS.ServiceHelper.Report;
using Kingdee.BOS.Util;
using Kingdee.BOS.NotePrinting.ZENTEDEX.Style;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Utils;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Common;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Designer.Element;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Engine.Exporter.Impl;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Engine;

namespace Kingdee.BOS.NotePrinting.ReportOne.Print.Engine.Widget
{
    public class PWBarcode : AbstractPrintWidget, IAdjustHeightSupport, IDatasourceSupport, IWidgetFieldOutPut
	{
        public BarcodeObject BarcodeSetting
        {
            get
            {
                return this.barcodeSetting;
            }
            set
            {
                this.barcodeSetting = value;
            }
        }


        public void setDatasource(string ds)
        {
            this._ds = ds;
        }

        public string getDatasource()
        {
            return this._ds;
        }

        public void setOriValue(string value)
        {
            this._oriValue = value;
        }

        public string getOriValue()
        {
            return this._oriValue;
        }

        public void setImage(byte[] content)
        {
            this._imageContent = content;
        }

        public byte[] getImage()
        {
            return this._imageContent;
        }

        public void setScaleType(int scaleType)
        {
			this._scale = 3;
        }

        public int getScaleType()
        {
            return 3;
        }

        public void setOutputValue(object value)
        {
            this._outputValue = value;
        }

		public object getOutputValue()
		{
			return this._outputValue;
		}

		public override IPrintWidget Copy()
		{
			// The copy receives the same image array and the same BarcodeObject references, not
			// new instances; the output value is not copied.
			IPrintWidget printWidget = base.Copy();
			PWBarcode pwbarcode = (PWBarcode)printWidget;
			pwbarcode.setDatasource(this.getDatasource());
			pwbarcode.setOriValue(this.getOriValue());
			pwbarcode.setImage(this.getImage());
			pwbarcode.setScaleType(this.getScaleType());
			pwbarcode.BarcodeSetting = this.barcodeSetting;
			return printWidget;
		}

        protected override void Executing(IWidgetExecuteHelper helper, IPrintWidget outputWidget)
		{
            PWBarcode pwbarcode = (PWBarcode)outputWidget;
			object val = null;
			// With no datasource, the original value is an expression or literal text; with one,
			// it names the field that the data helper resolves for this widget.
			if (string.IsNullOrEmpty(this.getDatasource()))
			{
                val = this.GetTextValue(helper, pwbarcode);
			}
			else
			{
                string datasource = pwbarcode.getDatasource();
                val = base.GetDataHelper(helper, datasource).GetFieldValueHandler(datasource, pwbarcode.getOriValue(), pwbarcode);
			}
            // A null or empty value produces no image, and no output value is set here.
            if (val != null && !string.IsNullOrEmpty(val.ToString()))
			{
                bool isExportRunTime = ((R1PrintEngine.ExecuteHelper)helper).r1PrintEngine.CurrentRuntimeModel.IsExportRunTime;
                if (pwbarcode.BarcodeSetting != null)
                {
                    // The image is drawn one pixel smaller than the widget in each direction.
                    pwbarcode.BarcodeSetting.Width = pwbarcode.Rectangle.Width - 1;
                    pwbarcode.BarcodeSetting.Height = pwbarcode.Rectangle.Height - 1;
                   
                    byte[] outputValue = null;
                    // If loadImage returns null, the output value is set to null and the
                    // auto-width step below is skipped.
                    var image = R1PBarcode_W2V.loadImage(pwbarcode.BarcodeSetting, val, 1, isExportRunTime);
                    if (image != null)
                    {
                        using (var memoryStream = new MemoryStream())
                        {
                            image.Save(memoryStream, System.Drawing.Imaging.ImageFormat.Png);
                            // Save leaves the position at the end, so the stream is rewound before
                            // the whole PNG is read into a buffer of the stream's length.
                            memoryStream.Position = 0;
                            byte[] buffer = new byte[memoryStream.Length];
                            memoryStream.Read(buffer, 0, buffer.Length);
                            outputValue = buffer;
                        }
                    }
                    pwbarcode.setOutputValue(outputValue);
                    if (pwbarcode.barcodeSetting.ModeSizeTpye == "auto" && pwbarcode.barcodeSetting.IsUserDefineStretchingRatio && image != null)
                    {
                        //当自动拉伸已经选择了自定义拉伸比例时，用最小模块来生成条码
                        var barcodeParameter = PWBarcode.GetBarcodeParameter(pwbarcode.barcodeSetting, val);
                        barcodeParameter.ModeSizeTpye = "min";
                        // Every path replaces 0.1 with the measured width multiplied by 4.67.
                        decimal width = 0.1m;
                        if (HttpContext.Current == null)
                        {//设计器中
                            if (isExportRunTime)
                                width = this.CalculateBarcodeWidthByService(barcodeParameter, val) * 4.67m;
                            else
                                width = this.CalculateBarcodeWidthByClient(barcodeParameter, val) * 4.67m;
                        }
                        else
                        {//Web 端
                            width = this.CalculateBarcodeWidthByService(barcodeParameter, val) * 4.67m;
                        }
                        // A missing ratio, or one of zero or less, leaves the measured width
                        // unscaled.
                        if (pwbarcode.barcodeSetting.UserDefinedStretchingRatio > 0)
                            width = width * Convert.ToDecimal(pwbarcode.barcodeSetting.UserDefinedStretchingRatio.Value);
                        // Rectangle.Height / image.Height is taken as a decimal ratio, so the factor
                        // keeps its fraction when the image is taller than the field. The result is used as the
                        // new width, and only applied when smaller than the current width, so the
                        // field never widens.
                        var height = width * ((decimal)pwbarcode.Rectangle.Height / image.Height);
                        // Example: a measured width of 200, a field height of 50 and an image
                        // height of 100 give 200 × 50 / 100 = 100, which replaces a current width
                        // of 150 but not one of 80.
                        if (height < pwbarcode.Rectangle.Width)
                        {
                            pwbarcode.Rectangle = new Rectangle(pwbarcode.Rectangle.Location, new Size((int)height, pwbarcode.Rectangle.Height));
                        }
                    }
                }
			}
		}

        private string GetTextValue(IWidgetExecuteHelper helper, PWBarcode output)
		{
            // Null, empty or whitespace text is returned without evaluation; any other text goes
            // through the function helper, and its result is turned into a string.
            string text = output.getOriValue();
			if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(text))
			{
				return text;
			}
            Function.GetValueFunctionResult functionVal = Function.GetValueFunctionHelper.GetFunctionVal(this,helper, text, true);
			return ObjectUtils.Object2String(functionVal.ResultValue);
		}

        private static BarcodeParameter GetBarcodeParameter(BarcodeObject setting, object text)
        {
            // Copies the encoding, label, size and rotation settings into a service parameter and
            // builds the label font from the style attributes. The style flags are combined, e.g.
            // bold and underline give Bold | Underline; with none set the font is Regular.
            BarcodeParameter barcodeParameter = new BarcodeParameter();
            barcodeParameter.EncodeType = setting.EncodeType;
            barcodeParameter.IsGenerateLabel = setting.IsGenerateLabel;
            StyleAttributes sa = Styles.getSA(setting.GetStyleAttribute());
            FontStyle fontStyle = FontStyle.Regular;
            if (sa.isBold())
            {
                fontStyle = FontStyle.Bold;
            }
            if (sa.isItalic())
            {
                fontStyle |= FontStyle.Italic;
            }
            if (sa.isUnderline())
            {
                fontStyle |= FontStyle.Underline;
            }
            if (sa.isStrikeThrough())
            {
                fontStyle |= FontStyle.Strikeout;
            }
            barcodeParameter.BarcodeFont = new Font(sa.getFontName(), sa.getFontSize(), fontStyle);
            barcodeParameter.LabelLocation = setting.LabelLocation;
            barcodeParameter.DPI = setting.DPI;
            barcodeParameter.ModeSizeTpye = setting.ModeSizeTpye;
            barcodeParameter.NewModeSize = setting.NewModeSize;
            barcodeParameter.ModeSize = setting.ModeSize;
            barcodeParameter.Height = setting.getHeight();
            barcodeParameter.Rotation = setting.Rotation;
            return barcodeParameter;
        }

        private decimal CalculateBarcodeWidthByService(BarcodeParameter barcodeParameter, object outputValue)
        {
            return BarcodeServiceHelper.CalculateBarcodeWidth(barcodeParameter, outputValue);
        }
        private decimal CalculateBarcodeWidthByClient(BarcodeParameter setting, object text)
        {
            // Unlike the service path, a new proxy is created for each call, and the value is
            // passed as a string.
            Kingdee.BOS.ServiceFacade.PelvaRa.Print.NewBarcodeServiceProxy newBarcodeServiceProxy = new Kingdee.BOS.ServiceFacade.PelvaRa.Print.NewBarcodeServiceProxy();
            return newBarcodeServiceProxy.CalculateBarcodeWidth(setting, text.ToString());
        }

        public void setAdjustHeight(bool isAdjustHeight)
        {
            this._isAdjustHeight = isAdjustHeight;
        }

        public bool isAdjustHeight()
        {
            return false;
        }

        public void setMaxHeightToAdjust(int maxHeight)
        {
            this._maxHeightToAdjust = maxHeight;
        }

        public int getMaxHeightToAdjust()
        {
            return this._maxHeightToAdjust;
        }

        public void setRemainContent(bool isRemain)
        {
        }

        public bool isRemainContent()
        {
            return false;
        }

        public override object GetFieldValue(string field)
        {
            // Looks the field up in this widget's own datasource.
            return this.getFieldValue(this.getDatasource(), field);
        }

        public void SetPictureNotAdjustHeight(bool result)
        {
        }
        public bool GetPicturNotAdjustHeight()
        {
            return false;
        }

        public bool GetFieldValueNotNull()
        {
            return this.getFieldValueNotNull;
        }

        public void SetFieldValue(object fieldValue)
        {
            // Both overloads hand the value to SetFieldValueUtil and store the bool it reports
            // back through the callback; GetFieldValueNotNull then returns that bool.
            SetFieldValueUtil.WidgetSetFieldValue(this, fieldValue, delegate(bool x)
            {
                this.getFieldValueNotNull = x;
            });
        }

        public void SetFieldValue(SetFieldValueArg arg)
        {
            SetFieldValueUtil.WidgetSetFieldValue(this, arg, delegate(bool x)
            {
                this.getFieldValueNotNull = x;
            });
        }

        private string _ds;

        private string _oriValue;

        private byte[] _imageContent;

        private int _scale;
        private object _outputValue = null;

        private bool _isAdjustHeight = false;

        private int _maxHeightToAdjust;


        /// <summary>
        /// Executing writes Width and Height into this setting before rendering.
        /// </summary>
        private BarcodeObject barcodeSetting;

        private bool getFieldValueNotNull;
    }
}
