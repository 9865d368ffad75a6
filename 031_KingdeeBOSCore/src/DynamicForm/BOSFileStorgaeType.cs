namespace Kingdee.BOS.Core.DynamicForm
{
    /// <summary>
    /// 附件的存储方式（IDynamicFormModel.GetFileStorgaeType() 的取值）; int constants, since callers compare them with that int.
    /// FS_MetaData = 0: 031 AttachmentListAppearance treats 0 as files kept in the database and any other value as a file service.
    /// </summary>
    public static class BOSFileStorgaeType
    {
        /// <summary>存在数据库（元数据）中</summary>
        public const int FS_MetaData = 0;
    }
}
