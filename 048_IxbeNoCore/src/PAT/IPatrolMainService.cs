namespace IxbeNo.Core.PAT
{
    /// <summary>
    /// A patrol (data inspection) check; 058's PAT checks implement it.
    /// </summary>
    public interface IPatrolMainService
    {
    }
}
