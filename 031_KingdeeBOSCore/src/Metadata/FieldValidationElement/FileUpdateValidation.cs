/*
 * Validator that puts a fatal error on every entity whose value in the ProName property is longer
 * than EditLenght characters. Both properties must be set before Validate runs.
 */
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Log;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;

namespace Kingdee.BOS.Core.Metadata.FieldValidationElement
{
    public class FileUpdateValidation : Validation.AbstractValidator
    {
        public int EditLenght
        {
            get;set;
        }
        public string ProName
        {
            get;set;
        }
        public override void Validate(ExtendedDataEntity[] dataEntities, Validation.ValidateContext validateContext, Context ctx)
        {
            var filename = new FileUpdateField();

            foreach (var item in dataEntities)
            {
                // Null values pass, and a length equal to the limit passes. With a limit of 4000,
                // only a value of 4001 or more characters fails.
                if (item[ProName]!=null && item[ProName].ToString().Length> EditLenght)
                {
                    var message= ResManager.LoadKDString("您上传的附件过多，导致无法正常储存，您可以减少上传的文件，或者修改该上传字段的存储长度", "002024030026461", SubSystemType.BOS);
                    var title = ResManager.LoadKDString("上传的附件过多，导致无法正常储存", "002024030026462", SubSystemType.BOS);
                    // The error is tied to the entity's Id value and its row and entity indexes.
                    validateContext.AddError(item, new Validation.ValidationErrorInfo("Id", item["Id"].ToString(), item.DataEntityIndex, item.RowIndex, item["Id"].ToString(), message, title, Kingdee.BOS.Core.Validation.ErrorLevel.FatalError));
                }
            }
        }
    }
}
