/*
 * Describes an anchor control for a dynamic form and turns it into the client JSON object. Each
 * constructor sets the element type and a fresh, empty list of mapped properties. CreateControl
 * then adds the anchor's client type, CSS class, caption text and that list on top of what the
 * base appearance writes.
 */
using System;
using System.ComponentModel;
using System.Collections.Generic;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.Metadata.FormElement;


namespace Kingdee.BOS.Core.Metadata.ControlElement
{
	/// <summary>
	/// 锚点控件
	/// </summary>
	[Serializable]
	public class AchonAppearance : ControlAppearance
	{
		public AchonAppearance() : this("") {
			ElementType = 1070;
			SelfPropertyName = new List<RefPropertyElement>();
		}

		public AchonAppearance(string key) : base(key) {
			ElementType = 1070;
			SelfPropertyName = new List<RefPropertyElement>();
		}

		/// <summary>
		/// 标签类型
		/// </summary>
		[SimpleProperty]
		[DefaultValue(1070)]
		public override int ElementType {
			get {
				return base.ElementType;
			}
			set {
				base.ElementType = value;
			}
		}

		/// <summary>
		/// 锚点映射属性集合
		/// </summary>
		[CollectionProperty]
		public List<RefPropertyElement> SelfPropertyName { get; set; }

		/// <summary>
		/// 生成客户端动态绑定的控件
		/// </summary>
		/// <returns>动态绑定客户端的控件</returns>
		public override JSONObject CreateControl() {
			JSONObject control = base.CreateControl();
			
			// 控件类型为客户端[kdanchor]
			control.Put("xtype", "kdanchor");
            control.Put("cls", "kd-anchor");
			// 控件文本
			control.Put("text", Caption.ToString());
			control.Put("SelfPropertyName", this.SelfPropertyName);
			
			return control;
		}
	}
}
