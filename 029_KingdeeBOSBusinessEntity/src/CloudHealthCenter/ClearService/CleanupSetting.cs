using System.Collections.Generic;

namespace Kingdee.BOS.BusinessEntity.CloudHealthCenter.ClearService
{
   /// <summary>
   /// Paras and Items share the same name, id and value shape.
   /// </summary>
   public class CleanupSetting
    {
       /// <summary>
        /// 清理任务执行参数
       /// </summary>
        public List<CleanupSettingItem> Paras { get; set; }

        /// <summary>
        /// 清理项
        /// </summary>
        public List<CleanupSettingItem> Items { get; set; }
    }

   /// <summary>
   /// Val is kept as text regardless of the setting's real type.
   /// </summary>
   public class CleanupSettingItem
   {

       /// <summary>
       /// 名称
       /// </summary>
       public string Name { get; set; }
       /// <summary>
       /// 内码
       /// </summary>

       public string Id { get; set; }
       /// <summary>
       /// 值
       /// </summary>

       public string Val { get; set; }

   }

}
