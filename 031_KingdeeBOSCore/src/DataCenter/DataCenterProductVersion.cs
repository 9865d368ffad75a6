/*
 * Holds a product version as four text parts (main, SP, language count, account-set count). It
 * joins them back into a dotted string, and can also return the main part alone with ".0"
 * appended. The parts are filled from a dotted version string through a write-only property.
 */
using System;

namespace Kingdee.BOS.Core.DataCenter
{
    /// <summary>
    /// 数据中心产品版本
    /// </summary>
    public class DataCenterProductVersion
    {
        /// <summary>
        ///  SP版
        /// </summary>
        public string SPVersion { get; set; }

        /// <summary>
        /// 支持多语言的版本数
        /// </summary>
        public string EnableLanguage { get; set; }

        /// <summary>
        /// 账套数
        /// </summary>
        public string AccttypeNum { get; set; }

        public string mainVersion;

        public override string ToString()
        {
            // A part that is still null joins as empty text, so an unset part leaves an empty slot
            // between dots.
            return mainVersion + "." + SPVersion + "." + EnableLanguage + "." + AccttypeNum;
        }

        public string GetMainVersion()
        {
            // Only the main part is used, so "8" gives "8.0" whatever the other parts hold.
            return mainVersion + ".0";
        }

        /// <summary>
        /// 根据EAS账户体系下的BOS版本号赋值
        /// </summary>
        public string CurrentAccountBasedBOSVersion
        {
            set
            {
                if (value.Split('.').Length == 4)
                {
                    Version v = new Version(value);
                    mainVersion = v.Major.ToString();
                    SPVersion = v.Minor.ToString();
                    EnableLanguage = v.Build.ToString();
                    AccttypeNum = v.Revision.ToString();
                }
                else
                {
                    // Both searches find the same first dot, so "8.0.1" sets the main part to "8"
                    // and leaves the other parts unchanged.
                    int ix = value.IndexOf('.', 0);
                    ix = value.IndexOf('.', ix);
                    this.mainVersion = value.Substring(0, ix);
                }
            }
        }
    }
}
