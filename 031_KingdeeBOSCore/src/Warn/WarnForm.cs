/*
 * Form metadata for warnings. It extends Form with three plug-in lists and three string settings:
 * ConditionForm, MessageSetForm and DataSourceId. Both constructors go through the keyed one, so
 * every new instance starts with all three lists created and empty. The string settings start as
 * null until they are set.
 */
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.Orm.DataEntity;
using System;
using System.Collections.Generic;

namespace Kingdee.BOS.Core.Warn
{
    [Serializable]
    public class WarnForm : Form
    {
        /// <summary>
        /// The parameterless constructor passes an empty key to the keyed constructor, so the list
        /// setup below is shared by both.
        /// </summary>
        public WarnForm() : this("")
        {

        }
        public WarnForm(string key):base(key)
        {
            // The lists are created here so a new form never exposes a null list. Because the
            // setters are public, a caller can still replace a list, even with null.
            WarnMsgPlugins = new List<Kingdee.BOS.Core.Metadata.FormElement.PlugIn>();
            WarnAppPlugins = new List<Kingdee.BOS.Core.Metadata.FormElement.PlugIn>();
            WarnSolutionEditPlugins = new List<Kingdee.BOS.Core.Metadata.FormElement.PlugIn>();
        }
        [CollectionProperty]
        public List<Kingdee.BOS.Core.Metadata.FormElement.PlugIn> WarnMsgPlugins
        {
            get;
            set;
        }

        /// <summary>
        /// Separate list of plug-ins, kept apart from the message plug-ins above and the
        /// solution-edit plug-ins below.
        /// </summary>
        [CollectionProperty]
        public List<Kingdee.BOS.Core.Metadata.FormElement.PlugIn> WarnAppPlugins
        {
            get;
            set;
        }

        [CollectionProperty]
        public List<Kingdee.BOS.Core.Metadata.FormElement.PlugIn> WarnSolutionEditPlugins
        {
            get;
            set;
        }

        /// <summary>
        /// Plain string properties. Nothing here checks them, and a new instance leaves them null.
        /// </summary>
        [SimpleProperty]
        public string ConditionForm
        {
            get;
            set;
        }
        [SimpleProperty]
        public string MessageSetForm
        {
            get;
            set;
        }

        /// <summary>
        /// 数据源ID
        /// </summary>
        [SimpleProperty]
        public string DataSourceId
        {
            get;
            set;
        }

    }
}
