/*
 * Builds the right-click menu for the print designer from whatever element is currently selected
 * in the page container. UpdateMenu reads the selection, picks a list of operation keys for that
 * element's type and stores it in menuOperations. AddMenuItem and BuildBarItems then turn each
 * stored key into a DevExpress bar button with a localized caption, an icon and an enabled state.
 * Each button's Name is set to its key, and the click handler maps that name back to an IOperation
 * bound to the same container. menuOperations is the state these methods share, so items must only
 * be built after UpdateMenu has chosen the keys.
 */
using Kingdee.BOS.Resource;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Actions.Operate;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Element;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Element.Grid;
using Kingdee.BOS.NotePrinting.ReportOne.Common.GUI.Core;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Utils;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Designer.Element;
using DevExpress.XtraBars;
using System.Collections.Generic;
using System.Windows.Forms;

namespace Kingdee.BOS.NotePrinting.ReportOne.Common.GUI.Core
{
    /// <summary>
    /// The key constants serve two purposes: they are the entries of menuOperations, and they
    /// become the Name of each created button, which is how a click is routed back to an operation.
    /// </summary>
    public class PopupMenuManager
    {

        /// <summary>
        /// 属性
        /// </summary>
        private const string Key_Properties = "properties";
        //剪切
        private const string Key_Cut = "cut";
        //复制
        private const string Key_Copy = "copy";
        //粘贴
        private const string Key_Paste = "paste";
        //全局复制
        private const string Key_StaticCopy = "staticcopy";
        //全局粘贴
        private const string Key_StaticPaste = "staticpaste";
        //复制样式
        private const string Key_CopyStyle = "copyStyle";
        //粘贴样式
        private const string Key_PasteStyle = "asteStyle";
        //删除
        private const string Key_Delete = "delete";

        private IConfigFileCreator configCreator;
        /// <summary>
        /// Stays null until the first UpdateMenu that finds a selection; every such call replaces
        /// it with a fresh array whose order is the order of the menu entries.
        /// </summary>
        private string[] menuOperations = null;
        /// <summary>
        /// Supplies the selection model, both clipboards used for paste enablement, and the core
        /// handed to every operation that is run.
        /// </summary>
        private PageContainer _core = null;

        public PopupMenuManager(IConfigFileCreator creator, PageContainer core)
        {
            configCreator = creator;
            _core = core;
        }

        /// <summary>
        /// Update the PopupMenu with configuration file.
        /// </summary>
        /// <param name="menu">could null</param>
        /// <param name="barManager"></param>
        /// <returns></returns>
        public PopupMenu UpdateMenu(PopupMenu menu, BarManager barManager)
        {
            #region 根据用户右键选择的对象类型构造右键菜单内容

            // With nothing selected the method returns null before touching the menu, so a menu
            // passed in keeps its previous items.
            ElementPath path = _core.GetSelectionModel().getCurrent();
            if (path == null)
            {
                return null;
            }

            // The last component of the selection path is the element the user actually
            // right-clicked, and its type alone decides the operation list below.
            IElement selectedElement = (IElement)path.getLastPathComponent();

            #region create menu content
            string menuKey = selectedElement.GetPopupMenuKey();

            //描载到界面上的页、列、行
            //不能（图片，标签...）上做复制
            if (selectedElement is AbstractR1Page)
            {
                //option
                menuOperations = new string[] {
                    Key_Paste,
                    Key_StaticPaste
                };
            }
            else if (selectedElement is AbstractRow || selectedElement is AbstractColumn)
            {
                //option
                menuOperations = new string[] {
                    Key_Properties,
                    Key_CopyStyle,
                    Key_PasteStyle
                };
            }

            //GridList 的数据区采用动态生成的表格列，结构较为特殊，右键菜单暂时支持设置样式功能
            else if (selectedElement is AbstractCell)
            {
                //option
                menuOperations = new string[] {
                    Key_Properties,
                    Key_CopyStyle,
                    Key_PasteStyle,
                    Key_Delete
                };
            }
            else//OBJECT,GRID_CELL
            {
                //option
                menuOperations = new string[] {
                    Key_Properties,
                    Key_Cut,
                    Key_Copy,
                    Key_Paste,
                    Key_CopyStyle,
                    Key_PasteStyle,
                    Key_Delete,
                    Key_StaticCopy,
                    Key_StaticPaste
                };
            }

            #endregion
            #endregion

            //当 menu 为空，新建菜单对象；否则清空菜单可供选择内容
            if (menu == null)
            {
                // A new menu is created only when the caller has none to reuse; later calls pass
                // it back, and only its links are rebuilt.
                menu = new PopupMenu(barManager);
                menu.Name = "menu";
            }
            else
            {
                // Clearing the old links stops the entries of the previous selection from piling
                // up with the new ones.
                menu.ItemLinks.Clear();
            }

            // add items to menu
            AddMenuItem(menu, barManager);
            return menu;
        }

