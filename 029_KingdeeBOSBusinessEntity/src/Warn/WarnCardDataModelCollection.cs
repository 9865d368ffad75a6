using System.Collections.Generic;

namespace Kingdee.BOS.BusinessEntity.Warn
{
    /// <summary>
    /// 预警卡片数据模型集合
    /// </summary>
    public class WarnCardDataModelCollection : List<WarnCardDataModel>
    {

    }
}
