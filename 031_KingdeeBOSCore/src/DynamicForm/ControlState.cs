/*
 * Keeps a control's state as a JSON object. Key, Visible and Enabled are views over fixed entries
 * of States rather than fields of their own, so any other entries put into States directly travel
 * with them. The collection gathers every control's States into one JSONArray.
 */
using System;
using System.Text;
using Kingdee.BOS.JSON;

namespace Kingdee.BOS.Core.DynamicForm
{
    [Serializable()]
    public class ControlState
    {
        public ControlState()
        {
            
        }
        /// <summary>
        /// Writes the key straight into the JSON under the key entry; no visible or disabled
        /// entries are written here.
        /// </summary>
        public ControlState(string key)
        {
            this.Key = key; 
        }
        /// <summary>
        /// key
        /// </summary>
        public string Key
        {
            get
            {
                return States.GetString(FS_KEY);
            }
            set
            {
                States.Put(FS_KEY, value);
            }

        }

        /// <summary>
        /// 是否可见
        /// </summary>
        public bool Visible
        {
            get
            {
                return States.GetBool(FS_VISIBLE);
            }
            set
            {
                States.Put(FS_VISIBLE, value);
            }

        }
        /// <summary>
        /// 是否禁用
        /// </summary>
        public bool Enabled
        {
            get
            {
                // Enabled is stored inverted under the disabled entry: setting Enabled to false
                // puts true under disabled, and reading it negates the value back.
                return ! States.GetBool(FS_DISABLED);
            }
            set
            {
                States.Put(FS_DISABLED, !value);
            }
        }
        /// <summary>
        /// 控件状时原始Json对象.
        /// </summary>
        public JSONObject States
        {
            get
            {
                return _controlState;
            }
        }

        #region
        /// <summary>
        /// FS_DISABLED
        /// </summary>
        internal const string FS_DISABLED = "disabled";
        /// <summary>
        /// FS_VISIBLE
        /// </summary>
        internal const string FS_VISIBLE = "visible";
        /// <summary>
        /// FS_KEY
        /// </summary>
        internal const string FS_KEY = "key";
        #endregion

        private JSONObject _controlState = new JSONObject();
    }

    [Serializable()]
    public class ControlStateCollection : System.Collections.ObjectModel.Collection<ControlState>
    {
        /// <summary>
        /// Adds each item's States in collection order; an empty collection yields an empty array.
        /// </summary>
        public JSONArray GetControlStates()
        {
            JSONArray visibles = new JSONArray();
            foreach (var item in this)
            {
                visibles.Add(item.States);
            }
            return visibles;
        }
    }
}
