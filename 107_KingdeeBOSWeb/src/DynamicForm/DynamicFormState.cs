// Kingdee.BOS.Web (own logic): the client state of one page: the control properties set on the server and
// the actions (property changes, control method calls, focus...) waiting to be sent to the client. Each
// action is {"actionname": ..., "params": ...}; control method calls carry CallParameter items.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.BarElement;
using Kingdee.BOS.Core.Metadata.ControlElement;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Web.Core;

namespace Kingdee.BOS.Web.DynamicForm
{
    /// <summary>
    /// Keeps a page's pending client actions in three queues (before, main and after) under one
    /// lock. It also keeps a server copy of control properties and the focus and selection of each
    /// entity. Property setters cache the value under a "control|row|property" key and also queue a
    /// SetControlProperty action, so reads return what was last sent. Most helpers, such as
    /// visibility, precision, bar items and row operations, are thin wrappers over that or over
    /// InvokeControlMethod. GetActions drains the queues in before, main, after order, so each call
    /// returns only actions added since the last drain.
    /// </summary>
    public class DynamicFormState : IDynamicFormState
    {
        /// <summary>
        /// RemoveCalls matches queued actions on this name when it pulls control method calls out
        /// of a queue.
        /// </summary>
        public const string InvokeControlMethodAction = "InvokeControlMethod";

        /// <summary>
        /// This one lock guards all three queues and every dictionary below. Each access takes it
        /// separately.
        /// </summary>
        private readonly object sync = new object();

        /// <summary>
        /// Filled by PreInvokeControlMethod. GetActions emits these ahead of the main queue.
        /// </summary>
        private readonly List<JSONObject> preActions = new List<JSONObject>();

        private readonly List<JSONObject> actions = new List<JSONObject>();

        /// <summary>
        /// Filled by AftInvokeControlMethod. GetActions emits these after everything else.
        /// </summary>
        private readonly List<JSONObject> aftActions = new List<JSONObject>();

        /// <summary>
        /// Keyed by PropertyKey and compared ignoring case, so "Visible" and "visible" share one
        /// entry.
        /// </summary>
        private readonly Dictionary<string, object> properties = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);

        /// <summary>
        /// Written by SetFocus. An entity with no entry reads as -1 in GetFocusRowIndex.
        /// </summary>
        private readonly Dictionary<string, int> focusRows = new Dictionary<string, int>(StringComparer.OrdinalIgnoreCase);

        private readonly Dictionary<string, string> focusFields = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

        /// <summary>
        /// AddSelectedRows appends without checking, so the same row can appear more than once.
        /// </summary>
        private readonly Dictionary<string, List<int>> selectedRows = new Dictionary<string, List<int>>(StringComparer.OrdinalIgnoreCase);

        public BusinessInfo BusinessInfo { get; private set; }

        public LayoutInfo LayoutInfo { get; private set; }

        public Dictionary<string, LayoutInfo> FlexLayouts { get; private set; }

        public bool NewRowAutoFocus { get; set; }

        /// <summary>
        /// The parts are joined with "|": ("F1", -1, "visible") gives "F1|-1|visible". The
        /// overloads without a row use -1, so their values never share an entry with a row-specific
        /// one.
        /// </summary>
        private static string PropertyKey(string ctlName, int row, string propertyName)
        {
            return ctlName + "|" + row + "|" + propertyName;
        }

        /// <summary>
        /// callbackid is added only when it is non-null, so an action without one carries just
        /// actionname and params.
        /// </summary>
        private static JSONObject CreateAction(string actionName, object param, string callbackid)
        {
            JSONObject action = new JSONObject();
            action.Put("actionname", actionName);
            action.Put("params", param);
            if (callbackid != null)
            {
                action.Put("callbackid", callbackid);
            }
            return action;
        }

        /// <summary>
        /// Each action holds a one-element array of calls. The key is upper-cased here, which is
        /// why RemoveCalls compares keys ignoring case.
        /// </summary>
        private static JSONObject CreateCall(ControlAppearance controlAppearance, string methodName, object[] parameters)
        {
            JSONArray calls = new JSONArray();
            calls.Add(new CallParameter { key = controlAppearance.Key.ToUpperInvariant(), methodname = methodName, args = parameters });
            return CreateAction(InvokeControlMethodAction, calls, null);
        }

