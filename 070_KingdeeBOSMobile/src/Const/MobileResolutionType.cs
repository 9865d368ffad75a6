/*
 * Holds camera resolution presets keyed by a string type code, each giving a width and height.
 * GetResolutionType returns the instance's live dictionary, so a caller that edits it changes this
 * instance's presets.
 */
using System.Collections.Generic;

namespace Kingdee.BOS.Mobile.Const
{
    /// <summary>
    /// 相机辨率类型常量
    /// </summary>
    public class MobileResolutionType
    {
        /// <summary>
        /// 分辨率类型，分辨率类型对应宽高key，类型对应数组0是宽，数组1是高
        /// </summary>
        private Dictionary<string, int[]> resolutionType = new Dictionary<string, int[]>();

        /// <summary>
        /// 构造函数
        /// </summary>
        public MobileResolutionType()
        {
            // Key "1" maps to 640 wide by 480 high; it is the only preset seeded.
            resolutionType.Add("1", new int[] { 640, 480 });
        }

        /// <summary>
        /// 获取分辨率类型数组
        /// </summary>
        /// <returns></returns>
        public Dictionary<string, int[]> GetResolutionType()
        {
            return resolutionType;
        }
    }
}
