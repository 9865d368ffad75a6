namespace Kingdee.BOS.NotePrinting.Util
{
    /// <summary>
    /// Shared defaults for watermark generation; these are mutable static fields, so changing one
    /// affects every later watermark.
    /// </summary>
    class WaterMarkConfig
    {
        public WaterMarkConfig()
        {
        }

        /// <summary>
        /// 水印的默认不透明度
        /// </summary>
        public static float Opacity = 0.15f;

        /// <summary>
        /// 水印的角度
        /// </summary>
        public static double Angle = 30.0;

        /// <summary>
        /// 水印默认的X方向的距离
        /// </summary>
        public static float DistanceX = 132f;

        /// <summary>
        /// 水印默认的Y方向的距离
        /// </summary>
        public static float DistanceY = 90f;

        /// <summary>
        /// 相邻水印间相隔1.2倍对角线长度
        /// </summary>
        public static float Precent = 1.2f;

    }
}