        private void RemoveCalls(List<JSONObject> list, ControlAppearance controlAppearance, string methodName)
        {
            lock (sync)
            {
                // Removes every InvokeControlMethod action whose call array holds a call with the
                // same control key and method name, ignoring case. Actions for other controls or
                // methods, and all other action kinds, stay in place.
                list.RemoveAll(a => InvokeControlMethodAction.Equals(a["actionname"]) && a["params"] is JSONArray
                    && ((JSONArray)a["params"]).OfType<CallParameter>().Any(c => string.Equals(c.key, controlAppearance.Key, StringComparison.OrdinalIgnoreCase) && string.Equals(c.methodname, methodName, StringComparison.OrdinalIgnoreCase)));
            }
        }

        public virtual void SetContext(BusinessInfo businessInfo, LayoutInfo layoutInfo)
        {
            // Only the metadata references are replaced. Queued actions, cached properties, focus
            // and selection are kept.
            this.BusinessInfo = businessInfo;
            this.LayoutInfo = layoutInfo;
        }

        public virtual void SetFlexLayout(Dictionary<string, LayoutInfo> dictLayoutInfo)
        {
            this.FlexLayouts = dictLayoutInfo;
        }

        public virtual object GetControlProperty(string ctlName, int row, string propertyName)
        {
            object value;
            lock (sync)
            {
                // Gives null for a property never set as well as for one set to null. The row must
                // match exactly, so a value set with row -1 is not found by a lookup for row 3.
                return properties.TryGetValue(PropertyKey(ctlName, row, propertyName), out value) ? value : null;
            }
        }

        public virtual void SetControlProperty(string ctlName, string propertyName, object value)
        {
            this.SetControlProperty(ctlName, -1, propertyName, value);
        }

        public virtual void SetControlProperty(string ctlName, int row, string propertyName, object value)
        {
            lock (sync)
            {
                // Setting the same property twice keeps only the last value in the cache, but it
                // queues two actions, and both reach the client in order.
                properties[PropertyKey(ctlName, row, propertyName)] = value;
            }
            JSONObject p = new JSONObject();
            p.Put("key", ctlName);
            p.Put("row", row);
            p.Put("propertyName", propertyName);
            p.Put("value", value);
            this.AddAction("SetControlProperty", p);
        }

        public virtual void AddAction(string actionName, object param)
        {
            this.AddAction(actionName, param, null);
        }

        public virtual void AddAction(string actionName, object param, string callbackid)
        {
            lock (sync)
            {
                // Ordinary actions always go to the main queue, between the before and after
                // method calls.
                actions.Add(CreateAction(actionName, param, callbackid));
            }
        }

        /// <summary>The waiting actions in their order (those to run before, the actions, those to run after); the list is emptied.</summary>
        public virtual JSONArray GetActions()
        {
            JSONArray result = new JSONArray();
            lock (sync)
            {
                // Copying and clearing happen under one lock. An action added by another thread
                // therefore lands in either this result or the next one, never in both and never
                // in neither.
                result.AddRange(preActions);
                result.AddRange(actions);
                result.AddRange(aftActions);
                preActions.Clear();
                actions.Clear();
                aftActions.Clear();
            }
            return result;
        }

        public virtual JSONArray GetActions(AutoResetEvent are)
        {
            JSONArray result = this.GetActions();
            // The event is set only after the queues are drained, so a thread waiting on it finds
            // them empty. A null event just skips the signal.
            if (are != null)
            {
                are.Set();
            }
            return result;
        }

        public virtual void SetVisible(string key, bool value)
        {
            this.SetControlProperty(key, "visible", value);
        }

        public virtual void SetEnabled(string key, bool value)
        {
            this.SetControlProperty(key, "enabled", value);
        }

        public virtual void SetEnabled(string key, int row, bool value)
        {
            this.SetControlProperty(key, row, "enabled", value);
        }

        public virtual void AddMenuBarItem(string parentKey, BarItem item, string position = null)
        {
            JSONObject p = new JSONObject();
            p.Put("parentKey", parentKey);
            p.Put("item", item.Key);
            p.Put("position", position);
            this.AddAction("AddMenuBarItem", p);
        }

