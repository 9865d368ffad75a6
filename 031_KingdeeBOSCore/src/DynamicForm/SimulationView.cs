namespace Kingdee.BOS.Core.DynamicForm
{
    /// <summary>
    /// Base of the simulated (server-side, clientless) form views. Field appearances test a view
    /// against it to format list cells the way list and report views do; the simulated views
    /// themselves come from the application server and derive from this class.
    /// </summary>
    public abstract class SimulationView
    {
    }
}
