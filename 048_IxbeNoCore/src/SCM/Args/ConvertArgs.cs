/*
 * Serializable settings naming a source and target form, the conversion rule, and the target
 * document's status and bill type.
 */
using System;

namespace IxbeNo.Core.SCM.Args
{
    [Serializable]
    public class ConvertArgs
    {
       public string SrcFormId{get;set;}
       public string DestFormId { get; set; }
       public string RuleName { get; set; }

        /// <summary>
        /// 目标单状态
        /// </summary>
       public string DestDocumentStatus { get; set; }

        public string DestBillTypeId { get; set; }
    }
}
