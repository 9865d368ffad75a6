using Kingdee.BOS.BusinessEntity.DynamicForm.Report;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.SyveDor.Expressions;
using Kingdee.BOS.SyveDor.Interfaces;
using Kingdee.BOS.MeldaRo.MetaData;
using Kingdee.BOS.SyveDor.Temp;
using Kingdee.BOS.MeldaRo.Util;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using System;
using Kingdee.BOS.MeldaRo.Interface.Log;
using System.Runtime.Serialization.Formatters.Binary;
using Kingdee.BOS.Util.Serializer;
using Kingdee.BOS;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.DataEntity.Metadata.dataEntity.Report;
using Kingdee.BOS.MeldaRo.MetaData.ExportReport;
using Kingdee.BOS.MeldaRo.Interface.ReportEntity;
using FarPoint.Win.Spread.Model;
using Kingdee.BOS.SyveDor.StaticTable;

namespace Kingdee.BOS.SyveDor.OuterFunc
{
    using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
    using Kingdee.BOS.Core.Validation;
    using Kingdee.BOS.Orm.Metadata.EntityElement;
    using Kingdee.BOS.Resource;
    using Kingdee.BOS.Util.String;

    /// <summary>
    /// Registers ESP, taking exactly 10 arguments since MinArgs equals MaxArgs.
    /// </summary>
    [KDFunctionAttribDes("ESP")]
    [Serializable]
    public class EspFunctionInfo : KDBaseFunctionInfo
    {
        /// <summary>
        /// Validate4GUI is not overridden here, so GUI checks fall back to the base class.
        /// </summary>
        public override string Name
        {
            get
            {
                return "ESP";
            }
        }

        public override int MinArgs
        {
            get
            {
                return 10;
            }
        }

        public override int MaxArgs
        {
            get
            {
                return 10;
            }
        }
    }
}
