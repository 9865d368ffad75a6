/*
 * Declares the CR_DynamicItem formula function, which carries that name in both its attribute and
 * Name. MinArgs and MaxArgs both return 12, so the declared argument count is fixed at exactly
 * twelve. Validate4GUI accepts any argument values by returning a new OperationResult to which no
 * validation errors are added.
 */
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.SyveDor.Expressions;
using Kingdee.BOS.SyveDor.Interfaces;
using Kingdee.BOS.MeldaRo.Util;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Util;
using System;
using System.Runtime.Serialization.Formatters.Binary;
using Kingdee.BOS;
using FarPoint.Win.Spread.Model;

namespace Kingdee.BOS.SyveDor.OuterFunc
{
    using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
    using Kingdee.BOS.Core.Validation;
    using Kingdee.BOS.Resource;
    using System.Runtime.Remoting.Messaging;

    [KDFunctionAttribDes("CR_DynamicItem")]
    [Serializable]
    public class CR_DynamicItemFunctionInfo : KDBaseFunctionInfo
    {
        #region properties
        public override string Name
        {
            get
            {
                return "CR_DynamicItem";
            }
        }

        public override int MinArgs
        {
            get
            {
                return 12;
            }
        }

        public override int MaxArgs
        {
            get
            {
                return 12;
            }
        }
        #endregion properties

        public override IOperationResult Validate4GUI(object[] args)
        {
            IOperationResult result = new OperationResult();
            return result;
        }
    }
}
