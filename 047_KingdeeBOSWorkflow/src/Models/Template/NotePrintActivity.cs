/*
 * Holds one workflow activity for note printing: a numeric id and a localized display name.
 */
using System;

namespace Kingdee.BOS.Workflow.Models.Template
{
    [Serializable]
    public class NotePrintActivity
    {
        /// <summary>
        /// 环节Id
        /// </summary>
        public int Id { get; set; }
        /// <summary>
        /// 环节名称--显示用的
        /// </summary>
        public Kingdee.BOS.LocaleValue Name { get; set; }
    }
}
