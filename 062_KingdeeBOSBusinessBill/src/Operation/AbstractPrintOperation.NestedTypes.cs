/*
 * Nested helper types for print operations, plus a method that builds a selection tree.
 * PrintCommandArg pairs a group of print jobs with a fresh GUID key and exposes settings from the
 * optional BeforeNotePrintEventArgs. BarItemsBuilder turns nine default preview toolbar buttons,
 * with optional per-button visibility overrides, into toolbar JSON. CompareFunction orders
 * DynamicObjects by a comma-separated "field direction" list. GenerateListViewSelectNode converts
 * the list selection for one bill into a three-level PrintSelectNode tree: the bill, one node per
 * given entry id, and the selected rows that match each entry id.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.Enums;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.NotePrint;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;

namespace Kingdee.BOS.Business.Bill.Operation
{
    /// <summary>
    /// 打印操作的抽象插件类.
    /// </summary>
    public abstract partial class AbstractPrintOperation : AbstractDynamicFormOperation
    {
        private static readonly string Key = "key";

        private static readonly string Value = "value";

        private static readonly string Empty = "empty";

        /// <summary>
        /// 打印分批大小.
        /// </summary>
        private int _patchPrintPage = 80;

        public int ALLUSER = -1;

        #region protected method

        /// <summary>
        /// 客户端的打印参数.
        /// </summary>
        internal class InnerPrintOption
        {
            // 打印完成，需要执行的动作
            public Action AfterNotePrint;

            // 单据套打后命令下发，传递点击事件
            public Action<string, List<PrintJob>> AfterSingleNotePrintCommandSend;
        }

        /// <summary>
        /// 单据套打的命令.
        /// </summary>
        internal class PrintCommandArg
        {            
            /// <summary>
            /// Set once in the constructor to a new GUID string, so every command object gets its
            /// own key.
            /// </summary>
            public string PrintActionKey { get; private set; }

            public List<PrintJob> PrintJobs { get; private set; }
            
            private readonly BeforeNotePrintEventArgs _eventArgs;

            public string PrintType
            {
                // Every value read from the event args returns null when the command was built
                // without args.
                get { return _eventArgs?.PrintType; }
            }

            public string PrintBarName
            {
                get { return _eventArgs?.PrintBarName; }
            }

            public JSONObject PageNumber
            {
                get { return _eventArgs?.PageNumberSetting; }
            }

            public string Printer
            {
                get
                {
                    // Only the first job's printer is reported, and an empty job list gives null.
                    // PrintJobs itself must not be null, because FirstOrDefault throws on a null
                    // source.
                    var printJob = PrintJobs.FirstOrDefault();
                    return printJob?.Printer;
                }
            }

            public BeforeNotePrintEventArgs EventArgs
            {
                get { return _eventArgs; }
            }

            public bool ShowPreviewButton
            {
                // With no event args the preview button defaults to shown. Otherwise the args
                // decide.
                get { return _eventArgs == null || _eventArgs.ShowPreviewButton; }
            }

            public PrintCommandArg(List<PrintJob> groupPrintJobs, BeforeNotePrintEventArgs e)
            {
                PrintActionKey = System.Guid.NewGuid().ToString();
                PrintJobs = groupPrintJobs;
                _eventArgs = e;
            }
        }

        /// <summary>
        ///  根据服务返回自动构建新的Toolar的参数
        /// </summary>
        private class BarItemsBuilder
        {
            // 默认的菜单项
            private static readonly List<BarItem> _defauLtBarItemList;

            // 预览界面的配置
            private JSONObject configObj;

            // 初始化默认的预览菜单
            static BarItemsBuilder()
            {
                // The default set holds nine buttons in output order. Print, the four navigation
                // buttons and Close are visible, while page setup and both zoom buttons are hidden
                // unless a config overrides them.
                _defauLtBarItemList = new List<BarItem>() {
                    new BarItem(KeyConst.Print, "tbtn_print.gif", true),
                    new BarItem(KeyConst.PageSetup, "tbtn_pagesetup.gif"),
                    new BarItem(KeyConst.First, "tbtn_first.gif", true, "Shift + Home"),
                    new BarItem(KeyConst.Previous, "tbtn_previous.gif", true, "Shift + PageUp"),
                    new BarItem(KeyConst.Next, "tbtn_next.gif", true, "Shift + PageDown"),
                    new BarItem(KeyConst.Last, "tbtn_last.gif", true, "Shift + End"),
                    new BarItem(KeyConst.ZoomOut, "tbtn_zoomout.gif"),
                    new BarItem(KeyConst.ZoomIn, "tbtn_zoomin.gif"),
                    new BarItem(KeyConst.Close, "tbtn_quit.gif", true),
                };
            }

            /// <summary>
            /// config may be null. SetKeyOption creates it the first time an option is set.
            /// </summary>
            public BarItemsBuilder(JSONObject config = null)
            {
                configObj = config;
            }

            // 设置打印按钮是否可见
            public BarItemsBuilder SetPrintBarItemVisible(bool visible)
            {
                // Returns the builder so that calls can be chained before CreateConfig.
                SetKeyOption(KeyConst.Print, KeyConst.Visible, visible);
                return this;
            }

            /// <summary>
            /// Writes config[key][optionKey] = value, creating the outer object and the per-key
            /// object when they are absent.
            /// </summary>
            private void SetKeyOption(string key, string optionKey, object value)
            {
                if (configObj == null)
                {
                    configObj = new JSONObject();
                }

                if (!configObj.ContainsKey(key))
                {
                    configObj[key] = new JSONObject();
                }

                // If the key already holds something other than a JSON object, the option is
                // dropped and the existing value is left unchanged.
                if (!(configObj[key] is JSONObject optionObj))
                {
                    return;
                }

                optionObj[optionKey] = value;
            }

            private JSONObject GetKeyOptions(string key)
            {
                // A missing config or key yields null, which ConvertToJsonObj treats as no
                // overrides.
                if (configObj == null || !configObj.ContainsKey(key))
                {
                    return null;
                }

                return configObj[key] as JSONObject;
            }

            // 生成打印预览界面菜单的Json配置
            internal JSONObject CreateConfig()
            {
                var toolBarObj = new JSONObject();

                var id = "ToolBar";

                toolBarObj["id"] = id;
                toolBarObj["xtype"] = "toolbar";

                var itemsArray = new JSONArray();

                // Output order and membership follow the default list only. A config key that
                // matches no default button id has no effect.
                foreach (var barItem in _defauLtBarItemList)
                {
                    if (barItem == null)
                    {
                        continue;
                    }
                    var option = GetKeyOptions(barItem.Id);

                    var itemConfig = barItem.ConvertToJsonObj(option);

                    itemsArray.Add(itemConfig);
                }

                toolBarObj["items"] = itemsArray;

                return toolBarObj;
            }

            // 预览工具栏条目
            private class BarItem
            {
                public readonly string Id;
                public readonly string Icon;
                public readonly bool Visible;
                public readonly string ShortCut;

                public BarItem(string id, string icon, bool visible = false, string shortCut = null)
                {
                    Id = id;
                    Icon = icon;
                    Visible = visible;
                    ShortCut = shortCut;
                }

                /// <summary>
                /// Maps a button id to its localized caption. An id outside the nine KeyConst
                /// buttons, or a blank id, gives null text.
                /// </summary>
                private string LoadBarItemMultiLang()
                {
                    if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(this.Id))
                    {
                        return null;
                    }

                    switch (this.Id)
                    {
                        case KeyConst.Print:
                            return ResManager.LoadKDString("打印", "014002000001156");
                        case KeyConst.PageSetup:
                            return ResManager.LoadKDString("页面设置", "014002000001159");
                        case KeyConst.First:
                            return ResManager.LoadKDString("首页", "014002000001162");
                        case KeyConst.Previous:
                            return ResManager.LoadKDString("上一页", "014002000001165");
                        case KeyConst.Next:
                            return ResManager.LoadKDString("下一页", "014002000001168");
                        case KeyConst.Last:
                            return ResManager.LoadKDString("末页", "014002000001171");
                        case KeyConst.ZoomOut:
                            return ResManager.LoadKDString("放大", "014002000001174");
                        case KeyConst.ZoomIn:
                            return ResManager.LoadKDString("缩小", "014002000001177");
                        case KeyConst.Close:
                            return ResManager.LoadKDString("退出", "014002000001180");
                        default:
                            return null;

                    }
                }

                public JSONObject ConvertToJsonObj(JSONObject option)
                {
                    var jsonData = new JSONObject();

                    // The shortcut property is emitted only when one was given, so Page Setup,
                    // Zoom and Close carry no shortcut key.
                    if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(ShortCut))
                    {
                        jsonData["shortcut"] = ShortCut;
                    }

                    jsonData["xtype"] = "button";
                    jsonData["id"] = Id;
                    jsonData["showTitle"] = true;
                    jsonData["text"] = LoadBarItemMultiLang();
                    jsonData["tooltipType"] = "title";
                    jsonData["disabled"] = false;
                    jsonData["visible"] = Visible;
                    // An override replaces the default visibility. For example, after
                    // SetPrintBarItemVisible(false), tbPrint is emitted with visible false even
                    // though its default is true.
                    if (option != null && option.ContainsKey(KeyConst.Visible))
                    {
                        jsonData["visible"] = option[KeyConst.Visible];
                    }
                    jsonData["icon"] = Icon;
                    jsonData["showprocessbar"] = false;

                    return jsonData;
                }
            }

            // 常量定义
            private static class KeyConst
            {
                public const string Print = "tbPrint";

                public const string PageSetup = "tbPageSetup";

                public const string First = "tbFirst";

                public const string Previous = "tbPrevious";

                public const string Next = "tbNext";

                public const string Last = "tbLast";

                public const string ZoomOut = "tbZoomOut";

                public const string ZoomIn = "tbZoomIn";

                public const string Close = "tbClose";

                public const string Visible = "visible";
            }
        }

        /// <summary>
        /// 报表格式打印参数
        /// </summary>
        internal class RptPrintArgs
        {
            /// <summary>
            /// 系统参数
            /// </summary>
            public List<ReportAdvantageSetting> RptAdvantageSettings;

            /// <summary>
            /// 打印模式
            /// </summary>
            public PrintModelType PrintModelType;
        }

        /// <summary>
        /// 打印模式类型
        /// </summary>
        internal enum PrintModelType
        {
            /// <summary>
            /// 默认打印
            /// </summary>
            Default,

            /// <summary>
            /// 报表格式打印
            /// </summary>
            Advanced,

            /// <summary>
            /// 交互打印
            /// </summary>
            Interactive
        }

        /// <summary>
        /// 排序比较类
        /// </summary>
        internal class CompareFunction
        {
            //业务系统传入的排序字段，以逗号分隔，形如"field1 desc,field2 asc"
            private List<Tuple<string, int>> sortFieldKey;

            /// <summary>
            /// 构造方法
            /// </summary>
            /// <param name="sortKey">排序规则，以逗号分隔，形如"field1 desc,field2 asc"</param>
            public CompareFunction(string sortKey)
            {
                // Each comma-separated entry is split at its first space. For example, "F.No
                // desc,FDate asc" becomes [("F_No", -1), ("FDate", 1)]. An entry with no space is
                // skipped, and any direction other than ASC in any case counts as descending. A
                // space after a comma makes the field name empty, because " FDate asc" splits at
                // index 0.
                sortFieldKey = new List<Tuple<string, int>>();
                string[] allKeyValue = sortKey.Split(new char[] {','});

                foreach (string keyValue in allKeyValue)
                {
                    int spaceIdx = keyValue.IndexOf(' ');
                    if (spaceIdx != -1)
                    {
                        // Dots become underscores, so "F.No" is looked up as the property "F_No".
                        string sortFiled = keyValue.Substring(0, spaceIdx).Replace('.', '_');
                        string sortOrder = keyValue.Substring(spaceIdx + 1);
                        if (StringUtils.EqualsIgnoreCase(sortOrder, "ASC"))
                        {
                            sortFieldKey.Add(new Tuple<string, int>(sortFiled, 1));
                        }
                        else
                        {
                            sortFieldKey.Add(new Tuple<string, int>(sortFiled, -1));
                        }
                    }
                }
            }

            /// <summary>
            /// 动态对象排序比较方法
            /// </summary>
            /// <param name="objA">对象A</param>
            /// <param name="objB">对象B</param>
            /// <returns></returns>
            public int Compare(DynamicObject objA, DynamicObject objB)
            {
                // Null sorts before any object, and two nulls are equal.
                if (objA == null)
                {
                    if (objB == null)
                    {
                        return 0;
                    }
                    return -1;
                }
                if (objB == null)
                {
                    return 1;
                }

                foreach (Tuple<string, int> tuple in sortFieldKey)
                {
                    // A sort field missing from either object's type is skipped, and the next
                    // field decides. Values are compared as strings, so with ascending order "10"
                    // sorts before "9". The direction multiplier then flips the sign for
                    // descending fields.
                    if (objA.DynamicObjectType.Properties.ContainsKey(tuple.Item1) && objB.DynamicObjectType.Properties.ContainsKey(tuple.Item1))
                    {
                        string valA = ObjectUtils.Object2String(objA[tuple.Item1]);
                        string valB = ObjectUtils.Object2String(objB[tuple.Item1]);
                        if (valA != valB)
                        {
                            return valA.CompareTo(valB) * tuple.Item2;
                        }
                    }
                }

                // Objects that tie on every usable sort field compare as equal.
                return 0;
            }
        }

        /// <summary>
        /// 套打分组对象
        /// </summary>
        internal struct EntityDataCollection
        {
            /// <summary>
            /// 对象的元数据信息
            /// </summary>
            public Entity CurEntity;
            
            /// <summary>
            /// 对应实体的动态对象集合
            /// </summary>
            public DynamicObjectCollection ObjCollection;

            /// <summary>
            /// Stores an entity's metadata together with its row collection.
            /// </summary>
            public EntityDataCollection(Entity entity, DynamicObjectCollection data)
            {
                CurEntity = entity;
                ObjCollection = data;
            }
        }
        #endregion
        
        /// <summary>
        /// 构造通用套打树结构
        /// </summary>
        /// <param name="billId"></param>
        /// <param name="entryIds"></param>
        /// <returns></returns>
        protected PrintSelectNode GenerateListViewSelectNode(string billId, List<string> entryIds)
        {
            // Keeps only the selected list rows that belong to this bill. If none do, the method
            // returns null.
            var selectRow = this.ListView.SelectedRowsInfo.Where(x => x.PrimaryKeyValue == billId).ToList();
            PrintSelectNode topSelectNode = null;

            if (selectRow.Count == 0)
            {
                return topSelectNode;
            }

            var list = this.ListView.Model.FilterParameter.SelectedEntities;
            // Without a selected ENTRY entity no tree is built, so callers must handle a null
            // result.
            if (list.FirstOrDefault(x => x.EntityType == BOSEnums.Enum_EntityType.ENTRY) == null)
            {
                return topSelectNode;
            }

            // The keys come from the first BILL, SUBTABLE and ENTRY entities among the selected
            // entities. A missing BILL or SUBTABLE entity makes FirstOrDefault return null before
            // .Key is read.
            var mainTableKey = list.FirstOrDefault(x => x.EntityType == BOSEnums.Enum_EntityType.BILL).Key;
            var groupTableKey = list.FirstOrDefault(x => x.EntityType == BOSEnums.Enum_EntityType.SUBTABLE).Key;
            var entryTableKey = list.FirstOrDefault(x => x.EntityType == BOSEnums.Enum_EntityType.ENTRY).Key;

            topSelectNode = new PrintSelectNode()
            {
                EntityKey = mainTableKey,
                PrimaryKeyValue = billId
            };

            topSelectNode.SelectNode = new List<PrintSelectNode>();

            // Every given entry id gets a middle node keyed by the SUBTABLE entity, even when no
            // selected row matches it. In that case the node's child list stays empty.
            foreach (var entryRowId in entryIds)
            {
                var middleNode = new PrintSelectNode()
                {
                    EntityKey = groupTableKey,
                    PrimaryKeyValue = entryRowId,
                    SelectNode = new List<PrintSelectNode>()
                };
                topSelectNode.SelectNode.Add(middleNode);
                // Matching uses EntryPrimaryKeyValue. The bottom node's key is read from the row's
                // FieldValues under the ENTRY entity key, so that field must be present in each
                // matching row.
                var selectEntryRowIds = selectRow.Where(x => x.EntryPrimaryKeyValue == entryRowId).ToList();

                foreach (var selectedRow in selectEntryRowIds)
                {
                    var bottomNode = new PrintSelectNode()
                    {
                        EntityKey = entryTableKey,
                        PrimaryKeyValue = selectedRow.FieldValues[entryTableKey]
                    };
                    middleNode.SelectNode.Add(bottomNode);
                }
            }

            return topSelectNode;
        }
    }
}
