/*
 * Produces the value a picture widget prints and, if asked, resizes the widget's height to fit the
 * image. Executing picks the value in one of two ways. With no datasource it uses the watermark
 * content, the original value or the stored bytes. With a datasource it reads the field named by
 * the original value. Height comes from the design image in the static resource pool when a static
 * key is set, otherwise from the loaded image. When the value is empty, a fallback text is filled
 * in from another datasource field, subject to a permission check. Copy carries these settings
 * over to the output copy that Executing works on.
 */
using System;
using System.Drawing;
using Kingdee.BOS.NotePrinting.Resources;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Utils;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Engine.Exporter.Impl;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Common;
namespace Kingdee.BOS.NotePrinting.ReportOne.Print.Engine.Widget
{
    using Util = Kingdee.BOS.NotePrinting.ReportOne.Common.Utils.Util;
    using ObjectUtils = Kingdee.BOS.Util.ObjectUtils;

    /// <summary>
    /// 图片
    /// </summary>
    public class PWPicture:AbstractPrintWidget,IAdjustHeightSupport,IDatasourceSupport,IWidgetFieldOutPut
    {
        /// <summary>
        /// Datasource name; when null or empty, Executing takes the static-picture branch instead
        /// of querying data.
        /// </summary>
        private string _ds;
        /// <summary>
        /// Holds the picture value itself for static pictures, and the field name for
        /// datasource-bound pictures (used for both the value lookup and the permission check).
        /// </summary>
        private string _oriValue;
        /// <summary>
        /// 图片数据
        /// </summary>
        [Obsolete("废弃，静态图片通过静态资源池获取")]
        private byte[] _imageContent;
        /// <summary>
        /// 针对图片的缩放类型
        /// </summary>
        private int _scale;
        /// <summary>
        /// 核心返回的数据
        /// </summary>
        private Object _outputValue;

        private bool _isAdjustHeight;
        private int _maxHeightToAdjust;

        /// <summary>
        /// Set from script; when true, isAdjustHeight returns false whatever _isAdjustHeight says.
        /// </summary>
        private bool isPictureNotAdjustHeight = false;

        /// <summary>
        /// Written only through the callback given to SetFieldValueUtil in the SetFieldValue
        /// overloads, and read by GetFieldValueNotNull.
        /// </summary>
        private bool getFieldValueNotNull;
        private string narNullOutputDs;
        private string narNullOutputField;
        /// <summary>
        /// 当图片打印空值时，关联显示其他数据源字段的str
        /// </summary>
        internal string NullOutputDs { get => narNullOutputDs; set => narNullOutputDs = value; }
        /// <summary>
        /// 当图片打印空值时，关联显示其他数据源字段的str
        /// </summary>
        internal string NullOutputField { get => narNullOutputField; set => narNullOutputField = value; }
        private string narNullOutputval;
        /// <summary>
        /// 当图片打印空值时，关联显示其他数据源字段的对应值
        /// </summary>
        internal string NullOutPutText { get => narNullOutputval; set => narNullOutputval = value; }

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
        [Obsolete("废弃，静态图片通过静态资源池获取")]
        public void setImage(byte[] content)
        {
            this._imageContent = content;
        }
        [Obsolete("废弃，静态图片通过静态资源池获取")]
        public byte[] getImage()
        {
            return this._imageContent;
        }

        public void setScaleType(int scaleType)
        {
            this._scale = scaleType;
        }

        public int getScaleType()
        {
            return this._scale;
        }

        public void setOutputValue(object value)
        {
            this._outputValue = value;
        }

