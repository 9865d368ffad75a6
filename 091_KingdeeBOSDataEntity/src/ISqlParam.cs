namespace Kingdee.BOS
{
    /// <summary>A SQL parameter as the service contracts pass it; SqlParam is the one kind.</summary>
    public interface ISqlParam
    {
    }
}
