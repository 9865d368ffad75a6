/*
 * A barcode element that is either bound to a single field or driven by the formula text in Text.
 * It keeps layout and encoding settings as plain state: label position, encode type, alignment,
 * size, scale, rotation, DPI and module size, plus a DataMatrixSetting created in the constructor.
 * Drawing goes through BarcodeRenderer, and getImage builds an image of the current text through
 * R1PBarcode_W2V. ActionControlBindData reports which data-set fields the element depends on.
 */
using Kingdee.BOS.NotePrinting.ReportOne.Common.GUI.Editor;
using Kingdee.BOS.NotePrinting.ReportOne.Common.GUI.Property;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Model.IO;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Renderer;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Designer.GUI.FormulaTree;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Designer.GUI.Property.Provider;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Designer.Renderer;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Engine;
using System;
using System.Drawing;
using System.IO;
using Kingdee.BOS.NotePrinting;
using Kingdee.BOS.NotePrinting.ReportOne.Common;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Element;
using Kingdee.BOS.Core.NotePrint;
using System.Drawing.Imaging;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Engine.Exporter.Impl;
using System.Windows.Forms;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Data;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Engine.Function;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Element.Grid.CellValue;
using Kingdee.BOS.Util;

namespace Kingdee.BOS.NotePrinting.ReportOne.Print.Designer.Element
{
    public class BarcodeObject : AbstractR1PrintObjectWidthData
    {
        /// <summary>
        /// Zoom modes for scale; a new barcode starts in ZOOM_SCALE.
        /// </summary>
        public const int ZOOM_NONE = 0;
        public const int ZOOM_SCALE = 3;
        private byte[] imageContent;
        private string labelLocation;
        private string encodeType;

        /// <summary>
        /// Holds the last image built by getImage; each call replaces it.
        /// </summary>
        private Image img = null;

        private bool isGenerateLabel;

        private int scale = ZOOM_SCALE;

        private int width;

        private int height;

        #region 流水号条形码属性

        /// <summary>
        /// Text feeds both getImage and the formula parsing in ActionControlBindData when no field
        /// is bound.
        /// </summary>
        private string text;
        private bool isNewType;
        private int rotation;//流水号条形码旋转角度
        private int dpi;//流水号条形码DPI
        private string modeSizeTpye;//流水号条形码模块尺寸类型（普码：get ，更小：small）
        private double newModeSize;//流水号条形码更小模块尺寸单位
        private long modeSize;//流水号条形码编码规范
        private string barcodeAlign = "center";//条码内容位置
        /// <summary>
        /// This class does not derive from AbstractTextObject, so it keeps its own copy of the
        /// dynamic field key.
        /// </summary>
        protected string dynamicFieldKey = "";
        #endregion

        public BarcodeObject()
        {
            // Created here so DataMatrix is not null on a new instance, though the public setter
            // can replace it with anything.
            DataMatrix = new DataMatrixSetting();
        }

        public string LabelLocation
        {
            get { return labelLocation; }
            set { this.labelLocation = value; }
        }

        public string EncodeType
        {
            get { return encodeType; }
            set { this.encodeType = value; }
        }

        public string BarcodeAlign
        {
            get { return barcodeAlign; }
            set { barcodeAlign = value; }
        }

        public bool IsGenerateLabel
        {
            get { return isGenerateLabel; }
            set { this.isGenerateLabel = value; }
        }

        public int Width
        {
            get { return width; }
            set { width = value; }
        }

        public int Height
        {
            get { return height; }
            set { height = value; }
        }

        public string Text
        {
            get { return text; }
            set { text = value; }
        }

        public void SetDynamicKey(string key)
        {
            dynamicFieldKey = key;
        }

        public string GetDynamicKey()
        {
            return dynamicFieldKey;
        }

        public bool IsNewType
        {
            get { return isNewType; }
            set { isNewType = value; }
        }
        /// <summary>
        /// 流水号条形码旋转角度
        /// </summary>
        public int Rotation
        {
            get { return rotation; }
            set { rotation = value; }
        }

        /// <summary>
        /// 流水号条形码DPI
        /// </summary>
        public int DPI
        {
            get { return dpi; }
            set { dpi = value; }
        }

        /// <summary>
        /// 流水号条形码模块尺寸类型（普码：get ，更小：small）
        /// </summary>
        public string ModeSizeTpye
        {
            get { return modeSizeTpye; }
            set { modeSizeTpye = value; }
        }
        /// <summary>
        /// 流水号条形码更小模块尺寸单位
        /// </summary>
        public double NewModeSize
        {
            get { return newModeSize; }
            set { newModeSize = value; }
        }

