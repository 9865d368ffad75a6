/*
 * Builds a WinForms preview of a mobile form from JSON metadata, on top of ExtUIBuilder.
 * CreateControl routes preview-specific xtypes such as charts to the mobile preview factory and
 * all others to the base builder. It then applies size, colors and font from the same config and
 * stores the control under its upper-cased id. GetControl reads that store before falling back to
 * the base lookup. The preview parameters give docked charts their height and scale fill-docked
 * ones.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using Kingdee.BOS.Core;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Util;
using Kingdee.BOS.WinForm.Ctrl;
using Kingdee.BOS.WinForm.Ctrl.MobileCtrl4Preview;
using Kingdee.BOS.WinForm.Ctrl.MobilePreviewCtrl;
using Kingdee.BOS.WinForm.Builder;
using System.Text;
using Kingdee.BOS.Resource;
namespace Kingdee.BOS.WinForm
{
    //为移动端使用的Builder
    class MobileUIBuilder : ExtUIBuilder
    {
        /// <summary>
        /// Extra width, in pixels, added to each preview text field's editor.
        /// </summary>
        private const int REMARKWIDTH = 30;
        private MobileFormPreviewParameters _previewPara; //预览参数
        private Dictionary<string, Control> controls;

        public MobileUIBuilder(JSONObject meta, Control panel, IContainer components) : this(meta, panel, components, new MobileFormPreviewParameters()) { }

        public MobileUIBuilder(JSONObject meta, Control panel, IContainer components, MobileFormPreviewParameters para)
            : base(meta, panel, components)
        {
            // The preview factory's default types are registered each time a builder is
            // constructed, before any CreateControl call needs them.
            KDMobileControlFatory4Preview.RegisterDefaultControlType();
            this._previewPara = para;
            controls = new Dictionary<string, Control>();
        }

        /// <summary>
        /// 创建客户端控件，并存储
        /// </summary>
        /// <param name="config"></param>        
        /// <returns></returns>
        public override Control CreateControl(JSONObject config)
        {
            Control ctrl = null;
            // The id is upper-cased so GetControl, which upper-cases its lookup, matches any
            // casing. Two configs whose ids differ only in case make the later controls.Add throw.
            string key = config.GetString("id").ToUpper();
            string xType = config.GetString("xtype");
            if (KDMobileCtl4PreviewSpeical.IsKDMobileCtl4PreviewXtype(xType))//如果控件是图表控件
            {
                List<string> listMobileCtrl = new List<string>() { "kdpointlinechart", "kdhistogram", "kdpiechart", "kdradarchart", "kdbarchart", "kdmap" };
                // Dock value 5 is DockStyle.Fill, the same value tested below. For these chart
                // xtypes the preview height is written into the config before the factory builds
                // the control.
                if (listMobileCtrl.Contains(xType) && config.ContainsKey("dock") && config.GetInt("dock") == 5)
                {
                    config.Put("height", _previewPara.Height);
                }
                ctrl = KDMobileControlFatory4Preview.GetInstance().CreateControl(config);
            }
            else
            {
                ctrl = base.CreateControl(config);
            }

            if (ctrl is KDMobileChart4Preview)//如果为图表控件，设置其宽高等属性
            {
                if (config.ContainsKey("dock") && config.GetInt("dock") == (int)DockStyle.Fill)
                {
                    // A fill-docked chart is pinned at the origin with width 320 and a height of
                    // 480 scaled by SizeRate and floored; for example, SizeRate 0.5 gives 240.
                    // Convert.ToInt16 throws above 32767.
                    ctrl.Top = 0;
                    ctrl.Width = 320;
                    ctrl.Left = 0;
                    //按预览缩放比例给图表设置高度
                    ctrl.Height = Convert.ToInt16(Math.Floor(480 * _previewPara.SizeRate));
                }
                else
                {
                    ctrl.Top = config.GetInt("y");
                    ctrl.Width = config.GetInt("width");
                    ctrl.Left = config.GetInt("x");
                    ctrl.Height = config.GetInt("height");
                }

            }
            //获取字体格式
            System.Drawing.Font font = GetFont(config);
            //获取背景色
            Color backColor = GetBackColor(config);
            //获取前景色
            Color foreColor = GetForeColor(config);

            //如果是布局容器(FlowLayoutPanel)
            if (ctrl is KDMobileEntry)
            {
                // KDMobileEntry is tested before KDFlowLayoutPanel because it is also cast to one.
                // It gets a fixed background and width 320 instead of the config backcolor.
                ctrl.BackColor = Color.FromArgb(237, 240, 245);
                //将容器宽度固定为320
                ctrl.Width = 320;
                //如果这个单据体里面还有别的单据体的话，设置为true
                ((KDFlowLayoutPanel)ctrl).IsRuntime = true;
            }
            else if (ctrl is KDFlowLayoutPanel)
            {
                ctrl.BackColor = backColor;
                //如果这个单据体里面还有别的单据体的话，设置为true
                ((KDFlowLayoutPanel)ctrl).IsRuntime = true;
            }
            else
            {
                ctrl.Margin = new Padding(0);
                ctrl.Padding = new Padding(0);
            }

            //设置文本框控件的格式，因为移动端的实现中将出去label之后的部分写入整个面板里面，所以将面板的属性设置到编辑控件，对面板颜色保持透明不变。
            if (ctrl is KDMobileItemContainer4Preview)
            {
                KDMobileItemContainer4Preview ctl4Preview = ctrl as KDMobileItemContainer4Preview;
                // The container's frame is not drawn. For text fields the editor is widened by
                // REMARKWIDTH (100 becomes 130, for example) and takes the font and fore color,
                // while the container turns transparent.
                ctl4Preview.DrawControlFrame = false;
                if (ctl4Preview.Control is KDMobileTextField4Preview)
                {
                    ctl4Preview.Control.Width = ctl4Preview.Control.Width + REMARKWIDTH;
                    ctl4Preview.BackColor = Color.Transparent;
                    ctl4Preview.Control.Font = font;
                    ctl4Preview.Control.ForeColor = foreColor;
                }
            }
            else if (ctrl is KDLabel)
            {
                ((KDLabel)ctrl).TextAlign = ContentAlignment.MiddleLeft;
            }

            // Containers get font and color only through their text editor above; every other
            // control, panels included, gets them directly.
            if (!(ctrl is KDMobileItemContainer4Preview))
            {
                ctrl.Font = font;
                ctrl.ForeColor = foreColor;
            }
            //把控件存起来
            controls.Add(key, ctrl);
            return ctrl;
        }
        /// <summary>
        /// 获取控件，优先从缓存中取
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public override Control GetControl(string key)
        {
            // Upper-casing matches the keys stored by CreateControl; ids not built here go to the
            // base lookup.
            if (controls.ContainsKey(key.ToUpper()))
            {
                return controls[key.ToUpper()];
            }
            return base.GetControl(key);
        }
        /// <summary>
        /// 获取预览控件的字体
        /// </summary>
        /// <param name="config"></param>
        /// <returns></returns>
        private Font GetFont(JSONObject config)
        {
            // Without a non-blank "font" entry the default control font is used. Otherwise the
            // entry is itself JSON, and only its fontSize is read.
            Font font = Control.DefaultFont;
            if (config.ContainsKey("font"))
            {
                string sFont = config.GetString("font");

                if (sFont != null && sFont.Trim().Length > 0)
                {
                    JSONObject jObj = sFont.ToJSONObject();
                    float fontSize = Convert.ToSingle(jObj.Get("fontSize"));
                    // Sizes above 10 are reduced by 10, so 14 becomes 4 while 9 or 10 stay as they
                    // are. The family name comes from the resource table.
                    if (fontSize > 10)
                    {
                        fontSize -= 10;
                    }
                    font = new Font(ResManager.LoadKDString("宋体", "002427030007495"), fontSize);//"宋体"
                }
            }
            return font;
        }
        /// <summary>
        /// 获取预览控件的前景色
        /// </summary>
        /// <param name="config"></param>
        /// <returns></returns>
        private Color GetForeColor(JSONObject config)
        {
            // Colors are four comma-separated integers in alpha, red, green, blue order; for
            // example, "255,0,0,255" is opaque blue. Black is the default when the entry is
            // missing or blank.
            Color foreColor = Color.Black;

            if (config.ContainsKey("forecolor"))
            {

                string sColor = config.GetString("forecolor");

                if (sColor != null && sColor.Trim().Length > 0)
                {
                    string[] colors = sColor.Split(',');
                    // Any other part count falls back to A255 R255 G255 B0. Non-numeric parts make
                    // int.Parse throw, and values outside 0 to 255 make FromArgb throw.
                    if (colors == null || colors.Length != 4)
                    {
                        colors = new String[] { "255", "255", "255", "0" };
                    }

                    int a = int.Parse(colors[0]);
                    int r = int.Parse(colors[1]);
                    int g = int.Parse(colors[2]);
                    int b = int.Parse(colors[3]);

                    foreColor = Color.FromArgb(a, r, g, b);
                }
            }

            return foreColor;
        }
        /// <summary>
        /// 获取预览控件的背景色
        /// </summary>
        /// <param name="config"></param>
        /// <returns></returns>
        private Color GetBackColor(JSONObject config)
        {
            // Uses the same parsing as GetForeColor, but the default is Transparent.
            Color backColor = Color.Transparent;

            if (config.ContainsKey("backcolor"))
            {

                string sColor = config.GetString("backcolor");

                if (sColor != null && sColor.Trim().Length > 0)
                {
                    string[] colors = sColor.Split(',');
                    if (colors == null || colors.Length != 4)
                    {
                        colors = new String[] { "255", "255", "255", "0" };
                    }

                    int a = int.Parse(colors[0]);
                    int r = int.Parse(colors[1]);
                    int g = int.Parse(colors[2]);
                    int b = int.Parse(colors[3]);

                    backColor = Color.FromArgb(a, r, g, b);
                }
            }

            return backColor;
        }
    }
}