        public virtual void RemoveMenuBarItems(string parentKey, List<string> keys)
        {
            JSONObject p = new JSONObject();
            p.Put("parentKey", parentKey);
            p.Put("keys", keys);
            this.AddAction("RemoveMenuBarItems", p);
        }

        public virtual void SetBarItemProperty(string parentKey, string barItemName, string propName, object value)
        {
            // A bar item is cached under the control name "parentKey.barItemName" with row -1, the
            // same key GetBarItemProperty reads. For example, ("tb", "save", ...) uses "tb.save".
            this.SetControlProperty(parentKey + "." + barItemName, propName, value);
        }

        public virtual void SetBarItemPropertys(string parentKey, Kingdee.BOS.JSON.JSONArray propertys)
        {
            // Unlike SetBarItemProperty, this queues the whole array as one action and writes
            // nothing to the property cache. GetBarItemProperty therefore does not return these
            // values.
            JSONObject p = new JSONObject();
            p.Put("parentKey", parentKey);
            p.Put("propertys", propertys);
            this.AddAction("SetBarItemPropertys", p);
        }

        public virtual object GetBarItemProperty(string parentKey, string barName, string propertyName)
        {
            return this.GetControlProperty(parentKey + "." + barName, -1, propertyName);
        }

        public virtual int GetFocusRowIndex(string entityKey)
        {
            int row;
            lock (sync)
            {
                return focusRows.TryGetValue(entityKey, out row) ? row : -1;
            }
        }

        public virtual int[] GetSelectedRows(string entityKey)
        {
            List<int> rows;
            lock (sync)
            {
                // Returns a copy, so callers can change the array without touching the stored
                // list. An unknown key gives an empty array.
                return selectedRows.TryGetValue(entityKey, out rows) ? rows.ToArray() : new int[0];
            }
        }

        public virtual string GetFocusField(string entityKey)
        {
            string field;
            lock (sync)
            {
                return focusFields.TryGetValue(entityKey, out field) ? field : null;
            }
        }

        public virtual void ClearSelectedRows()
        {
            lock (sync)
            {
                // Clears the selection of every entry at once. ClearEntrySate clears a single
                // entity, including its focus.
                selectedRows.Clear();
            }
        }

        /// <summary>selectEntry: a row index (or a list of them) of the entry.</summary>
        public virtual void AddSelectedRows(string entryKey, object selectEntry)
        {
            lock (sync)
            {
                List<int> rows;
                // The list is created on first use, so even a null selectEntry leaves an empty
                // entry behind.
                if (!selectedRows.TryGetValue(entryKey, out rows))
                {
                    rows = new List<int>();
                    selectedRows[entryKey] = rows;
                }
                // A sequence of ints is appended as it is. Any other non-null value goes through
                // Convert.ToInt32, so a long 3 or the string "3" adds 3, while non-numeric text
                // throws.
                IEnumerable<int> many = selectEntry as IEnumerable<int>;
                if (many != null)
                {
                    rows.AddRange(many);
                }
                else if (selectEntry != null)
                {
                    rows.Add(Convert.ToInt32(selectEntry));
                }
            }
        }

        public virtual void SetControlProperty(Appearance controlAppearance, string propertyName, object value)
        {
            this.SetControlProperty(controlAppearance.Key, -1, propertyName, value);
        }

        public virtual void SetControlProperty(Appearance ap, int row, string propertyName, object value)
        {
            this.SetControlProperty(ap.Key, row, propertyName, value);
        }

        public virtual void SetControlPropertys(ControlAppearance controlAppearance, int row, Kingdee.BOS.JSON.JSONObject bindValue)
        {
            // Each key of bindValue becomes its own cached property and its own queued action, in
            // the object's enumeration order.
            foreach (KeyValuePair<string, object> kv in bindValue)
            {
                this.SetControlProperty(controlAppearance.Key, row, kv.Key, kv.Value);
            }
        }

        public virtual void InvokeControlMethod(ControlAppearance controlAppearance, string methodName, params object[] parameters)
        {
            lock (sync)
            {
                // Goes to the main queue, so the call runs among ordinary actions in the order
                // they were added.
                actions.Add(CreateCall(controlAppearance, methodName, parameters));
            }
        }

