/*
 * Declares the ElimData formula function, named ElimData in both its attribute and Name. It takes
 * exactly thirteen arguments, since MinArgs and MaxArgs both return 13. Argument checking for the
 * editor is passed to the inherited Validate4CRFuncGUI with the raw argument array, and its result
 * is returned unchanged.
 */
using System;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.SyveDor.Expressions;
using Kingdee.BOS.SyveDor.Interfaces;
using Kingdee.BOS.MeldaRo.Util;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using FarPoint.Win.Spread.Model;
using System.Data.SqlClient;
using System.Data.Sql;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.Orm.Metadata.DataEntity;

namespace Kingdee.BOS.SyveDor.OuterFunc
{
    using Kingdee.BOS.Core.Validation;
    using Kingdee.BOS.Resource;
    using System.Runtime.Remoting.Messaging;

    [KDFunctionAttribDes("ElimData")]
    [Serializable] 
    public class ElimDataFunctionInfo : KDBaseFunctionInfo
    {
        #region properties
        public override string Name
        {
            get
            {
                return "ElimData";
            }
        }

        public override int MinArgs
        {
            get
            {
                return 13;
            }
        }

        public override int MaxArgs
        {
            get
            {
                return 13;
            }
        }
        #endregion properties

        public override IOperationResult Validate4GUI(object[] args)
        {
            return Validate4CRFuncGUI(args);
        }
    }


}
