/*
 * Special data handler for a bill's approval information, used as a slave data source tied to a
 * master source through a billId parameter. GetUsableDataProvider renames the associated parameter
 * to billId and either reuses or creates the default note data provider. Check reports a missing
 * dependency in the designed data. GetDataProcessor returns null, so the factory supplies no
 * special processor.
 */
using System;
using System.Collections;
using System.Data;
using System.Data.SqlClient;
using System.Text;
using Kingdee.BOS;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Report;
using Kingdee.BOS.NotePrinting.ReportOne.Common;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Data;
using Kingdee.BOS.NotePrinting.ReportOne.Common.GUI.Property.Check;
using Kingdee.BOS.NotePrinting.ReportOne.Print;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Config;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Data;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Designer.Model;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Engine;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Engine.Data;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;
using Kingdee.BOS.NotePrinting.KDNote.Impl.R1Note;

namespace Kingdee.BOS.NotePrinting.KDNote.Impl.R1Note.SpecialData
{
    /// <summary>
    /// 套打审批处理
    /// </summary>
    class SpecicalData_Approve : INoteSpecialData
    {
        /// <summary>
        /// Hides object.GetType; NoteSpecialDatas stores this handler under the returned "approve",
        /// and the factory finds it by comparing that key with SystemR1PrintDataSource.SpecialType.
        /// </summary>
        public string GetType()
        {
            return "approve";
        }

        public string GetName()
        {
            return "R1Print_SystemDefine_Approve";
        }

        public string GetAlias()
        {
            return ResManager.LoadKDString("单据审批信息", "002024030006607", SubSystemType.SVC);
        }

        public string GetPrompt()
        {
            return ResManager.LoadKDString("由套打系统特殊支持的取数实现。必须作为从数据源，且在数据源参数设置中做依赖关系：billId = [主数据源].[单据ID字段]。", "002024030006610", SubSystemType.SVC);
        }

        public string GetMetaDataPk()
        {
            return "com.kingdee.eas.base.multiapprove.app.MultiApproveViewQuery";
        }

        public void InitRuntimeInfo(SystemR1PrintDataSource ds)
        {
            //do nothing
        }

        public AbstractPrintDataProvider GetUsableDataProvider(SystemR1PrintDataSource ds, AbstractPrintDataProvider delegateObj)
        {
            // This is an explicit cast, so an associated parameter of another type throws
            // InvalidCastException; a missing (null) parameter throws the message asking for the
            // dependency on the master bill ID field.
            var param = (SystemR1PrintDataParameter)ds.GetAssociateParameter();
            if (param == null)
            {
                throw new Exception(ResManager.LoadKDString("审批数据源必须依赖于主数据源的单据ID字段", "002024030006613", SubSystemType.SVC));
            }
            // The parameter is renamed billId, whatever it was called in the template.
            param.Id = "billId";
            //审批数据从数据库取，通常情况下（服务端可以做到远程Call）使用默认的数据源处理就够了。
            StringBuilder sb = new StringBuilder("It's the special datasource APPROVE. ");
            // A delegate that already is a DefaultNoteDataProvider is returned as is; any other
            // delegate is replaced by a new DefaultNoteDataProvider.
            if (delegateObj is DefaultNoteDataProvider)
            {
                sb.Append("But can use delegate DefaultNoteDataProvider to execute.");
                // 取套打缺省实现就好了
                return delegateObj;
            }
            else
            {
                sb.Append("Create DefaultNoteDataProvider to execute.");
                return new DefaultNoteDataProvider();
            }
        }

        public string toString()
        {
            return GetAlias();
        }

        /// <summary>
        /// 检查是否可以执行（println准备就绪？）
        /// </summary>
        public ErrorInfo Check(DataExtend designedData)
        {
            // Passes (returns null) as soon as any parameter source has both a referenced data
            // source name and a value. When no source has both, including an empty list, an error
            // titled "--<alias>:<data name>" is returned.
            IList paramSources = designedData.GetParamSources();
            for (int i = 0; i < paramSources.Count; i++)
            {
                DataParameterSource paramSource = (DataParameterSource)(paramSources[i]);
                string dataSource = paramSource.GetReferenceDataName();
                string dependedDataField = paramSource.GetValue();
                if (dataSource != null && dependedDataField != null)
                {
                    // 已经进行了依赖赋值，不需要再检查了
                    return null;
                }
            }
            StringBuilder sb = new StringBuilder();
            sb.Append("--");
            sb.Append(GetAlias());
            sb.Append(":");
            sb.Append(designedData.Name);
            ErrorInfo error = new ErrorInfo(sb.ToString());
            error.addInfo(ResManager.LoadKDString("缺省依赖关系。必须在数据源参数设置中做依赖关系：billId = [主数据源].[单据ID字段]。", "002024030006616", SubSystemType.SVC));
            return error;
        }

        public AbstractDataProcessor GetDataProcessor()
        {
            // KDNote模块中的special data都是直接返回结果，不再需要从NotePrinting的DisplayManager中来取。
            return null;
        }
    }
}