        public object getOutputValue()
        {
            return this._outputValue;
        }
        private bool isDrawPicNew;
        /// <summary>
        /// 是否是生成水印
        /// </summary>
        public bool IsDrawPic { get => isDrawPicNew; set => isDrawPicNew = value; }
        private float picOpacityNew;
        /// <summary>
        /// 水印透明度
        /// </summary>
        public float PicOpacity { get => picOpacityNew; set => picOpacityNew = value; }
        private string picContentNew;
        /// <summary>
        /// 水印内容
        /// </summary>
        public string PicContent { get => picContentNew; set => picContentNew = value; }
        private bool lastActualPrint;
        /// <summary>
        /// 是否连续打印水印
        /// </summary>
        public bool LastActualPrint { get => lastActualPrint; set => lastActualPrint = value; }
        private bool usedWhiteBackground;
        /// <summary>
        /// 是否使用白色背景
        /// </summary>
        internal bool UsedWhiteBackground { get => usedWhiteBackground; set => usedWhiteBackground = value; }
        /// <summary>
        /// 复制某个组件的基本信息给另外一个组件(没有判断组件类型是否符合) 如果有子类额外属性需要重写方法
        /// </summary>
        /// <returns></returns>
        public override IPrintWidget Copy()
        {
            // The cast below throws InvalidCastException unless the base copy is a PWPicture.
            IPrintWidget temp = base.Copy();
            PWPicture picture = (PWPicture)temp;
            picture.setDatasource(getDatasource());
            picture.setOriValue(getOriValue());
            // A blank key is not copied, so the copy keeps whatever key it already had.
            if (!string.IsNullOrWhiteSpace(StaticResKey))
            {
                picture.StaticResKey = StaticResKey;
            }
            picture.setImage(getImage());
            picture.setScaleType(getScaleType());
            picture.IsDrawPic = IsDrawPic;
            picture.PicOpacity = PicOpacity;
            picture.PicContent = PicContent;
            picture.LastActualPrint = LastActualPrint;
            picture.UsedWhiteBackground = UsedWhiteBackground;
            
            // The null-output settings are copied so the fallback text in Executing resolves the
            // same way on the copy.
            picture.NullOutputDs = NullOutputDs;
            picture.NullOutputField = NullOutputField;
            picture.NullOutPutText = NullOutPutText;
            return temp;
        }

        /// <summary>
        /// 执行的方法，用于子类获得数据，并展现数据
        /// </summary>
        /// <param name="helper"></param>
        /// <param name="outputWidget"></param>
        protected override void Executing(IWidgetExecuteHelper helper, IPrintWidget outputWidget)
        {
            // Settings are read from the output copy; the empty-datasource test on the next line
            // uses this widget's own datasource, which Copy gives to the copy as well.
            PWPicture picure = (PWPicture)outputWidget;
            Object value = null;

            if (String.IsNullOrEmpty(getDatasource()))
            {
                // Priority for static pictures: watermark content first, then the original value
                // when no image bytes are stored, and the bytes last.
                if (picure.IsDrawPic)
                {
                    value = picure.PicContent;
                } 
                else if (picure.getImage() == null)
                {
                    value = getOriValue();
                }
                else
                {
                    value = picure.getImage();
                }
            }
            else
            {
                var ds = picure.getDatasource();
                var dataHelper = GetDataHelper(helper, ds);

                // Reads the field named by the original value from the data helper for this
                // datasource; the result may be null.
                value = dataHelper.GetFieldValueHandler(ds, picure.getOriValue(), picure);
            }

            #region 重新设置高度
            // Records whether the design image already set the height, so the loaded-image resize
            // further down is skipped.
            bool hasresetrectangle = false;
            if (!string.IsNullOrWhiteSpace(picure.StaticResKey))
            {
                // Each link from the current engine to its static resources is checked; if any is
                // null, no design-image resize happens.
                if (picure.isAdjustHeight() && helper.GetCurPrintEngine() != null && helper.GetCurPrintEngine().CurrentRuntimeModel != null && helper.GetCurPrintEngine().CurrentRuntimeModel.StaticRes != null)
                {
                    var rt = helper.GetCurPrintEngine().CurrentRuntimeModel;
                    StaticResource _res = rt.StaticRes;
                    //如果有模板缓存对象,并且tempid不为空,再从模板缓存中获取资源
                    if (rt.PrintCacheManager != null && !string.IsNullOrEmpty(picure.TemplateId))
                    {
                        // The template's cached resource replaces the runtime's static pool for
                        // this lookup.
                        _res = rt.PrintCacheManager.GetResourceByTemplateId(picure.TemplateId);
                    }
                    // The design image is looked up by the widget ID, not by StaticResKey.
                    string name = picure.ID;
                    var img = _res.GetDesignImage(name);
                    if (img != null)
                    {
                        int height = img.Height;
                        // The pixel height is converted with pixel2Lom; location and width stay
                        // unchanged, so only the bottom edge moves.
                        height = Util.pixel2Lom(height);
                        picure.Rectangle = new Rectangle(picure.Rectangle.Location, new Size(picure.Rectangle.Width, height));
                        hasresetrectangle = true;
                    }
                }
            }
            #endregion

            // A null value and a value whose ToString is empty are both treated as empty and go to
            // the null-output branch.
            if (value != null && !string.IsNullOrEmpty(value.ToString()))
            {
                picure.setOutputValue(value);
                if (!hasresetrectangle && picure.isAdjustHeight())
                {
                   
                    // If the loaded image is null, height stays 0 and the rectangle collapses to
                    // zero height.
                    var image = (Image)R1PPicture_W2V.loadImage(value);
                    var height = 0;
                    if (image != null)
                    {
                        height = Util.pixel2Lom(image.Height);
                    }
                    picure.Rectangle = new Rectangle(picure.Rectangle.Location, new Size(picure.Rectangle.Width, height));
                }
            }
            else if ((!string.IsNullOrEmpty(picure.NullOutputDs) && !string.IsNullOrEmpty(picure.NullOutputField)) || !string.IsNullOrEmpty(picure.NullOutPutText))
            {
                string ds = picure.getDatasource();
                // Permission is checked only for datasource-bound pictures; without permission the
                // fallback text is cleared and the method returns.
                if (!ObjectUtils.IsNullOrEmpty(ds))
                {
                    bool permitted = helper.DataHelper.HasPermission(picure.getDatasource(), picure.getOriValue());
                    // 没有权限
                    if (!permitted){
                        picure.NullOutPutText = String.Empty;
                        return;
                    }
                }
                // A field lookup overwrites any static NullOutPutText; if the pair is not fully
                // set, the static text is kept as is.
                if (!string.IsNullOrEmpty(picure.NullOutputDs) && !string.IsNullOrEmpty(picure.NullOutputField))
                {
                    // Object2String converts the fetched value into the text that is displayed.
                    picure.NullOutPutText = ObjectUtils.Object2String(GetDataHelper(helper, picure.NullOutputDs).GetFieldValueHandler(picure.NullOutputDs, picure.NullOutputField, picure));
                }
            }

        }

