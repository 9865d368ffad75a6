/*
 * Holds the display data for one product item in a list control. That data covers caption, prices,
 * stock, quantity, images, button state and layout keys, and the class is marked Serializable.
 * Most properties sit on a private backing field, and their setter stores a value and passes the
 * property's own name to RaisePropertyChanged only when the value differs from the stored one. The
 * auto-properties (the display strings, Unit, the image size, the style and mode keys, the
 * precision) skip that call. Several getters return fallbacks instead of the stored value: a blank
 * color string yields a fixed default color string, and a font size below 10 yields a fixed size.
 * ImageSourceType ties ImageUrl and ImageData together: 0 goes with ImageUrl and any other value
 * with ImageData.
 */
using System;

namespace Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel
{
    /// <summary>
    /// 产品实体基类
    /// </summary>
    [Serializable]
    public class ProductEntityBase
    {
        #region 样式常量
        /// <summary>
        /// 默认模式，不常用
        /// </summary>
        public const string C_DefaultMode = "";
        /// <summary>
        /// 垂直布局
        /// </summary>
        public const string C_SimpleV = "SimpleV";
        /// <summary>
        /// 水平布局
        /// </summary>
        public const string C_SimpleH = "SimpleH";

        #endregion

        /// <summary>
        /// A new item starts with the default mode for both style and mode keys, empty CSS options,
        /// a visible favor button and an 80 by 80 image size. Everything else keeps the CLR
        /// default: null strings, zero numbers and false flags.
        /// </summary>
        public ProductEntityBase()
        {
            // C_DefaultMode is the empty string, so StyleKey and ModeKey start empty rather than
            // null; C_SimpleV and C_SimpleH are the other two layout keys the constants offer.
            this.StyleKey = C_DefaultMode;
            this.CssOptions = "";
            this.ModeKey = C_DefaultMode;
            // The backing field starts false, so this assignment takes the setter's change branch
            // and reaches RaisePropertyChanged during construction.
            this.FavorButtonVisible = true;
            // ImageHeight and ImageWidth are plain auto-properties, so these defaults are set
            // without any RaisePropertyChanged call.
            this.ImageHeight = 80; this.ImageWidth = 80;
        }

        #region 属性实现

        /// <summary>
        /// Backing field for Index; its setter follows the pattern that every field-backed property
        /// in this class repeats.
        /// </summary>
        private int _Index;
        /// <summary>
        /// 索引
        /// </summary>
        public int Index
        {
            get { return _Index; }
            set
            {
                // An equal value returns without calling RaisePropertyChanged, so re-assigning the
                // current value does nothing. Setting Index to 3 twice calls it once.
                if (_Index != value)
                {
                    _Index = value;
                    RaisePropertyChanged("Index");
                }
            }
        }

        #region 字段数据项区

        #region ListItem
        private string _Caption;
        /// <summary>
        /// 主标题
        /// </summary>		
        public string Caption
        {
            get { return _Caption; }
            set
            {
                if (_Caption != value)
                {
                    _Caption = value;
                    RaisePropertyChanged("Caption");
                }
            }
        }

        private string _CaptionColorString;
        /// <summary>
        /// 主标题颜色
        /// </summary>
        public string CaptionColorString
        {
            get
            {
                // A null, empty or whitespace-only stored value makes the getter return a fixed
                // default color string, but the field itself is left as stored. The setter
                // therefore compares against the raw value, so setting "" over null still counts
                // as a change.
                if (String.IsNullOrWhiteSpace(this._CaptionColorString))
                    return "#666666";
                else
                    return _CaptionColorString;
            }
            set
            {
                if (_CaptionColorString != value)
                {
                    _CaptionColorString = value;
                    RaisePropertyChanged("CaptionColorString");
                }
            }
        }

        private int _CaptionFontSize;
        /// <summary>
        /// 主标题字体大小
        /// </summary>
        public int CaptionFontSize
        {
            // Values below 10, including the unset 0 and negatives, read back as 12, while 10 and
            // above are returned as stored. Setting 8 stores 8 and calls RaisePropertyChanged, yet
            // the getter still returns 12.
            get { if (_CaptionFontSize < 10) return 12; else return _CaptionFontSize; }
            set
            {
                if (_CaptionFontSize != value)
                {
                    _CaptionFontSize = value;
                    RaisePropertyChanged("CaptionFontSize");
                }
            }
        }

