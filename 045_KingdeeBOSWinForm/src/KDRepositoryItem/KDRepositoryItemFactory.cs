/*
 * Builds DevExpress grid editors from JSON column configs: the "xtype" value picks an editor class
 * from a shared type table, the class is created by reflection, reads the config through
 * LoadSubConfig and hands back its RepositoryItem. The static constructor fills the table before
 * first use, and RegisterControlType may add or replace entries afterwards.
 */
using DevExpress.XtraEditors.Repository;
using Kingdee.BOS;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Util;
using System;
using System.Collections.Generic;

namespace Kingdee.BOS.WinForm.KDRepositoryItem
{
    /// <summary>
    /// 控件工厂
    /// </summary>
    public class KDRepositoryItemFactory
    {
        /// <summary>
        /// Cache all the control types.
        /// </summary>
        private static Dictionary<string, Type> controlTypes;

        #region static construction

        /// <summary>
        /// Initializes the <see cref="KDRepositoryItemFactory"/> class.
        /// </summary>
        static KDRepositoryItemFactory()
        {
            controlTypes = new Dictionary<string, Type>();

            RegisterControlType("timefield", typeof(KDRespotoryDateEdit));//日期控件
            RegisterControlType("datefield", typeof(KDRespotoryDateEdit));//日期控件
            RegisterControlType("textfield", typeof(KDRepositoryItemTextEdit));//文本控
            RegisterControlType("numberfield", typeof(KDRepostoryItemFloatTextEdit));//数字控件
            RegisterControlType("kdcombo", typeof(KDRepositoryItemComboBox));//下拉框控件
            RegisterControlType("kdbuttonedit", typeof(KDRepositoryItemButtonEdit));//按钮控件
            RegisterControlType("bosf7field", typeof(KDRepositoryItemButtonEdit));//按钮控件
            RegisterControlType("kdcheckbox", typeof(KDRepositoryItemCheckEdit));
        }

        #endregion

        #region public static method

        /// <summary>
        /// Registers the type of the control.
        /// </summary>
        /// <param name="xType">The x type.</param>
        /// <param name="t">The type.</param>
        public static void RegisterControlType( string xType, Type t)
        {
            // Assignment through the indexer overwrites an existing key, so a later registration
            // replaces a default entry. Keys compare case-sensitively under the default comparer.
            controlTypes[xType] = t;
        }

        /// <summary>
        /// Creates the editor.
        /// </summary>
        /// <param name="config">The config.</param>
        /// <returns></returns>
        public static DevExpress.XtraEditors.Repository.RepositoryItem CreateRepositoryItem(JSONObject config)
        {
            if (config == null) return null;
            object showEditButton = false;
            Type colCtrlType = null;

            //格网特别处理
            string xType = config.GetString("xtype");

            config.TryGetValue("showEditButton", out showEditButton);
            // A textfield that asks for an edit button is routed to the button editor, so
            // {xtype:"textfield", showEditButton:true} yields the "kdbuttonedit" type.
            if (StringUtils.EqualsIgnoreCase(xType, "textfield") && Convert.ToBoolean(showEditButton))
            {
                xType = "kdbuttonedit";
            }


            // A null key would make TryGetValue throw, so a blank xtype becomes an empty string.
            // That string is unregistered and lands on the text-editor fallback.
            if (string.IsNullOrWhiteSpace(xType))
            {
                xType = string.Empty;
            }
            if (controlTypes.TryGetValue(xType, out colCtrlType))
            {
                // Every registered type must implement IKDRepositoryItem and have a public
                // parameterless constructor, or the cast or CreateInstance throws.
                IKDRepositoryItem ctrl = (IKDRepositoryItem)Activator.CreateInstance(colCtrlType);
                ctrl.LoadSubConfig(config);
                return ctrl.GetRepositoryItem();
            }

            // Unknown xtypes still get an editor: a plain text edit, configured the same way.
            IKDRepositoryItem ctrlItem = new KDRepositoryItemTextEdit();
            ctrlItem.LoadSubConfig(config);
            return ctrlItem.GetRepositoryItem();
        }

        #endregion
    }
}
