/*
 * Rendering options for one barcode: encoding type, label text and position, size, rotation,
 * alignment and stretching. Options specific to DataMatrix codes are held in a separate
 * DataMatrixSetting.
 */
using System;
using System.ComponentModel;
using System.Drawing;
namespace Kingdee.BOS.Core.NotePrint
{
    [Serializable]
    public class BarcodeParameter
    {
        /// <summary>
        /// DataMatrix is allocated here, so a new parameter set always has DataMatrix settings to
        /// read or change.
        /// </summary>
        public BarcodeParameter()
        {
            this.DataMatrix = new DataMatrixSetting();
        }
        public string EncodeType { get; set; }
        public bool IsGenerateLabel { get; set; }
        public Font BarcodeFont { get; set; }
        public string LabelLocation { get; set; }
        /// <summary>
        /// DPI
        /// </summary>
        public int DPI { get; set; }
        /// <summary>
        /// 绝对尺寸 或 相对尺寸
        /// </summary>
        public string ModeSizeTpye { get; set; }
        /// <summary>
        /// 相对尺寸 比例值
        /// </summary>
        public double NewModeSize { get; set; }
        /// <summary>
        /// 绝对尺寸 大小
        /// </summary>
        public long ModeSize { get; set; }
        public int Height { get; set; }
        public int Width { get; set; }
        public int Rotation { get; set; }
        public string BarcodeAlign { get; set; }
        public bool IsUserDefineStretchingRatio { get; set; }
        /// <summary>
        /// Nullable, so an unset ratio can be told apart from a ratio of zero.
        /// </summary>
        public float? UserDefinedStretchingRatio { get; set; }
        public DataMatrixSetting DataMatrix { get; set; }
        /// <summary>
        /// DefaultValue attributes only describe a default to designers and serializers; they do
        /// not assign it. A new instance therefore has Format null and TranslateEscapeSequences
        /// false because those are the type defaults.
        /// </summary>
        [DefaultValue((string)null)]
        public string Format { get; set; }
        [DefaultValue(false)]
        public bool TranslateEscapeSequences { get; set; }
    }
}