        private string _PKValue;
        /// <summary>
        /// 列表项目主键值
        /// 推荐字段，在编辑等动作时，便于从单据体数据中得到当前行
        /// </summary>
        public string PKValue
        {
            get { return _PKValue; }
            set
            {
                if (_PKValue != value)
                {
                    _PKValue = value;
                    RaisePropertyChanged("PKValue");
                }
            }
        }

        private string _buttonStyleKey;
        /// <summary>
        /// 按钮使用的样式Key
        /// </summary>
        public String ButtonStyleKey
        {
            get { return _buttonStyleKey; }
            set
            {
                if (_buttonStyleKey != value)
                {
                    _buttonStyleKey = value;
                    RaisePropertyChanged("ButtonStyleKey");
                }
            }
        }

        private string _ButtonCaption;
        /// <summary>
        /// 购买按钮的文本
        /// </summary>
        public string ButtonCaption
        {
            get { return _ButtonCaption; }
            set
            {
                if (_ButtonCaption != value)
                {
                    _ButtonCaption = value;
                    RaisePropertyChanged("ButtonCaption");
                }
            }
        }
        private string _FavorButtonCaption;
        /// <summary>
        /// 收藏按钮文本
        /// 由于环境文本不同，可能变化
        /// </summary>
        public virtual string FavorButtonCaption
        {
            get { return _FavorButtonCaption; }
            set
            {
                if (_FavorButtonCaption != value)
                {
                    _FavorButtonCaption = value;
                    RaisePropertyChanged("FavorButtonCaption");
                }
            }
        }

        /// <summary>
        /// Starts false, so the buy button is enabled unless this is set.
        /// </summary>
        private bool _ButtonDisabled;
        /// <summary>
        /// 购买按钮禁用
        /// </summary>
        public bool ButtonDisabled
        {
            set
            {
                if (_ButtonDisabled != value)
                {
                    _ButtonDisabled = value;
                    RaisePropertyChanged("ButtonDisabled");
                }
            }
            get { return _ButtonDisabled; }
        }

        private bool _FavorButtonVisible;
        /// <summary>
        /// 收藏按钮可见
        /// </summary>
        public bool FavorButtonVisible
        {
            set
            {
                if (_FavorButtonVisible != value)
                {
                    _FavorButtonVisible = value;
                    RaisePropertyChanged("FavorButtonVisible");
                }
            }
            get { return _FavorButtonVisible; }
        }


        /// <summary>
        /// Prices are stored exactly as assigned. Nothing in this class derives PriceDisplayString,
        /// OriginalPriceDisplayString or PriceDisplayFormat from the numbers; those are separate
        /// values set on their own.
        /// </summary>
        private decimal _OriginalPrice;
        /// <summary>
        /// 原价
        /// </summary>
        public decimal OriginalPrice
        {
            get { return _OriginalPrice; }
            set
            {
                if (_OriginalPrice != value)
                {
                    _OriginalPrice = value;
                    RaisePropertyChanged("OriginalPrice");
                }
            }
        }

        /// <summary>
        /// 原价显示文本
        /// </summary>
        public String OriginalPriceDisplayString { get; set; }

        private string _OriginalPriceColorString;
        /// <summary>
        /// 原价颜色
        /// </summary>
        public string OriginalPriceColorString
        {
            get
            {
                // Same blank-to-default rule as CaptionColorString, with its own fixed color
                // string.
                if (String.IsNullOrWhiteSpace(this._OriginalPriceColorString))
                    return "#6F6F6F";
                else
                    return _OriginalPriceColorString;
            }
            set
            {
                if (_OriginalPriceColorString != value)
                {
                    _OriginalPriceColorString = value;
                    RaisePropertyChanged("OriginalPriceColorString");
                }
            }
        }