        /// <summary>
        /// Creates new buttons for the current menuOperations, registers them with the bar manager
        /// and links them into the menu in that same order.
        /// </summary>
        private void AddMenuItem(PopupMenu menu, BarManager barManager)
        {
            BarItem[] items = BuildBarItems(barManager);
            barManager.Items.AddRange(items);
            menu.ItemLinks.AddRange(items);
        }


        private BarItem[] BuildBarItems(BarManager barManager)
        {
            List<BarItem> items = new List<BarItem>();
            // For example, a row selection gives three keys, so three buttons result: properties,
            // copy style and paste style.
            foreach (string key in menuOperations)
            {
                BarButtonItem item = new BarButtonItem();

                // Each recognised key gets its name set to the key itself; the click handler later
                // switches on that name.
                switch (key)
                {
                    //属性
                    case Key_Properties:
                        item.Caption = ResManager.LoadKDString("属性", "002024030006721", SubSystemType.DESIGNER);
                        item.Name = key;
                        item.ImageIndex = GetImageIndex("imgTbtn_formproperty", barManager);
                        break;
                    //剪切
                    case Key_Cut:
                        item.Caption = ResManager.LoadKDString("剪切", "002024030006619", SubSystemType.DESIGNER);
                        item.Name = key;
                        item.ImageIndex = GetImageIndex("imgTbtn_cut", barManager);
                        break;

                    //复制、局部复制
                    case Key_Copy:
                    // Copy and global copy share a case and an icon; only the caption differs,
                    // depending on which key is current.
                    case Key_StaticCopy:
                        item.Caption = key == Key_Copy ?
                            ResManager.LoadKDString("复制", "002024030006724", SubSystemType.DESIGNER)
                            : ResManager.LoadKDString("全局复制", "002024000004659", SubSystemType.DESIGNER);
                        item.Name = key;
                        item.ImageIndex = GetImageIndex("imgTbtn_copy", barManager);
                        break;

                    //粘贴、全局粘贴
                    case Key_Paste:
                        item.Caption = ResManager.LoadKDString("粘贴", "002024030006628", SubSystemType.DESIGNER);
                        item.Name = key;
                        item.ImageIndex = GetImageIndex("imgTbtn_paste", barManager);
                        // Paste is enabled from the ordinary clipboard's state at the moment the
                        // menu is built, not when it is clicked.
                        if (!_core.GetClipboard().isCanPaste())
                        {
                            item.Enabled = false;
                        }
                        break;
                    case Key_StaticPaste:
                        item.Caption = ResManager.LoadKDString("全局粘贴", "002024000015047", SubSystemType.DESIGNER);
                        item.Name = key;
                        item.ImageIndex = GetImageIndex("imgTbtn_paste", barManager);
                        // Global paste checks a separate clipboard, so the two paste entries can
                        // be enabled independently of each other.
                        item.Enabled = _core.GetStataicClipboard().isCanPaste();
                        break;

                    //复制样式
                    case Key_CopyStyle:
                        item.Caption = ResManager.LoadKDString("复制样式", "002024030006727", SubSystemType.DESIGNER);
                        item.Name = key;
                        item.ImageIndex = GetImageIndex("imgTbtn_copy", barManager);
                        break;

                    //粘贴样式
                    case Key_PasteStyle:
                        item.Caption = ResManager.LoadKDString("粘贴样式", "002024030006730", SubSystemType.DESIGNER);
                        item.Name = key;
                        item.ImageIndex = GetImageIndex("imgTbtn_paste", barManager);
                        break;

                    //删除
                    case Key_Delete:
                        item.Caption = ResManager.LoadKDString("删除", "002024030006622", SubSystemType.DESIGNER);
                        item.Name = key;
                        item.ImageIndex = GetImageIndex("imgTbtn_delete", barManager);
                        break;

                    // An unrecognised key gets an empty name, so the check below drops it and no
                    // button or handler is created for it.
                    default:
                        item.Name = "";
                        break;
                }

                // Only named buttons receive the click handler and reach the returned array.
                if (!string.IsNullOrWhiteSpace(item.Name))
                {
                    item.ItemClick += new ItemClickEventHandler(barManagerData_OnBarItemClick);
                    items.Add(item);
                }
            }
            return items.ToArray();
        }
        private void barManagerData_OnBarItemClick(object obj, ItemClickEventArgs e)
        {
            IOperation operate = null;
            // Dispatches on the button name, which BuildBarItems set to one of the key constants;
            // a name matching no case leaves operate null, and the click does nothing.
            switch (e.Item.Name)
            {
                //属性
                case Key_Properties:
                    operate = new Actions.Property.PropertyOperate();
                    break;

                //剪切
                case Key_Cut:
                    operate = new Actions.CutOperate();
                    break;

                //复制
                case Key_Copy:
                    operate = new Actions.CopyOperate();
                    break;

                //粘贴
                case Key_Paste:
                    operate = new Actions.PasteOperate();
                    break;

                //复制样式
                case Key_CopyStyle:
                    operate = new Actions.CopyStyleOperate();
                    break;

                //粘贴样式
                case Key_PasteStyle:
                    operate = new Actions.PasteStyleOperate();
                    break;

                //删除
                case Key_Delete:
                    operate = new Actions.DeleteOperate();
                    break;

                //全局复制
                case Key_StaticCopy:
                    operate = new Actions.StaticCopyOperate();
                    break;

                //全局粘贴
                case Key_StaticPaste:
                    operate = new Actions.StaticPasteOperate();
                    break;
            }
            if (operate != null)
            {
                // The core must be set before Operate, because the operation acts on the
                // container's current selection and clipboards.
                operate.SetCore(_core);
                operate.Operate();
            }
        }

