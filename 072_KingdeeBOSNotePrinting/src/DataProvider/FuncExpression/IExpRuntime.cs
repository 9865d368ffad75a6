/*
 * Declares the internal access point to the function factory of the print expression runtime. An
 * implementer returns its AbstractExpRuntimeFuncFactory through GetFuncFactory. Because the
 * interface is internal, only this assembly can implement or call it. The DynamicObject alias
 * picks the ORM type over System.Dynamic's, since both namespaces are imported here.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Dynamic;
using System.Collections.Concurrent;
using DevExpress.Utils.Extensions;
using Kingdee.BOS.BusinessEntity.OSS.LogModel;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.Log;
using Kingdee.BOS.NotePrinting.DataProvider.FuncExpression;
using Kingdee.BOS.NotePrinting.Framework;
using Kingdee.BOS.NotePrinting.Framework.BehaivorLog;
using Kingdee.BOS.NotePrinting.Framework.Calculate;
using Kingdee.BOS.NotePrinting.Framework.Calculate.ExpressionContext;
using Kingdee.BOS.NotePrinting.ReportOne;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Data;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Scripting;
using Kingdee.BOS.Util;
using Kingdee.BOS.BusinessEntity;
using DynamicObject = Kingdee.BOS.Orm.DataEntity.DynamicObject;
using CacheDirst = Kingdee.BOS.NotePrinting.DataProvider.Query.BillDataSource.BillExpressContext.FieldTrans;

namespace Kingdee.BOS.NotePrinting.DataProvider.FuncExpression
{
    /// <summary>
    /// Runtime of the print expression functions: the factory that gives the functions.
    /// </summary>
    internal interface IExpRuntime
    {
        /// <summary>
        /// Returns the abstract factory type, so callers see only the base members, and each
        /// runtime chooses which concrete factory it hands out.
        /// </summary>
        AbstractExpRuntimeFuncFactory GetFuncFactory();
    }
}