        private int _OriginalPriceFontSize;
        /// <summary>
        /// 原价字体大小
        /// </summary>
        public int OriginalPriceFontSize
        {
            // Below 10 reads back as 12, the same fallback the caption font uses.
            get { if (_OriginalPriceFontSize < 10) return 12; else return _OriginalPriceFontSize; }
            set
            {
                if (_OriginalPriceFontSize != value)
                {
                    _OriginalPriceFontSize = value;
                    RaisePropertyChanged("OriginalPriceFontSize");
                }
            }
        }


        private decimal _Price;
        /// <summary>
        /// 当前价格
        /// </summary>
        public decimal Price
        {
            get { return _Price; }
            set
            {
                if (_Price != value)
                {
                    _Price = value;
                    RaisePropertyChanged("Price");
                }
            }
        }


        /// <summary>
        /// 价格显示文本
        /// </summary>
        public String PriceDisplayString { get; set; }

        private string _PriceColorString;
        /// <summary>
        /// 价格颜色
        /// </summary>
        public string PriceColorString
        {
            get
            {
                // A blank value falls back to a third fixed color string, different from the
                // caption and original-price defaults.
                if (String.IsNullOrWhiteSpace(this._PriceColorString))
                    return "#FF9C00";
                else
                    return _PriceColorString;
            }
            set
            {
                if (_PriceColorString != value)
                {
                    _PriceColorString = value;
                    RaisePropertyChanged("PriceColorString");
                }
            }
        }

        private int _PriceFontSize;
        /// <summary>
        /// 价格字体大小
        /// </summary>
        public int PriceFontSize
        {
            // The price fallback is larger than the other font fallbacks: any stored value under
            // 10 reads back as 16. An unset 0 gives 16, while 14 gives 14.
            get { if (_PriceFontSize < 10) return 16; else return _PriceFontSize; }
            set
            {
                if (_PriceFontSize != value)
                {
                    _PriceFontSize = value;
                    RaisePropertyChanged("PriceFontSize");
                }
            }
        }

        private string _PriceDisplayFormat;
        /// <summary>
        /// 物料价格显示格式
        /// </summary>
        public string PriceDisplayFormat
        {
            get { return _PriceDisplayFormat; }
            set
            {
                if (_PriceDisplayFormat != value)
                {
                    _PriceDisplayFormat = value;
                    RaisePropertyChanged("PriceDisplayFormat");
                }
            }
        }

        private int _Status;
        /// <summary>
        /// 状态
        /// </summary>
        public int Status
        {
            get { return _Status; }
            set
            {
                if (_Status != value)
                {
                    _Status = value;
                    RaisePropertyChanged("Status");
                }
            }
        }

        private decimal _Quantity;
        /// <summary>
        /// 产品数量
        /// </summary>
        public decimal Quantity
        {
            get { return _Quantity; }
            set
            {
                if (_Quantity != value)
                {
                    _Quantity = value;
                    RaisePropertyChanged("Quantity");
                }
            }
        }

        private string _QuantityMask;
        /// <summary>
        /// 产品数量格式化掩码
        /// </summary>
        public string QuantityMask
        {
            get { return _QuantityMask; }
            set
            {
                if (_QuantityMask != value)
                {
                    _QuantityMask = value;
                    RaisePropertyChanged("QuantityMask");
                }
            }
        }


        /// <summary>
        /// 库存显示文本
        /// </summary>
        public String StockQtyDisplayString { get; set; }

        private decimal _StockQty;
        /// <summary>
        /// 库存总数
        /// </summary>
        public decimal StockQty
        {
            get { return _StockQty; }
            set
            {
                if (_StockQty != value)
                {
                    _StockQty = value;
                    RaisePropertyChanged("StockQty");
                }
            }
        }
        private string _ImageUrl;
        /// <summary>
        /// 图片地址，相对地址
        /// </summary>
        public virtual string ImageUrl
        {
            get { return _ImageUrl; }
            set
            {
                if (_ImageUrl != value)
                {
                    _ImageUrl = value;
                    RaisePropertyChanged("ImageUrl");
                }
            }
        }