        public void setAdjustHeight(bool isAdjustHeight)
        {
            this._isAdjustHeight = isAdjustHeight;
        }

        /// <summary>
        /// Example: _isAdjustHeight true and the script flag true gives false, so neither resize
        /// path in Executing runs.
        /// </summary>
        public bool isAdjustHeight()
        {
            return _isAdjustHeight && !GetPicturNotAdjustHeight();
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

        /// <summary>
        /// Reads the named field from this widget's own datasource.
        /// </summary>
        public override object GetFieldValue(string field)
        {
            return getFieldValue(getDatasource(), field);
        }

        /// <summary>
        /// 强制主表打印一对多的子赋值类型一行， 设置图片在子表赋值类型时不自动调整高度，   js脚本里设置SetReportParameter(picture, "notAdjustHeight", 1)
        /// </summary>
        public void SetPictureNotAdjustHeight(bool result) {
            this.isPictureNotAdjustHeight = result;
        }

        /// <summary>
        /// 获取PictureNotAdjustHeight参数
        /// </summary>
        public bool GetPicturNotAdjustHeight() {
            return this.isPictureNotAdjustHeight;
        }

        private string _staticResKey;

        /// <summary>
        /// 静态图片资源唯一标识key
        /// </summary>
        public string StaticResKey { get => _staticResKey; set => _staticResKey = value; }

        /// <summary>
        /// Decides whether the widget is printed for the current run.
        /// </summary>
        public override bool CanPrint()
        {
            // During export, NotShowInExport hides the picture as well; outside export only
            // IsPrintable counts.
            if (_executeHelper.GetIsExportRunTime())
                return !NotShowInExport && IsPrintable;
            return IsPrintable;
        }

        public bool GetFieldValueNotNull()
        {
            return this.getFieldValueNotNull;
        }

        public void SetFieldValue(object fieldValue)
        {
            // The util receives a callback that records whether the assigned value was non-null,
            // later reported by GetFieldValueNotNull.
            SetFieldValueUtil.WidgetSetFieldValue(this, fieldValue, x => { getFieldValueNotNull = x; });
        }


        public void SetFieldValue(SetFieldValueArg arg)
        {
            // Same as the overload above, but takes a SetFieldValueArg instead of a raw value.
            SetFieldValueUtil.WidgetSetFieldValue(this, arg, x => { getFieldValueNotNull = x; });
        }
    }
}
