/*
 * Extends MobileShowParameter with layer settings: a control key, how content loads, the URL or
 * HTML itself and a style string. This class does not override CreateWebParams, so the inherited
 * one adds none of these four properties to the web parameters.
 */
using Kingdee.BOS.Core.Metadata;
using System;

namespace Kingdee.BOS.Mobile
{
    [Serializable]
    public class MobileShowLayerParameter : MobileShowParameter
    {
        public MobileShowLayerParameter() : base()
        {

        }

        public string ControlKey
        {
            get;
            set;
        }

        /// <summary>
        /// 加载类型
        /// </summary>
        public LayerTpye LayerType
        {
            get;
            set;
        }
        /// <summary>
        /// URL地址或者HTML内容
        /// </summary>
        public string LayerContent
        {
            get;
            set;
        }
        /// <summary>
        /// URL类型的样式指定数组
        /// </summary>
        public string LayerStyle
        {
            get;
            set;
        }
    }
}
