/*
 * Builds the data behind a message grid and collects operation results. K3DisplayerModel starts
 * from an empty dynamic object type and layout, adds a checkbox column under F_MultiSelectKey, and
 * then adds text columns. The text columns come either from a "~|~"-separated title or from
 * supplied field appearances. Each column's property is registered on the type, so messages added
 * later are dynamic objects of that type, and their cells are filled in column order.
 * OperateResultCollection holds OperateResult items, rejects null, and can report the keys of
 * failed items into a set the caller owns.
 */
using Kingdee.BOS.Core.Interaction;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;
using System;
using System.Collections.Generic;

namespace Kingdee.BOS.Core.DynamicForm
{
    [Serializable]
    public sealed  class K3DisplayerModel
    {
        /// <summary>
        /// Option variable names. The constructor stores the default form title under the first and
        /// the message limit under the second.
        /// </summary>
        public const string CST_FormTitle = "_FormTitle_";
        public const string CST_MaxMsgCount = "_MaxMsgCount_";
        public const string CST_HaveDiscardMsg = "_HaveDiscardMsg_";
        /// <summary>
        /// Separator that splits a title into column captions and a message into cell values.
        /// </summary>
        public const string CST_SplitChar = "~|~";
        /// <summary>
        /// Default stored under CST_MaxMsgCount when a model is created, so it is 50 unless a
        /// caller overwrites the Option variable.
        /// </summary>
        const int CST_DefaultMaxMsgCount = 50;

        private string _summaryMessage = string.Empty;

        /// <summary>
        /// Private, so models come only from the Create overloads. It gives each model a fresh
        /// type, layout and option set, localized OK and Cancel captions in the user's locale, IsOK
        /// false and MultiSelect false.
        /// </summary>
        private K3DisplayerModel(Context ctx)
        {
            this.DynamicObjectType = new Kingdee.BOS.Orm.Metadata.DataEntity.DynamicObjectType("f_displayer");
            this.LayoutInfo = new Kingdee.BOS.Core.Metadata.ControlElement.LayoutInfo("f_displayer_layout");
            this.Option = Kingdee.BOS.Orm.OperateOption.Create();
            this.Context = ctx;
            this.OKButton = new K3DisplayerButton() { Caption = new LocaleValue(ResManager.LoadKDString("确定", "002024030011587", SubSystemType.BOS), ctx.UserLocale.LCID) };
            this.CancelButton = new K3DisplayerButton() { Caption = new LocaleValue(ResManager.LoadKDString("取消", "002024030011590", SubSystemType.BOS), ctx.UserLocale.LCID) };
            this.IsOK = false;
            this.MultiSelect = false;
            this.Option.SetVariableValue(CST_FormTitle, ResManager.LoadKDString("云岭提示", "002024030011593", SubSystemType.BOS));
            this.Option.SetVariableValue(CST_MaxMsgCount, CST_DefaultMaxMsgCount);
        }
        public static K3DisplayerModel Create(Context ctx, string title)
        {
            K3DisplayerModel model = new K3DisplayerModel(ctx);
            // RemoveEmptyEntries drops blank captions, so "A~|~~|~B" yields two text columns, not
            // three.
            string[] titles = title.Split(new string[] { K3DisplayerModel.CST_SplitChar }, StringSplitOptions.RemoveEmptyEntries);
            Kingdee.BOS.Core.Metadata.FieldElement.FieldAppearance apMultiselect = K3DisplayerUtil.CreateDisplayerField<Kingdee.BOS.Core.Metadata.FieldElement.CheckBoxFieldAppearance, Kingdee.BOS.Core.Metadata.FieldElement.CheckBoxField>
                (ctx, K3DisplayerModel.FMultiSelectKey, ResManager.LoadKDString("选择", "002024030011596", SubSystemType.BOS), "", null);

            // The checkbox column is unlocked with default "0" and registered before any text
            // column, so it precedes them in the type's property order.
            apMultiselect.Locked = 0;
            apMultiselect.Field.DefValue = "0";
            apMultiselect.Field.RegisterDynamicProperty(model.DynamicObjectType);

            model.LayoutInfo.Add(apMultiselect);
            string key;
            Kingdee.BOS.Core.Metadata.FieldElement.FieldAppearance ap;
            foreach (string field in titles)
            {
                // Each key is "F" plus the first eight characters of a new GUID, so column keys
                // differ on every call and cannot be known in advance.
                key = string.Format("F{0}", Guid.NewGuid().ToString().Substring(0, 8));
                ap = K3DisplayerUtil.CreateDisplayerField
                    <Kingdee.BOS.Core.Metadata.FieldElement.TextFieldAppearance,
                    Kingdee.BOS.Core.Metadata.FieldElement.TextField>(ctx,
                    key,
                    field,
                    key, null);

                // The appearance is added to the layout even when it has no field, but it then
                // gets no property on the type.
                if (ap.Field != null)
                {
                    ap.Field.RegisterDynamicProperty(model.DynamicObjectType);
                }
                model.LayoutInfo.Add(ap);
            }
            model.DataObject = new List<K3DisplayerMessage>();
            return model;
        }