        /// <summary>
        /// 流水号条形码编码规范
        /// </summary>
        public long ModeSize
        {
            get { return modeSize; }
            set { modeSize = value; }
        }

        public override string GetTypePrompt()
        {
            return "Barcode";
        }

        public override string GetIdPrefix()
        {
            return "Barcode";
        }

        protected override IReportObjectRenderer CreateRenderer()
        {
            return new BarcodeRenderer();
        }

        public byte[] getImageContent()
        {
            return imageContent;
        }

        public Image getImage()
        {
            byte[] bytes = null;
            // The element itself and its Text are passed to the barcode loader; a null image makes
            // this method return null.
            Image image = R1PBarcode_W2V.loadImage(this,Text,2,false);
            if (image != null)
            {
                using (MemoryStream memoryStream = new MemoryStream())
                {
                    // The rendered image is written out as PNG bytes and read back into a new
                    // Image, so the cached result is a PNG-decoded copy and a different object
                    // from the one the loader returned.
                    image.Save(memoryStream, ImageFormat.Png);
                    memoryStream.Position = 0;
                    byte[] pReadByte = new byte[memoryStream.Length];
                    memoryStream.Read(pReadByte, 0, pReadByte.Length);
                    bytes = pReadByte;
                    img = Image.FromStream(new MemoryStream(bytes));
                }
                return img;
            }
            return null;
        }
        /// <summary>
        /// A plain flag that this class does not tie to the ratio below; setting one does not
        /// change the other.
        /// </summary>
        bool isUserDefineStretchingRatio = false;
        /// <summary>
        /// 是否设置了自定义拉伸系数
        /// </summary>
        public bool IsUserDefineStretchingRatio { get => isUserDefineStretchingRatio; set => isUserDefineStretchingRatio = value; }
        float? userDefinedStretchingRatio;
        /// <summary>
        /// 自定义拉伸系数
        /// </summary>
        public float? UserDefinedStretchingRatio { get => userDefinedStretchingRatio; set => userDefinedStretchingRatio = value; }
        public int getScale()
        {
            return scale;
        }

        public void setScale(int scale)
        {
            this.scale = scale;
        }
        #region panel

        /// <summary>
        /// The type key comes from R1PrintConstant, while the prompt and id prefix are the literal
        /// Barcode.
        /// </summary>
        public override string GetType()
        {
            return R1PrintConstant.Node_Barcode;
        }

        /// <summary>
        /// Property panels shown for this element, in this order: barcode, barcode settings,
        /// border, common object settings.
        /// </summary>
        public override string[] GetPropertyPanelKeys(ICompositeObject co)
        {
            return new[]
             {
                R1PrintPropertyPanelProvider.Barcode,
                R1PrintPropertyPanelProvider.BarcodeSetting,
                R1PrintPropertyPanelProvider.Border,
                R1PrintPropertyPanelProvider.ReportObjectCommon
            };
        }

        #endregion

        #region IElement

        public override int ElementType
        {
            get { return 1011; }
        }

        #endregion

        #region 数据矩阵码

        /// <summary>
        /// 流水号条形码参数集合
        /// </summary>
        public DataMatrixSetting DataMatrix { get; set; }
        #endregion
        /// <summary>
        /// Reports each data-set field this barcode depends on through FieldAction, always with
        /// false as the last argument.
        /// </summary>
        internal override void ActionControlBindData(IElement parent, Action<string, string, Field,bool> FieldAction)
        {
            //绑定关系为单值绑定关系
            if (GetBindField() != null && GetBindField().GetField() != null)
            {
                // A bound field is reported by name with a null Field object, unlike TextObject,
                // which passes the bound field itself.
                string name = GetBindField().GetField().Name;
                string dataSetID = GetDataSource().GetDs();

                FieldAction(dataSetID, name,null,false);

            }
            else
            {
                string text =Text;
                // Without a binding, Text is parsed for field references; blank text or a null
                // parse result reports nothing.
                if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(text))
                {
                    return;
                }
                var result = GetValueFunctionHelper.GetControlBindData(text);
                if (result == null)
                {
                    return;
                }
                foreach (var item in result)
                {
                    if (item == null)
                    {
                        continue;
                    }
                    var dataSetID = item.Item1;
                    // Each parsed pair gives the data set, then the field name; null pairs and
                    // pairs with a blank data set are skipped, and the rest are reported as a
                    // DynamicField built with the name as both arguments.
                    if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(dataSetID))
                    {
                        continue;
                    }
                    var name = item.Item2;
                    DynamicField field = DynamicField.create(name, name);
                    FieldAction(dataSetID, name, field, false);
                }
            }
        }
    }



}