        /// <summary>
        /// Returns the bar manager's image index for an icon key and loads the image into the
        /// shared list only once per key. An empty key, or any exception while loading, yields -1,
        /// and the button is then shown without an icon.
        /// </summary>
        private int GetImageIndex(string imageKey, BarManager barManager)
        {
            if (imageKey.Length == 0)
            {
                return -1;
            }

            try
            {
                // If the bar manager's Images is not an ImageList, a new list is created and
                // assigned to it, so later calls find and reuse that list.
                ImageList imageList = barManager.Images as ImageList;
                if (imageList == null)
                {
                    imageList = new ImageList();
                    // 32-bit depth keeps the alpha channel of the loaded icons.
                    imageList.ColorDepth = ColorDepth.Depth32Bit;
                    imageList.TransparentColor = System.Drawing.Color.Transparent;
                    barManager.Images = imageList;
                }
                // Reloads nothing for a key already present, so repeated menu builds reuse the
                // cached image and its index.
                if (imageList.Images.ContainsKey(imageKey) == false)
                {
                    imageList.Images.Add(imageKey, ResManager.LoadImage(imageKey));
                }
                return imageList.Images.IndexOfKey(imageKey);
            }
            catch
            {
                return -1;
            }
        }

        /// <summary>
        /// Holds an operation and runs it directly in PerformeAction; unlike the click handler, it
        /// does not call SetCore first.
        /// </summary>
        private class ActionWrapper
        {
            protected IOperation operate;
            public ActionWrapper(IOperation operate)
            {
                this.operate = operate;
            }

            public void PerformeAction()
            {
                operate.Operate();
            }
        }
    }
}
