/*
 * Describes a progress bar whose settings all go to the client unchanged. The constructor sets a
 * range of 0 to 100, value 0, a polling interval of 5 and indeterminate mode, matching the
 * DefaultValue attributes. IsIntervalRequest stays false from the bool default. CreateControl
 * copies each setting into the kdprogressbar config.
 */
using System;
using Kingdee.BOS.Orm.DataEntity;
using System.ComponentModel;
using Kingdee.BOS.JSON;

namespace Kingdee.BOS.Core.Metadata.ControlElement
{
    [Serializable]
    public class ProgressBarAppearance : ControlAppearance
    {
        public ProgressBarAppearance()
            : this("")
        { }

        public ProgressBarAppearance(string key) : base(key)
        {
            // These values are not checked against each other, so a Value outside
            // Minimum..Maximum, or a Minimum above Maximum, reaches the client as given.
            this.Maximum = 100;
            this.Minimum = 0;
            this.Value = 0;
            this.ElementType = 24438;
            this.Interval = 5;
            this.IsIndeterminate = true;
        }
        [SimpleProperty, DefaultValue(24438)]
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
        /// 通过Maximum和Minimun属性控制当前进度
        /// </summary>
        [SimpleProperty, DefaultValue(100)]
        public int Maximum
        {
            get;
            set;
        }

        /// <summary>
        /// 通过Maximum和Minimun属性控制当前进度
        /// </summary>
        [SimpleProperty, DefaultValue(0)]
        public int Minimum
        {
            get;
            set;

        }

        /// <summary>
        /// 当前值
        /// </summary>
        [SimpleProperty, DefaultValue(0)]
        public int Value { get; set; }

        /// <summary>
        /// 进度条是否是轮询滚动。默认是 True ，如果是false进度条不运动仅仅是根据进度判断当前值。
        /// </summary>
        [SimpleProperty, DefaultValue(true)]
        public bool IsIndeterminate { get; set; }

        /// <summary>
        /// 轮询间隔时间
        /// </summary>
        [SimpleProperty, DefaultValue(5)]
        public int Interval { get; set; }

        /// <summary>
        /// 是否是间隔请求
        /// </summary>
        [SimpleProperty, DefaultValue(false)]
        public bool IsIntervalRequest { get; set; }

        public override JSONObject CreateControl()
        {
            var ctrl = base.CreateControl();
            ctrl.Put("xtype", "kdprogressbar");
            // isIndeterminate is sent together with the range and the value, so the client has
            // both whichever mode is set.
            ctrl.Put("isIndeterminate", this.IsIndeterminate);
            ctrl.Put("minimum", this.Minimum);
            ctrl.Put("maximum", this.Maximum);
            ctrl.Put("value", Value);
            // IsIntervalRequest and Interval keep capitalised key names in the config, unlike the
            // other keys.
            ctrl.Put("IsIntervalRequest", this.IsIntervalRequest);
            ctrl.Put("Interval", this.Interval);
            return ctrl;
        }
    }
}
