/*
 * Declares the ESP formula function, named ESP in both its attribute and Name. It takes exactly
 * ten arguments, since MinArgs and MaxArgs both return 10. It does not override Validate4GUI, so
 * validation for the editor comes from KDBaseFunctionInfo.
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

    [KDFunctionAttribDes("ESP")]
    [Serializable]
    public class EspFunctionInfo : KDBaseFunctionInfo
    {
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