        /// <summary>
        /// ImageData and ImageUrl are independent fields, and setting one does not clear the other.
        /// Only ImageSourceType decides which of them is named after a source change.
        /// </summary>
        private string _ImageData;
        /// <summary>
        /// 图片内容，如果有图片内容，可不设置图片地址。
        /// </summary> 
        public virtual string ImageData
        {
            get { return _ImageData; }
            set
            {
                if (_ImageData != value)
                {
                    _ImageData = value;
                    RaisePropertyChanged("ImageData");
                }
            }
        }

        /// <summary>
        /// The backing field starts at 0, which pairs a new item with ImageUrl.
        /// </summary>
        private int _ImageSourceType;
        /// <summary>
        /// 图片来源
        ///  图片地址还是图片内容， 默认图片地址
        /// </summary>
        public int ImageSourceType
        {
            get
            {
                // Reading this property has a side effect. When the stored source is 1 but
                // ImageData is null, empty or whitespace, the getter assigns 0 through the setter,
                // which passes "ImageSourceType" and then "ImageUrl" to RaisePropertyChanged
                // before 0 is returned. Any other value, such as 2 with blank data, is returned
                // unchanged.
                if(this._ImageSourceType==1 && String.IsNullOrWhiteSpace(this.ImageData))
                {
                    this.ImageSourceType = 0;
                }
                return _ImageSourceType;
            }
            set
            {
                if (_ImageSourceType != value)
                {
                    _ImageSourceType = value;
                    RaisePropertyChanged("ImageSourceType");
                    // After a change, the image property that now applies is named as well: 0
                    // names ImageUrl, while 1 or any other value names ImageData.
                    if ( this._ImageSourceType == 0)
                    {
                        this.RaisePropertyChanged("ImageUrl");
                    }
                    else
                    {
                        this.RaisePropertyChanged("ImageData");
                    }
                }
            }
        }

        /// <summary>
        /// 单位文字
        /// </summary>
        public string Unit { get; set; }

        private Double _Width;
        /// <summary>
        /// 宽度
        /// </summary>
        public double Width
        {
            get { return _Width; }
            set
            {
                if (_Width != value)
                {
                    _Width = value;
                    RaisePropertyChanged("Width");
                }
            }
        }

        private Double _Height;
        /// <summary>
        /// 高度
        /// </summary>
        public double Height
        {
            get { return _Height; }
            set
            {
                if (_Height != value)
                {
                    _Height = value;
                    RaisePropertyChanged("Height");
                }
            }
        }

        /// <summary>
        /// 物料图片的大小
        /// </summary>
        public int ImageHeight { get; set; }

        /// <summary>
        /// 物料图片的大小
        /// </summary>
        public int ImageWidth { get; set; }

        private bool _FlagVisible;
        /// <summary>
        /// 标识图片可见
        /// </summary>
        public virtual bool FlagVisible
        {
            get { return _FlagVisible; }
            set
            {
                if (_FlagVisible != value)
                {
                    _FlagVisible = value;
                    RaisePropertyChanged("FlagVisible");
                }
            }
        }

        private string _FlagImageUrl;
        /// <summary>
        /// 标识图片地址
        /// </summary>
        public virtual string FlagImageUrl
        {
            get { return _FlagImageUrl; }
            set
            {
                if (_FlagImageUrl != value)
                {
                    _FlagImageUrl = value;
                    RaisePropertyChanged("FlagImageUrl");
                }
            }
        }

        /// <summary>
        /// StyleKey, CssOptions and ModeKey are plain auto-properties given values by the
        /// constructor; assigning them never calls RaisePropertyChanged, and any string is
        /// accepted.
        /// </summary>
        public String StyleKey { get; set; }
        public String CssOptions { get; set; }

        public string ModeKey { get; set; }

        /// <summary>
        /// 报价梯度起始数量精度
        /// </summary>
        public int QtydecimalPrecision { get; set; }

        #endregion

        #endregion

        #endregion

        #region RaisePropertyChanged
        /// <summary>
        /// 触发PropertyChanged事件
        /// </summary>
        /// <param name="name"></param>
        protected void RaisePropertyChanged(string name)
        {

        }
        #endregion

    }
}
