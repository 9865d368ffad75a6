namespace Kingdee.BOS.Core.Metadata
{
    /// <summary>
    /// 元数据用完后需要释放所持资源（缓存、事件挂接）的对象
    /// </summary>
    public interface IMetadataCleanup
    {
        void Cleanup();
    }
}
