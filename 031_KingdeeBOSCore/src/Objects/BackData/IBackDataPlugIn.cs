/*
 * A data-backup plug-in receives five callbacks, each with its own arguments object.
 * Enum_BackCheckResultType classifies a check outcome as success, error or warning.
 */
using Kingdee.BOS.Core.Objects.BackData.Args;

namespace Kingdee.BOS.Core.Objects.BackData
{
    /// <summary>
    /// 数据备份插件接口
    /// </summary>
    public interface IBackDataPlugIn
    {
        void EnableTaskCheck(EnableTaskCheckArgs args);

        void BeginBackData(BeginBackDataEventArgs args);

        void BeforeBatchBackData(BeforeBatchBackDataEventArgs args);

        void AfterBatchBackData(AfterBatchBackDataEventArgs args);

        void EndBackData(EndBackDataEventArgs args);
    }
}

namespace Kingdee.BOS.Core.Objects.BackData.Args
{
    /// <summary>
    /// 备份检查结果类型
    /// </summary>
    public enum Enum_BackCheckResultType
    {
        Succuess = 0,
        Error = 1,
        Warn = 2
    }
}
