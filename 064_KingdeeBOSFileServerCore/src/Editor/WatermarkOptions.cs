/*
 * Options for a watermark edit: file paths, text, angle, font, opacity and tile spacing. The
 * constructor presets angle, font size, opacity and spacing, while the paths, WatermarkText and
 * Fontfamily stay null until set.
 */
namespace Kingdee.BOS.FileServer.Core.Editor
{
    using Kingdee.BOS.FileServer.Core.Contract;
    using System;

    public class WatermarkOptions : IEditorOptions
    {
        public WatermarkOptions()
        {
            this.Angle = -30;
            this.FontSize = 24;
            this.Opactity = 0.15;
            this.DistanceX = 132;
            this.DistanceY = 90;
        }
        public string InputFilePath { get; set; }
        public string OutputFilePath { get; set; }
        public string WatermarkText { get; set; }
        public int Angle { get; set; }
        /// <summary>
        /// Computed on every read from Angle in degrees; for example, the default -30 gives -30 × π
        /// / 180 = -π/6, about -0.5236.
        /// </summary>
        public double Radians
        {
            get
            {
                return Angle * Math.PI / 180;
            }
        }
        public int FontSize { get; set; }
        public string Fontfamily { get; set; }
        public double Opactity { get; set; }
        public float DistanceX { get; set; }
        public float DistanceY { get; set; }
    }
}
