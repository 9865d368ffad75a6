namespace IxbeNo.FIN.Core.CYLALIO
{
    /// <summary>
    /// Result of an HTTP request to s-HR: whether it failed, and the response (or error) text.
    /// </summary>
    public class RequestResult
    {
        public bool IsError { get; set; }

        public string Content { get; set; }
    }
}