        public virtual void PreInvokeControlMethod(ControlAppearance controlAppearance, string methodName, params object[] parameters)
        {
            lock (sync)
            {
                // Goes to the before queue, so the call runs ahead of all main actions, even ones
                // added earlier.
                preActions.Add(CreateCall(controlAppearance, methodName, parameters));
            }
        }

        public virtual void AftInvokeControlMethod(ControlAppearance controlAppearance, string methodName, params object[] parameters)
        {
            lock (sync)
            {
                // Goes to the after queue, so the call runs behind all main actions, even ones
                // added later.
                aftActions.Add(CreateCall(controlAppearance, methodName, parameters));
            }
        }

        public virtual void RemoveInvokeControlMethod(ControlAppearance controlAppearance, string methodName)
        {
            // Searches only the main queue. Calls added with PreInvokeControlMethod or
            // AftInvokeControlMethod stay queued.
            this.RemoveCalls(actions, controlAppearance, methodName);
        }

        public virtual void RemoveInvokeControlPreMethod(ControlAppearance controlAppearance, string methodName)
        {
            this.RemoveCalls(preActions, controlAppearance, methodName);
        }

        public virtual void RemoveInvokeControlAftMethod(ControlAppearance controlAppearance, string methodName)
        {
            this.RemoveCalls(aftActions, controlAppearance, methodName);
        }

        /// <summary>para: {"key": entity key, "row": focus row, "field": focus field}.</summary>
        public virtual void SetFocus(JSONObject para)
        {
            string key = para.GetString("key");
            // Without a key, the focus cache is left alone but the action is still queued. With a
            // key, row and field are each updated only when present, so a para holding just "row"
            // keeps the earlier focus field.
            if (!string.IsNullOrEmpty(key))
            {
                lock (sync)
                {
                    if (para.ContainsKey("row"))
                    {
                        focusRows[key] = Convert.ToInt32(para["row"]);
                    }
                    if (para.ContainsKey("field"))
                    {
                        focusFields[key] = Convert.ToString(para["field"]);
                    }
                }
            }
            this.AddAction("SetFocus", para);
        }

        public virtual void SetDecimalPrecision(string key, int row, short precision)
        {
            this.SetControlProperty(key, row, "precision", precision);
        }

        public virtual void SetDecimalPrecision(string key, short precision)
        {
            // Uses row -1, the same key the row-less property overloads use, so a later
            // row-specific precision is cached separately.
            this.SetControlProperty(key, -1, "precision", precision);
        }

        public virtual void AppendRow(EntityAppearance entryAppearance, JSONArray rowData)
        {
            // Row operations only queue a call on the entry control. They change no cached
            // property, focus or selection.
            this.InvokeControlMethod(entryAppearance, "appendRows", rowData);
        }

        public virtual void InsertRow(EntityAppearance entryAppearance, int Row, JSONArray rowData)
        {
            // The arguments go in the order row, rowData, so InsertRow(ap, 2, data) queues
            // insertRows with args [2, data].
            this.InvokeControlMethod(entryAppearance, "insertRows", Row, rowData);
        }

        public virtual void UpdateEntryRowData(EntityAppearance entryAppearance, int Row, JSONArray rowData)
        {
            this.InvokeControlMethod(entryAppearance, "updateRows", Row, rowData);
        }

        public virtual void RemoveAt(EntityAppearance entryAppearance, int row)
        {
            this.InvokeControlMethod(entryAppearance, "removeRow", row);
        }

        public virtual void ClearEntrySate(string key)
        {
            lock (sync)
            {
                // Removes the focus row, focus field and selection of one entity. Cached control
                // properties for it stay.
                focusRows.Remove(key);
                focusFields.Remove(key);
                selectedRows.Remove(key);
            }
        }

        public virtual void SetEntrySumDataFilter(string entryKey, string rows)
        {
            this.SetControlProperty(entryKey, "sumDataFilter", rows);
        }

        public virtual void UpdateEntrySumData(List<Kingdee.BOS.Core.Metadata.EntityElement.EntryEntity> entities)
        {
            // Queues one action per entity, with the entity key alone as params. An empty list
            // queues nothing.
            foreach (EntryEntity entity in entities)
            {
                this.AddAction("UpdateEntrySumData", entity.Key);
            }
        }
    }
}