        public static K3DisplayerModel Create(Context ctx, Kingdee.BOS.Core.Metadata.FieldElement.FieldAppearance[] fieldApItems, Orm.Metadata.DataEntity.DynamicObjectType dtMessage = null)
        {
            K3DisplayerModel model = new K3DisplayerModel(ctx);
            Kingdee.BOS.Core.Metadata.FieldElement.FieldAppearance apMultiselect = K3DisplayerUtil.CreateDisplayerField<Kingdee.BOS.Core.Metadata.FieldElement.CheckBoxFieldAppearance, Kingdee.BOS.Core.Metadata.FieldElement.CheckBoxField>
                (ctx, K3DisplayerModel.FMultiSelectKey, ResManager.LoadKDString("选择", "002024030011596", SubSystemType.BOS), "", null);
            apMultiselect.Locked = 0;
            apMultiselect.Field.DefValue = "0";
            apMultiselect.Field.RegisterDynamicProperty(model.DynamicObjectType);

            model.LayoutInfo.Add(apMultiselect);

            foreach (Kingdee.BOS.Core.Metadata.FieldElement.FieldAppearance ap in fieldApItems)
            {
                // A width that is missing, non-numeric or not positive becomes "100" in the user's
                // locale. For example, Width "abc" fails to parse, leaves width at 0, and is
                // replaced.
                int width = 0;
                if (ap.Width != null)
                {
                    Int32.TryParse(ap.Width.ToString() , out width);
                }
                if (width <= 0)
                {
                    ap.Width = new LocaleValue("100", ctx.UserLocale.LCID);
                }
                model.LayoutInfo.Add(ap);
                // Field properties are registered on the built type only when no message type is
                // passed in.
                if (ap.Field != null && dtMessage == null)
                {
                    ap.Field.RegisterDynamicProperty(model.DynamicObjectType);
                }
            }
            if (dtMessage != null)
            {
                // The supplied type replaces the one the checkbox was registered on, so messages
                // take their properties from dtMessage alone.
                model.DynamicObjectType = dtMessage;
            }
            model.DataObject = new List<K3DisplayerMessage>();

            return model;
        }

        /// <summary>
        /// Backing list for messages, created empty by both Create overloads. The public members
        /// read and change it.
        /// </summary>
        private List<K3DisplayerMessage> DataObject { get; set; }

        internal Kingdee.BOS.Core.Metadata.ControlElement.LayoutInfo LayoutInfo { get; private set; }

        private string DiscardMsgText { get; set; }

        public Context Context { get; private set; }

        public Kingdee.BOS.Orm.Metadata.DataEntity.DynamicObjectType DynamicObjectType { get; private set; }

        public Kingdee.BOS.Orm.OperateOption Option { get; private set; }

        public K3DisplayerButton OKButton { get; private set; }

        public K3DisplayerButton CancelButton { get; private set; }

        public bool IsOK { get; private set; }

        public bool MultiSelect { get; set; }

        public string BarItemKey { get; private set; }

        public Kingdee.BOS.Core.Metadata.FieldElement.FieldAppearance[] FieldAppearances
        {
            get
            {
                // Returns a new array on each call, so changing the array does not change the
                // layout.
                return this.LayoutInfo.GetFieldAppearances().ToArray();
            }
        }

        public K3DisplayerMessage[] Messages
        {
            get
            {
                // Snapshot of the message list. Later adds or removals do not show in an array
                // already returned.
                return this.DataObject.ToArray();
            }
        }

        public string SummaryMessage
        {
            get
            {
                // Two line breaks are inserted only when the summary is not blank. Summary "Done"
                // with discard text "X" gives "Done\r\n\r\nX", and an empty summary gives only the
                // discard text.
                return string.Format("{0}{1}{2}",
                    this._summaryMessage,
                    string.IsNullOrWhiteSpace(this._summaryMessage) ? "" : "\r\n\r\n",
                    this.DiscardMsgText);
            }
            set
            {
                this._summaryMessage = value;
            }
        }

        public string LargeTextDisplayFormat
        {
            get;
            set;
        }
           

        /// <summary>
        /// Key of the leading checkbox column that both Create overloads add.
        /// </summary>
        public const string FMultiSelectKey = "F_MultiSelectKey";
      
