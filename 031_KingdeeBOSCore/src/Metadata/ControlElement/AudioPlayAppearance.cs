/*
 * Describes an audio player control for a form layout. The constructor gives it element type 1150
 * and a 25 by 25 size, and AudioPath holds the server path of the audio. CreateControl turns these
 * into the client JSON of a kdaudioplay control.
 */
using System;
using System.ComponentModel;
using Kingdee.BOS.Core.Bill;
using Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel;
using Kingdee.BOS.Core.Metadata.ElementMetadata;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Core.Permission;
using Kingdee.BOS.Core.Validation;
using Kingdee.BOS.Orm.DataEntity;

namespace Kingdee.BOS.Core.Metadata.ControlElement
{
    [Serializable]
    public class AudioPlayAppearance: ControlAppearance
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        public AudioPlayAppearance()
            : this("")
        {

        }

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="key"></param>
        public AudioPlayAppearance(string key)
            : base(key)
        {
            // Overwrites the type id set by the ControlAppearance constructor and matches the
            // DefaultValue on ElementType.
            this.ElementType = 1150;
            this.Width = new LocaleValue("25");
            this.Height = new LocaleValue("25");
        }

        /// <summary>
        /// 元素类型
        /// </summary>
        [SimpleProperty]
        [DefaultValue(1150)]
        public override int ElementType
        {
            get
            {
                return base.ElementType;
            }
            set
            {
                base.ElementType = value;
            }
        }


        /// <summary>
        /// 音频路径
        /// </summary>
        [SimpleProperty]
        public string AudioPath { get; set; }

        /// <summary>
        /// 生成客户UI模型
        /// </summary>
        /// <returns></returns>
        public override JSONObject CreateControl()
        {
            // Starts from the base control JSON and overwrites xtype. Height and Width are
            // LocaleValue objects cast to int before being sent, and showTitle is always true.
            JSONObject audiopley = base.CreateControl();
            audiopley.Put("xtype", "kdaudioplay");
            audiopley.Put("audioonserver", this.AudioPath);
            audiopley.Put("height", (int)this.Height);
            audiopley.Put("width", (int)this.Width);
            audiopley.Put("dock", this.Dock);
            audiopley.Put("style", this.Style);
            audiopley.Put("tabIndex", this.Tabindex);
            audiopley.Put("showTitle", true);

            return audiopley;
        }
    }
}
