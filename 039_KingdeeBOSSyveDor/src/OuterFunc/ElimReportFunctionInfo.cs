/*
 * Declares the ElimReport formula function, which accepts twelve to fourteen arguments.
 * Validate4GUI checks three required positions, indexes 3, 7 and 11, which the inline comments
 * label project, data type and elimination type. Each one that is null, empty or whitespace adds a
 * notification-level error with a localized heading and text, and sets IsSuccess to false. All
 * three are checked even after one fails, so up to three errors are reported together.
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

    [KDFunctionAttribDes("ElimReport")]
    [Serializable] 
    public class ElimReportFunctionInfo : KDBaseFunctionInfo
    { 
        #region properties
        public override string Name
        {
            get
            {
                return "ElimReport";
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
                return 14;
            }
        }
        #endregion properties
        /// <summary>
        /// The fixed indexes assume at least twelve arguments, which MinArgs requires; a shorter
        /// array would throw IndexOutOfRangeException.
        /// </summary>
        public override IOperationResult Validate4GUI(object[] args)
        {
            IOperationResult result = new OperationResult();

            // A null argument becomes an empty string, so null and whitespace-only values are
            // treated alike.
            string projectName = args[3] == null ? string.Empty : args[3].ToString(); ;//取项目
            if (string.IsNullOrWhiteSpace(projectName))
            {
                string errorHead = ResManager.LoadKDString("合法性检测", "002410030023543", SubSystemType.REPORT);

                string errorDesc = ResManager.LoadKDString("[项目]为必录", "002410030023544", SubSystemType.REPORT);

                result.ValidationErrors.Add(new ValidationErrorInfo(string.Empty, "0", 0, 0, "0",errorDesc, errorHead, ErrorLevel.NOTIFICATION));
                result.IsSuccess = false;
            }

            string dataName = args[7] == null ? string.Empty : args[7].ToString(); ;//取数据类型
            if (string.IsNullOrWhiteSpace(dataName))
            {
                string errorHead = ResManager.LoadKDString("合法性检测", "002410030023543", SubSystemType.REPORT);

                string errorDesc = ResManager.LoadKDString("[数据类型]为必录", "002410030023545", SubSystemType.REPORT);

                result.ValidationErrors.Add(new ValidationErrorInfo(string.Empty, "0", 0, 0, "0", errorDesc, errorHead, ErrorLevel.NOTIFICATION));
                result.IsSuccess = false;
            }

            // Index 11 is the last position that MinArgs guarantees. The optional indexes 12 and
            // 13 are not checked.
            string sType = args[11] == null ? string.Empty : args[11].ToString(); ;//取抵销类型
            if (string.IsNullOrWhiteSpace(sType))
            {
                string errorHead = ResManager.LoadKDString("合法性检测", "002410030023543", SubSystemType.REPORT);

                string errorDesc = ResManager.LoadKDString("[抵销类型]为必录", "002410030023688", SubSystemType.REPORT);

                result.ValidationErrors.Add(new ValidationErrorInfo(string.Empty, "0", 0, 0, "0", errorDesc, errorHead, ErrorLevel.NOTIFICATION));
                result.IsSuccess = false;
            }
            return result;
        }

      
    }

}
