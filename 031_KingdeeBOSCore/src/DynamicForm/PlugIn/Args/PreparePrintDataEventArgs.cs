/*
 * Carries what a print plugin needs to prepare print data: the data source ID, and either existing
 * data objects or bill IDs to load. It also holds the object type, template ID, fields and a
 * merged-print flag. Each constructor fills a different subset, and members it does not set stay
 * null or false, so a handler has to check which form it received. DynamicObjectType, DataObjects
 * and NotePrintTplId have public setters so a plugin can fill them in.
 */
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using System;
using System.Collections;
using System.Collections.Generic;

namespace Kingdee.BOS.Core.DynamicForm.PlugIn.Args
{
    /// <summary>
    /// 准备打印数据事件参数
    /// </summary>
    public class PreparePrintDataEventArgs : System.EventArgs
    {
        /// <summary>
        /// 打印表单数据源标识
        /// </summary>
        public String DataSourceId{get; private set;}

        /// <summary>
        /// 要打印的单据标识
        /// </summary>
        public List<string> BillIds { get; private set;}

        /// <summary>
        /// 实体类型（如果实体类型未被序列化则打印插件需要对其填充）
        /// </summary>
        public DynamicObjectType DynamicObjectType { get; set; }

        /// <summary>
        /// 单据数据对象（如果单据数据对象未被序列化则打印插件需要对其填充）
        /// </summary>
        public DynamicObject[] DataObjects
        {
            get;
            set;
        }

        /// <summary>
        /// 要打印使用的文本模板标识
        /// </summary>
        public String NotePrintTplId { get; set; }

        /// <summary>
        /// 要打印的字段
        /// </summary>
        public IList Fields { get; private set; }


        /// <summary>
        /// 是否一次性打印(合并打印)支持创建打印数据
        /// </summary>
        public bool IsMergedPrint { get; private set; }

        /// <summary>
        /// Used when the data objects already exist; BillIds and Fields stay null and IsMergedPrint
        /// stays false.
        /// </summary>
        public PreparePrintDataEventArgs(String dataSourceId, DynamicObject[] dataObjects)
        {
            this.DataSourceId = dataSourceId;
            this.DataObjects = dataObjects;
        }

        /// <summary>
        /// Used with bill IDs only; DataObjects, DynamicObjectType and Fields stay null until a
        /// plugin assigns what it can.
        /// </summary>
        public PreparePrintDataEventArgs(String dataSourceId, List<string> billIds, bool isMergedPrint)
        {
            this.DataSourceId = dataSourceId;
            this.BillIds = billIds;
            this.IsMergedPrint = isMergedPrint;
        }
        
        /// <summary>
        /// PC扫描枪打印，需要根据条码规则下推出来的单据
        /// </summary>
        /// <param name="dataSourceId">打印表单数据源标识</param>
        /// <param name="billIds">要打印的单据(PullType=pusharray时,第3级为pushcode,下推出来的值)</param>
        /// <param name="fields">要打印的字段集合</param>
        /// <param name="isMergedPrint">是否一次性打印(合并打印)</param>
        public PreparePrintDataEventArgs(String dataSourceId, List<string> billIds,IList fields, bool isMergedPrint)
        {
            // The scanner-print constructor also records Fields; DataObjects still stays null
            // here.
            this.DataSourceId = dataSourceId;
            this.BillIds = billIds;
            this.Fields = fields;
            this.IsMergedPrint = isMergedPrint;
        }
    }
}
