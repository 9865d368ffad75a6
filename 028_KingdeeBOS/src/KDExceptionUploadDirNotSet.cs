/*
 * A KDException subtype that forwards its code and message unchanged to the base constructor.
 */
namespace Kingdee.BOS
{
    /// <summary>
    /// 使用HTML5文件上传控件时，上传目录没有配置
    /// </summary>
    public class KDExceptionUploadDirNotSet : KDException
    {
        public KDExceptionUploadDirNotSet(string code, string message)
            : base(code, message)
        {
        }
    }
}
