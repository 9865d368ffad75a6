/*
 * Describes a flow layout panel for mobile forms and serves as the base of other panels here. Its
 * designer check rejects a column-direction panel that holds any child that is not a flow layout
 * panel. Its property-change handler collapses or expands a top-level panel and moves later
 * top-level panels up or down by the height difference. CreateControl maps the settings onto
 * client JSON and adds design-time height and position when rendering for the designer.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Core.Metadata.ControlElement;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Util;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Core.Metadata.ElementMetadata;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Designer;

namespace Kingdee.BOS.Mobile.Metadata.ControlElement
{
	[Serializable]
	public class FlowLayoutPanelAppearance : PanelAppearance
	{
		public FlowLayoutPanelAppearance() : this("") { }
		public FlowLayoutPanelAppearance(string key)
			: base(key)
		{
			this.ElementType = 1060;
			this.FixedSize = 0;
			this.BackImageMode = 0;
			this.IsFill = 0;
		}
		///<summary>
		///元素类型 
		///</summary>
		[SimpleProperty, DefaultValue(1060)]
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

		[SimpleProperty, DefaultValue(0)]
		public int FlowDirection { get; set; }

		[SimpleProperty, DefaultValue(0)]
		public int ShowShadow { get; set; }

		[SimpleProperty, DefaultValue(0)]
		public int IsFill { get; set; }

		[SimpleProperty, DefaultValue(0)]
		public int FixedSize { get; set; }

		[SimpleProperty, DefaultValue(0)]
		public int BackImageMode { get; set; }

		/// <summary>
		/// Unexpand and DesignTop carry no SimpleProperty attribute; CreateControl reads them only
		/// while Design is set.
		/// </summary>
		public int Unexpand { get; set; }

		public int DesignTop { get; set; }

		[SimpleProperty, DefaultValue(0)]
		public int VerticalScroll { get; set; }
        [SimpleProperty]
        public string CSSStyle { get; set; }

        [SimpleProperty]
        public string BorderRadius { get; set; }

        public override PropertyCheckResult Check(AbstractBusinessMetadata metadata, int currentLocaleId, List<ElementProperty> propertys, ISV isv)
        {
            PropertyCheckResult result = base.Check(metadata, currentLocaleId, propertys, isv);
            // Direction 2 is the column layout, emitted as orientation "collayout" below.
            if (this.FlowDirection == 2)
            {
                List<Appearance> appearances = ((FormMetadata)metadata).LayoutInfos[0].Appearances;
                // Only the first layout's appearances are scanned. A child is any control
                // appearance whose Container matches this key, ignoring case, and subclasses of
                // this panel, such as accordion or filter panel views, pass the check.
                if (appearances.Where(t => t is ControlAppearance && StringUtils.EqualsIgnoreCase(((ControlAppearance)t).Container, this.Key)).Any(t => !(t is FlowLayoutPanelAppearance)))
                {
                    string msg = string.Format(ResManager.LoadKDString("流式布局{0}设置错误，方向为列布局的流式布局的所有子控件必须是流式布局。", "002496030028300", SubSystemType.MobileForm), this.Key);
                    var checkresult = new PropertyCheckResultRow(PropertyCheckResultRow.CheckResultType.Error, msg);
                    base.SetCheckResultSource(metadata, "FlowDirection", ResManager.LoadKDString("方向", "002496030028301", SubSystemType.MobileForm), ref checkresult);
                    result.Add(checkresult);
                }
            }
            return result;
        }
        protected override void SetCheckResultSource(AbstractBusinessMetadata metadata, string propName, string propCaption, ref PropertyCheckResultRow resultrow)
        {
            base.SetCheckResultSource(metadata, propName, propCaption, ref resultrow);
            var name = this.Caption.ToString();
            // Error rows name the panel by its caption, falling back to its key when the caption
            // is blank.
            resultrow.ElementName = string.IsNullOrWhiteSpace(name) ? this.Key : name;
        }

		public override JSONObject CreateControl()
		{
			JSONObject jsonObj = base.CreateControl();
			jsonObj.Put("isFill", this.IsFill);
			// Width and Height are cast to int for xwidth and xheight.
			jsonObj.Put("xwidth", (int)this.Width);
			jsonObj.Put("xheight", (int)this.Height);
			if (Design)
			{
				// A collapsed panel is drawn 35 high in the designer.
				if (Unexpand == 1)
				{
					jsonObj.Put("height", 35);
				}
				if (DesignTop > 0)
				{
					jsonObj.Put("y", DesignTop);
				}
				jsonObj.Put("unexpand", Unexpand.ToString());
			}
			jsonObj.Put("xtype", "kdflowlayoutpanel");
			// Direction 0 gives vertical, 1 gives horizontal, and any other value, 2 included,
			// gives the column layout.
			if (this.FlowDirection == 0)
			{
				jsonObj.Put("orientation", "vertical");
			}
			else if (this.FlowDirection == 1)
			{
				jsonObj.Put("orientation", "horizontal");
			}
			else
			{
				jsonObj.Put("orientation", "collayout");
			}
			if (this.ShowShadow != 0)
			{
				jsonObj.Put("showshadow", "1");
			}
			if (this.FixedSize != 0)
			{
				jsonObj.Put("fixedSize", "1");
			}
			if (this.BackImageMode > 0)
			{
				jsonObj.Put("backimagemode", this.BackImageMode.ToString());
			}
			// Max count per row is always sent as "0", regardless of other settings.
			jsonObj.Put("maxcountperrow", "0");
			jsonObj.Put("textalign", this.TextAlign);
			jsonObj.Put("verticalscroll", this.VerticalScroll);
            if (!string.IsNullOrEmpty(this.CSSStyle))
            {
                jsonObj.Put("cssStyle", this.CSSStyle);
            }

            if (!StringUtils.IsEmpty(this.BorderRadius))
            {
                jsonObj.Put("borderRadius", this.BorderRadius);
            }
            return jsonObj;
        }

        public override string OnPropertyChanged(IMetaDataDesignerModel model, Kingdee.BOS.Core.Designer.PropertyChangedEventArgs e)
        {
            var backvalue = string.Empty;
            // Only the Unexpand property is handled; any other change returns an empty string.
            if (StringUtils.EqualsIgnoreCase(e.Property.PropertyName, "Unexpand"))
            {
                // Panels nested in a container are left alone; only top-level panels shift their
                // neighbours.
                if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(this.Container))
                {
                    return backvalue;
                }
                var form = model.FormMetaData;
                var info = model.GetLayoutInfo();
                var childPanels = info.Appearances.Where(x => x is PanelAppearance && StringUtils.EqualsIgnoreCase(((PanelAppearance)x).Container, this.Key)).Select(x => x as PanelAppearance).ToList();
                childPanels.ForEach(x =>
                {
                    // Collapsing sets each direct child panel's design height to 1; expanding
                    // restores it from the child's Height.
                    x.DesignHeight = Convert.ToInt32(e.Value) == 1 ? 1 : (int)x.Height;
                });

                // A collapsed panel counts as 40 high. With Height 200, collapsing gives an offset
                // of 40 - 200 = -160, and expanding gives +160.
                int oldHeight = Convert.ToInt32(e.OldValue) == 1 ? 40 : (int)this.Height;
                int newHeight = Convert.ToInt32(e.Value) == 1 ? 40 : (int)this.Height;

                int curZindex = this.ZOrderIndex;
                int offSetHeight = newHeight - oldHeight;
                // Later panels are top-level flow layouts that either sit at the same DesignTop
                // with a higher z-order or have a larger DesignTop; this panel itself is excluded
                // because its z-order is not above its own.
                var nextpanel = info.Appearances.Where(p => p is FlowLayoutPanelAppearance && ObjectUtils.IsNullOrEmptyOrWhiteSpace(((FlowLayoutPanelAppearance)p).Container) && (((FlowLayoutPanelAppearance)p).DesignTop == this.DesignTop && ((FlowLayoutPanelAppearance)p).ZOrderIndex > curZindex || ((FlowLayoutPanelAppearance)p).DesignTop > this.DesignTop)).Select(x => x as FlowLayoutPanelAppearance).ToList();
                nextpanel.ForEach(x =>
                {
                    // A panel never moved before has DesignTop 0, so its Top is the starting
                    // point: Top 300 with offset -160 gives DesignTop 140.
                    var olddValue = x.DesignTop == 0 ? (int)x.Top : x.DesignTop;
                    x.DesignTop = olddValue + offSetHeight;
                });
                // The property name is returned only when this branch ran.
                backvalue = "Unexpand";
            }
            return backvalue;
        }
	}
}
