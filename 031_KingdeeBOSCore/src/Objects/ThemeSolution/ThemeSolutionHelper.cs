/*
 * Supplies the theme color catalogue and helpers that work on its hex color strings.
 * GetKDThemeDefaultData builds a new list of six built-in categories. Each holds items with a
 * target key, a localized display name, a default color and the owning category Id. It then
 * appends the custom categories that SetCustomCategroy last stored in shared static state, and
 * lets an optional callback adjust the list. MergerThemeCategroyTakeItemInfo flattens categories
 * into one item list, which FindFistTargetColor searches by category Id and target key, preferring
 * a set Color over the default. The two Generate methods derive new color strings by rewriting an
 * input's alpha or channel bytes.
 */
using Kingdee.BOS.DataEntity.KDTheme;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace Kingdee.BOS.Core.Objects.ThemeSolution
{
    /// <summary>
    /// Holds only static members; the custom category list it keeps is shared by all callers rather
    /// than held per instance.
    /// </summary>
    public class ThemeSolutionHelper
    {
        /// <summary>
        /// Custom categories appended after the built-in ones on every GetKDThemeDefaultData call;
        /// SetCustomCategroy replaces the whole list and never stores null, since a null argument
        /// becomes an empty list.
        /// </summary>
        static List<KDThemeCategroy> _customCategroy = new List<KDThemeCategroy>();

        /// <summary>
        /// Read only through CustomNoSetThemeCategroy; nothing here adds to or replaces it, so
        /// whatever callers put into it through that property stays for later readers.
        /// </summary>
        static List<KDThemeCategroy> _customNoSetCategroy = new List<KDThemeCategroy>();

        /// <summary>
        /// Same as the overload below with no callback, so the result is the built-in categories
        /// followed by the current custom ones, unaltered.
        /// </summary>
        public static List<KDThemeCategroy> GetKDThemeDefaultData() {
            return GetKDThemeDefaultData(null);
        }

        /// <summary>
        /// 默认的所有主题数据
        /// </summary>
        /// <param name="otheraction"></param>
        /// <returns></returns>
        public static List<KDThemeCategroy> GetKDThemeDefaultData(Action<List<KDThemeCategroy>> otheraction)
        {
            // A new list and new built-in items are created on each call, so changing them does
            // not carry over to later calls; the custom entries come from the static field as they
            // are.
            var retlist = new List<KDThemeCategroy>();

            //导航栏
            var navigationBarCategory = new KDThemeCategroy();
            // The category Id is copied into each item's CategroyId below; FindFistTargetColor
            // matches on that pair, so every item's CategroyId must equal its category's Id.
            navigationBarCategory.Id = "NavigationBar";
            // Display names come from ResManager.LoadKDString with a resource key rather than
            // being fixed strings, so they can vary with the loaded resources.
            navigationBarCategory.Name = ResManager.LoadKDString("导航栏", "00231886000010891",SubSystemType.FORM ,Array.Empty<object>());
            // item is reassigned to a fresh list before each category, so every category gets its
            // own item list and the adds that follow fill only the category just assigned.
            var item = new List<KDThemeItemInfo>();
            navigationBarCategory.ThemeItemInfos = item;

            // o is likewise reassigned with new for every entry; reusing one instance would make
            // several entries share a single object.
            KDThemeItemInfo o = new KDThemeItemInfo();
            o.TargetKey = "NavigationBack";
            o.TargetName = ResManager.LoadKDString("主页导航栏背景色", "00231886000009019", SubSystemType.FORM, Array.Empty<object>());
            o.CategroyId = navigationBarCategory.Id;
            // Default colors are '#' plus hex digits, either six (RGB) or eight with a leading
            // alpha byte, the two lengths the Generate methods handle.
            o.DefColor = "#FF276FF5";
            item.Add(o);


            o = new KDThemeItemInfo();
            o.TargetKey = "NavigationFont";
            o.TargetName = ResManager.LoadKDString("主页导航栏字体颜色", "00231886000010893", SubSystemType.FORM, Array.Empty<object>());
           
            o.DefColor = "#FFFFFFFF";
            o.CategroyId = navigationBarCategory.Id;
            item.Add(o);

            retlist.Add(navigationBarCategory);

            //页签层
            var mainTabControlCategory =new KDThemeCategroy();
            mainTabControlCategory.Id= "MainTabControl";
            mainTabControlCategory.Name = ResManager.LoadKDString("页签层", "00231886000009021", SubSystemType.FORM, Array.Empty<object>());
            item= new List<KDThemeItemInfo>();
            mainTabControlCategory.ThemeItemInfos = item;

             o = new KDThemeItemInfo();
            o.TargetKey = "MainTabFontNormal";
            o.TargetName = ResManager.LoadKDString("主页签字体正常颜色", "00231886000009022", SubSystemType.FORM, Array.Empty<object>());
            o.DefColor = "#333333";
            o.CategroyId = mainTabControlCategory.Id;
            item.Add(o);

             o = new KDThemeItemInfo();
            o.TargetKey = "MainTabFontSelect";
            o.TargetName = ResManager.LoadKDString("主页签字体选中颜色", "00231886000010896", SubSystemType.FORM, Array.Empty<object>());
            o.DefColor = "#276FF5";
            o.CategroyId = mainTabControlCategory.Id;
            item.Add(o);

             o = new KDThemeItemInfo();
            o.TargetKey = "MainTabHeaderBack";
            o.TargetName = ResManager.LoadKDString("主页签头部背景色", "00231886000009024", SubSystemType.FORM, Array.Empty<object>());
            o.DefColor = "#F5F7FB";
            o.CategroyId = mainTabControlCategory.Id;
            item.Add(o);


             o = new KDThemeItemInfo();
            o.TargetKey = "MainTabPageBack";
            o.TargetName = ResManager.LoadKDString("主页签背景色", "00231886000009025", SubSystemType.FORM, Array.Empty<object>());
            o.DefColor = "#FAFCFF";
            o.CategroyId = mainTabControlCategory.Id;
            item.Add(o);

            retlist.Add(mainTabControlCategory);
            //操作层

            var mainToolBarCategory = new KDThemeCategroy();
            mainToolBarCategory.Id = "MainToolBar";
            mainToolBarCategory.Name = ResManager.LoadKDString("操作层", "00231886000009026", SubSystemType.FORM, Array.Empty<object>());
            item = new List<KDThemeItemInfo>();
            mainToolBarCategory.ThemeItemInfos = item;

            o = new KDThemeItemInfo();
            o.TargetKey = "MenuFontNormal";
            o.TargetName = ResManager.LoadKDString("菜单项字体正常颜色", "00231886000009027", SubSystemType.FORM, Array.Empty<object>());
            o.DefColor = "#010000";
            o.CategroyId = mainToolBarCategory.Id;
            item.Add(o);

            o = new KDThemeItemInfo();
            o.TargetKey = "MenuFontHover";
            o.TargetName = ResManager.LoadKDString("菜单项字体划过颜色", "00231886000009028", SubSystemType.FORM, Array.Empty<object>());
            o.DefColor = "#276FF5";
            o.CategroyId = mainToolBarCategory.Id;
            item.Add(o);

            o = new KDThemeItemInfo();
            o.TargetKey = "MenuItemBackHover";
            o.TargetName = ResManager.LoadKDString("菜单项划过背景色", "00231886000009029", SubSystemType.FORM, Array.Empty<object>());
            o.DefColor = "#E0EFFF";
            o.CategroyId = mainToolBarCategory.Id;
            item.Add(o);


            o = new KDThemeItemInfo();
            o.TargetKey = "MenuBack";
            o.TargetName = ResManager.LoadKDString("菜单背景色", "00231886000010903", SubSystemType.FORM, Array.Empty<object>());
            o.DefColor = "#FFFFFF";
            o.CategroyId = mainToolBarCategory.Id;
            item.Add(o);

            retlist.Add(mainToolBarCategory);

            //表格
            var billListCategory = new KDThemeCategroy();
            billListCategory.Id = "BillList";
            billListCategory.Name = ResManager.LoadKDString("表格", "00231886000009031", SubSystemType.FORM, Array.Empty<object>());
            item = new List<KDThemeItemInfo>();
            billListCategory.ThemeItemInfos = item;

            o = new KDThemeItemInfo();
            o.TargetKey = "HeadFont";
            o.TargetName = ResManager.LoadKDString("表格列头字体颜色", "00231886000009032", SubSystemType.FORM, Array.Empty<object>());
            o.DefColor = "#333333";
            o.CategroyId = billListCategory.Id;
            item.Add(o);

            o = new KDThemeItemInfo();
            o.TargetKey = "HeadBack";
            o.TargetName = ResManager.LoadKDString("表格列头背景色", "00231886000009033", SubSystemType.FORM, Array.Empty<object>());
            o.DefColor = "#E2E7EF";
            o.CategroyId = billListCategory.Id;
            item.Add(o);

            o = new KDThemeItemInfo();
            o.TargetKey = "HeadSplitLine";
            o.TargetName = ResManager.LoadKDString("表格列头分割线颜色", "00231886000009034", SubSystemType.FORM, Array.Empty<object>());
            o.DefColor = "#AAADB4";
            o.CategroyId = billListCategory.Id;
            item.Add(o);


            o = new KDThemeItemInfo();
            o.TargetKey = "TableBack";
            o.TargetName = ResManager.LoadKDString("表格背景色", "00231886000009035", SubSystemType.FORM, Array.Empty<object>());
            o.DefColor = "#FCFCFC";
            o.CategroyId = billListCategory.Id;
            item.Add(o);

            o = new KDThemeItemInfo();
            o.TargetKey = "TableSplitLine";
            o.TargetName = ResManager.LoadKDString("表格分割线颜色", "00231886000009036", SubSystemType.FORM, Array.Empty<object>());
            o.DefColor = "#D5D8DD";
            o.CategroyId = billListCategory.Id;
            item.Add(o);

            o = new KDThemeItemInfo();
            o.TargetKey = "TableCellSelectedBorder";
            o.TargetName = ResManager.LoadKDString("表格单元格选中框颜色", "00231886000009037", SubSystemType.FORM, Array.Empty<object>());
            o.DefColor = "#5582F3";
            o.CategroyId = billListCategory.Id;
            item.Add(o);

            o = new KDThemeItemInfo();
            o.TargetKey = "TableRowSelectedBack";
            o.TargetName = ResManager.LoadKDString("表格选中行背景色", "00231886000009038", SubSystemType.FORM, Array.Empty<object>());
            o.DefColor = "#E0E8FF";
            o.CategroyId = billListCategory.Id;
            item.Add(o);

            retlist.Add(billListCategory);
            //控件
            var controlCategory = new KDThemeCategroy();
            controlCategory.Id = "Control";
            controlCategory.Name = ResManager.LoadKDString("控件（通用）", "00231886000010912", SubSystemType.FORM, Array.Empty<object>());
            item = new List<KDThemeItemInfo>();
            controlCategory.ThemeItemInfos = item;


            o = new KDThemeItemInfo();
            o.TargetKey = "LinkControlFont";
            o.TargetName = ResManager.LoadKDString("链接颜色", "00231886000009040", SubSystemType.FORM, Array.Empty<object>());
            o.DefColor = "#5582F3";
            o.CategroyId = controlCategory.Id;
            item.Add(o);

            o = new KDThemeItemInfo();
            o.TargetKey = "ButtonControlBack";
            o.TargetName = ResManager.LoadKDString("按钮默认背景色", "00231886000009041", SubSystemType.FORM, Array.Empty<object>());
            o.DefColor = "#5582F3";
            o.CategroyId = controlCategory.Id;
            item.Add(o);

            o = new KDThemeItemInfo();
            o.TargetKey = "ButtonControlFont";
            o.TargetName = ResManager.LoadKDString("按钮默认字体颜色", "00231886000009042", SubSystemType.FORM, Array.Empty<object>());
            o.DefColor = "#FFFFFF";
            o.CategroyId = controlCategory.Id;
            item.Add(o);

            retlist.Add(controlCategory);

            //单据页签
            var tabControlCategory = new KDThemeCategroy();
            tabControlCategory.Id = "TabControl";
            tabControlCategory.Name = ResManager.LoadKDString("单据页签", "00231886000009043", SubSystemType.FORM, Array.Empty<object>());
            item = new List<KDThemeItemInfo>();
            tabControlCategory.ThemeItemInfos = item;


            o = new KDThemeItemInfo();
            o.TargetKey = "TabControlHeaderBack";
            o.TargetName = ResManager.LoadKDString("单据页签头部背景色", "00231886000009044", SubSystemType.FORM, Array.Empty<object>());
            o.DefColor = "#FCFCFC";
            o.CategroyId = tabControlCategory.Id;
            item.Add(o);

            o = new KDThemeItemInfo();
            o.TargetKey = "TabControlBack";
            o.TargetName = ResManager.LoadKDString("单据页签背景色", "00231886000009045", SubSystemType.FORM, Array.Empty<object>());
            o.DefColor = "#FCFCFC";
            o.CategroyId = tabControlCategory.Id;
            item.Add(o);

            o = new KDThemeItemInfo();
            o.TargetKey = "TabItemNormalFore";
            o.TargetName = ResManager.LoadKDString("单据页签项字体正常颜色", "00231886000009046", SubSystemType.FORM, Array.Empty<object>());
            o.DefColor = "#000000";
            o.CategroyId = tabControlCategory.Id;

            item.Add(o);

            o = new KDThemeItemInfo();
            o.TargetKey = "TabItemHoverFore";
            o.TargetName = ResManager.LoadKDString("单据页签项字体划过颜色", "00231886000009047", SubSystemType.FORM, Array.Empty<object>());
            o.DefColor = "#5797FF";
            o.CategroyId = tabControlCategory.Id;
            item.Add(o);


            o = new KDThemeItemInfo();
            o.TargetKey = "TabItemSelectFore";
            o.TargetName = ResManager.LoadKDString("单据页签项字体选中颜色", "00231886000010921", SubSystemType.FORM, Array.Empty<object>());
            o.DefColor = "#FCFCFC";
            o.CategroyId = tabControlCategory.Id;
            item.Add(o);

            o = new KDThemeItemInfo();
            o.TargetKey = "TabItemNormalBack";
            o.TargetName = ResManager.LoadKDString("单据页签项正常背景色", "00231886000009049", SubSystemType.FORM, Array.Empty<object>());
            // Alpha byte 00 under the leading-alpha form, so this default carries no opacity,
            // unlike the other entries.
            o.DefColor = "#00FFFFFF";
            o.CategroyId = tabControlCategory.Id;
            item.Add(o);

            o = new KDThemeItemInfo();
            o.TargetKey = "TabItemHoverBack";
            o.TargetName = ResManager.LoadKDString("单据页签项划过背景色", "00231886000010923", SubSystemType.FORM, Array.Empty<object>());
            o.DefColor = "#E0E8FF";
            o.CategroyId = tabControlCategory.Id;
            item.Add(o);

            o = new KDThemeItemInfo();
            o.TargetKey = "TabItemSelectBack";
            o.TargetName = ResManager.LoadKDString("单据页签项选中背景色", "00231886000009051", SubSystemType.FORM, Array.Empty<object>());
            o.DefColor = "#5582F3";
            o.CategroyId = tabControlCategory.Id;
            item.Add(o);

            // The six built-in categories are added in a fixed order (NavigationBar,
            // MainTabControl, MainToolBar, BillList, Control, TabControl) with 2, 4, 4, 7, 3 and 8
            // items, 28 in all.
            retlist.Add(tabControlCategory);
            //如果启用自定义的内容，则加入进去
            if (_customCategroy != null && _customCategroy.Count > 0)
            {
                // Custom categories come after the built-in ones, so after flattening with
                // MergerThemeCategroyTakeItemInfo, FindFistTargetColor picks a built-in item over
                // a custom one with the same category Id and target key.
                retlist.AddRange(_customCategroy);
            }

            if (otheraction != null)
            {
                // The callback runs last and receives the very list that is returned, so it can
                // add, remove or reorder categories, custom ones included.
                otheraction(retlist);
            }
            return retlist;
        }

        /// <summary>
        /// Flattens in category order and then item order, keeping duplicates; a null input gives
        /// an empty list and a category whose ThemeItemInfos is null adds nothing.
        /// </summary>
        public static List<KDThemeItemInfo> MergerThemeCategroyTakeItemInfo(List<KDThemeCategroy> categroys) {
            if (categroys == null) {
                return new List<KDThemeItemInfo>();
            }
            var retlist =  new List<KDThemeItemInfo>();
            foreach (KDThemeCategroy categroy in categroys) {
                if (categroy.ThemeItemInfos!=null) {
                    retlist.AddRange(categroy.ThemeItemInfos);
                }
            }
            return retlist;
        }


        /// <summary>
        /// 查找第一个目标颜色
        /// </summary>
        /// <param name="alliteminfos"></param>
        /// <param name="categroyId"></param>
        /// <param name="targetKey"></param>
        /// <returns></returns>
        public static string FindFistTargetColor(List<KDThemeItemInfo> alliteminfos, string categroyId, string targetKey) {
            // A null or empty list returns the empty string, the same value as no match, so
            // callers cannot tell the two cases apart.
            if (alliteminfos == null || alliteminfos.Count == 0) {
                return "";
            }
            // Both keys are compared with string.Equals, which is ordinal and case-sensitive, and
            // only the first match counts, so a later item with the same pair is ignored.
            var v= alliteminfos.FirstOrDefault(x=>x.TargetKey.Equals(targetKey)&&x.CategroyId.Equals(categroyId));
            if (v != null) {
                // A saved Color wins; if it is null, empty or whitespace the item's DefColor is
                // returned, e.g. an untouched NavigationBack item yields "#FF276FF5".
                if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(v.Color)) {
                    return v.DefColor;
                }
                return v.Color;
             }
            return "";
        }

        public static void SetCustomCategroy(List<KDThemeCategroy> cutom) {
            // A null argument resets to a new empty list rather than storing null, so
            // CustomThemeCategroy does not return null after this call.
            if (cutom == null) {
                _customCategroy= new List<KDThemeCategroy>();
                return;
            }
            // The caller's list object itself is stored, so later changes the caller makes to it
            // show up in subsequent GetKDThemeDefaultData results.
            _customCategroy= cutom;
        }


        /// <summary>
        /// 设置自定义内容
        /// </summary>
        public static List<KDThemeCategroy> CustomThemeCategroy { 
            // Returns the stored list itself; adding to it changes what GetKDThemeDefaultData
            // appends on its next call.
            get {
                return _customCategroy;
            } 
        }


        /// <summary>
        /// 没有设置过的内容
        /// </summary>
        public static List<KDThemeCategroy> CustomNoSetThemeCategroy
        {
            get
            {
                return _customNoSetCategroy;
            }
        }

        /// <summary>
        /// 生成悬浮颜色
        /// </summary>
        /// <param name="colorStr"></param>
        /// <returns></returns>
        public static string GenerateHoverColor(string colorStr) {
            // 0x66 is the alpha used when the input has six hex digits or when its alpha byte
            // fails to parse.
            int hover = 0x66;
            string rgb = colorStr;
            // Nine characters is read as '#AARRGGBB': the alpha is parsed, scaled to a fifth with
            // truncation, and removed so rgb becomes '#RRGGBB'. Example: "#FF276FF5" gives 255 *
            // 0.2 = 51 = 0x33, so the result is "#33276FF5".
            if (colorStr.Length == 9) {
                string hoverhex = colorStr.Substring(1, 2);
                if (int.TryParse(hoverhex, System.Globalization.NumberStyles.HexNumber, System.Globalization.CultureInfo.InvariantCulture, out hover)) {
                    hover =(int) (hover * 0.2);
                }
                else {
                    // Needed because a failed TryParse sets hover to 0, which would otherwise
                    // insert alpha 00.
                    hover = 0x66;
                }
                rgb = colorStr.Remove(1, 2);
            }
            // A seven-character string gets the alpha inserted after '#', e.g. "#276FF5" becomes
            // "#66276FF5"; "x2" writes lowercase digits. Strings of any other length come back
            // unchanged.
            if (rgb.Length == 7) {
             rgb= rgb.Insert(1, hover.ToString("x2"));
            }
            return rgb;
        }

        /// <summary>
        /// 生成颜色加深
        /// </summary>
        /// <param name="colorStr"></param>
        /// <returns></returns>
        public static string GenerateDeeperColor(string colorStr)
        {
            // 0xFF is the alpha used for six-digit input or an unparsable alpha; unlike
            // GenerateHoverColor, a parsed alpha is kept without scaling.
            int hover = 0xFF;
            string rgb = colorStr;
            if (colorStr.Length == 9)
            {
                string hoverhex = colorStr.Substring(1, 2);
                if (!int.TryParse(hoverhex, System.Globalization.NumberStyles.HexNumber, System.Globalization.CultureInfo.InvariantCulture, out hover))
                {
                    // Replaces the 0 that a failed TryParse leaves in hover.
                    hover = 0xFF;
                }
                rgb = colorStr.Remove(1, 2);
            }
            // Each of R, G and B is multiplied by 1.5, truncated and capped at 0xFF; a channel
            // that fails to parse becomes 0xFF. Example: "#276FF5" gives R 39 to 58 (0x3A), G 111
            // to 166 (0xA6), B 245 to 367, capped at 255, so the result is "#FF3AA6FF".
            if (rgb.Length == 7)
            {
                string oldR= rgb.Substring(1,2);
                int intR;
                if (int.TryParse(oldR, System.Globalization.NumberStyles.HexNumber, System.Globalization.CultureInfo.InvariantCulture, out intR))
                {
                    intR = (int)(intR *1.5);
                    if (intR > 0xFF) {
                        intR = 0xFF;
                    }
                }
                else
                {
                    intR = 0xFF;
                }


                string oldG = rgb.Substring(3, 2);
                int intG;
                if (int.TryParse(oldG, System.Globalization.NumberStyles.HexNumber, System.Globalization.CultureInfo.InvariantCulture, out intG))
                {
                    intG = (int)(intG * 1.5);
                    if (intG > 0xFF)
                    {
                        intG = 0xFF;
                    }
                }
                else
                {
                    intG = 0xFF;
                }

                string oldB = rgb.Substring(5, 2);
                int intB;
                if (int.TryParse(oldB, System.Globalization.NumberStyles.HexNumber, System.Globalization.CultureInfo.InvariantCulture, out intB))
                {
                    intB = (int)(intB * 1.5);
                    if (intB> 0xFF)
                    {
                        intB = 0xFF;
                    }
                }
                else
                {
                    intB = 0xFF;
                }

                // Output from this branch has a leading alpha byte and uppercase digits even when
                // the input had six digits; other input lengths skip the branch and are returned
                // unchanged.
                rgb = "#"+hover.ToString("X2") + intR.ToString("X2") + intG.ToString("X2") + intB.ToString("X2");
            }
            return rgb;
        }
    }
}