        public K3DisplayerMessage AddMessage(string message)
        {
            var msg = new K3DisplayerMessage(new Kingdee.BOS.Orm.DataEntity.DynamicObject(this.DynamicObjectType));
            this.DataObject.Add(msg);
            // StringSplitOptions.None keeps empty parts, so each part stays aligned with its
            // column, e.g. "A~|~~|~C" fills three columns with "A", "" and "C".
            string[] content = message.Split(new string[] { K3DisplayerModel.CST_SplitChar }, StringSplitOptions.None);
            // Filling starts at property 1, so property 0 receives no text. In models from Create,
            // the checkbox is registered first.
            int i = 1;
            foreach (string c in content)
            {
                // Extra parts are dropped. With three properties, "A~|~B~|~C" sets A and B and
                // ignores C, and fewer parts leave the remaining properties unset.
                if (i >= msg.DataEntity.DynamicObjectType.Properties.Count)
                {
                    break;
                }
                msg.SetValue(msg.DataEntity.DynamicObjectType.Properties[i], c);
                i++;
            }
            return msg;
        }

        /// <summary>
        /// Adds the message as given, without checking that its entity uses this model's type.
        /// </summary>
        public void AddMessage(K3DisplayerMessage message)
        {
            this.DataObject.Add(message);
        }

        public void ClearMessage()
        {
            this.DataObject.Clear();
        }

        public bool RemoveMessage(K3DisplayerMessage message)
        {
            bool exist = this.DataObject.Remove(message);
            return exist;
        }

        public bool RemoveMessage(int index)
        {
            bool exist = false;
            // An index outside 0..Count-1 returns false without touching the list.
            if (index >= 0 && index < this.DataObject.Count)
            {
                exist = this.DataObject.Remove(this.DataObject[index]);
            }
            return exist;
        }

        /// <summary>
        /// 设置列宽
        /// </summary>
        /// <param name="columnIndex"></param>
        /// <param name="width"></param>
        public void SetColumnWidth(int columnIndex, int width)
        {
            // Silently returns on a missing layout, an out-of-range column or a negative width.
            // Zero is accepted as a width.
            if (this.LayoutInfo == null || LayoutInfo.Appearances == null) return;

            // Column indexes count every layout appearance, so in models from Create index 0 is
            // the checkbox column and text columns start at 1.
            if (columnIndex < 0 || columnIndex > LayoutInfo.Appearances.Count - 1) return;

            if (width < 0) return;

            // Only the value for the current user's locale is written, and any other locale
            // entries stay as they were.
            LayoutInfo.Appearances[columnIndex].Width[this.Context.UserLocale.LCID] = width.ToString();
        }
    }


    /// <summary>
    /// Collection of operation results. When built with a key set, every failed result inserted
    /// that has a primary key adds that key to the set, and duplicate keys collapse there. The
    /// success and fail filters return new collections.
    /// </summary>
    [Serializable]
    public class OperateResultCollection : System.Collections.ObjectModel.Collection<OperateResult>
    {
        /// <summary>
        /// Shared with the caller and may be null. It is filled here and never read.
        /// </summary>
        private HashSet<Object> _shouldRemovePk;

        public OperateResultCollection() { }

        public OperateResultCollection(HashSet<Object> shouldRemovePk)
        {
            _shouldRemovePk = shouldRemovePk;
        }

        /// <summary>
        /// 从集合中获取指定主键的操作结果
        /// </summary>
        /// <param name="pkValue"></param>
        /// <returns></returns>
        public OperateResult GetResultByPKValue(Object pkValue)
        {
            OperateResult findResult = null;
            foreach (OperateResult result in this.Items)
            {
                // Compares string forms without regard to case, so a long key 1001 matches "1001".
                // Returns the first match, or null if none matches.
                if (result.PKValue != null && result.PKValue.ToString().Equals(pkValue.ToString(), StringComparison.OrdinalIgnoreCase))
                {
                    findResult = result;
                    break;
                }
            }

            return findResult;
        }

        protected override void InsertItem(int index, OperateResult item)
        {
            if (item == null)
            {
                throw new ArgumentNullException("item");
            }

            // The item is stored first. A failed item's key is recorded only if that insertion did
            // not throw.
            base.InsertItem(index, item);

            //实现失败的操作去重
            if (_shouldRemovePk != null && !item.SuccessStatus && item.PKValue != null)
            {
                _shouldRemovePk.Add(item.PKValue);
            }
        }

        /// <summary>
        /// 获取操作成功的操作结果
        /// </summary>
        /// <returns></returns>
        public OperateResultCollection GetSuccessResult()
        {
            return GetResult(true);
        }

        /// <summary>
        /// 获取操作失败的操作结果
        /// </summary>
        /// <returns></returns>
        public OperateResultCollection GetFailResult()
        {
            return GetResult(false);
        }

        private OperateResultCollection GetResult(bool successStatus)
        {
            // Built without a key set, so results copied into the filtered collection are not
            // recorded a second time.
            OperateResultCollection result = new OperateResultCollection();

            foreach (OperateResult r in this.Items)
            {
                if (r.SuccessStatus == successStatus)
                {
                    result.Add(r);
                }
            }

            return result;
        }
    }
}
