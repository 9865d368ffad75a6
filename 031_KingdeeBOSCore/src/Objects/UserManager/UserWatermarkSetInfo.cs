namespace Kingdee.BOS.Core.Objects.UserManager
{
    /// <summary>
    /// 水印设置（全局）：文字、旋转角度、字体、字号、不透明度
    /// </summary>
    public class UserWatermarkSetInfo
    {
        public string WatermarkText { get; set; }

        public int Angle { get; set; }

        public string Fontfamily { get; set; }

        public int Fontsize { get; set; }

        public double Opacity { get; set; }
    }
}
