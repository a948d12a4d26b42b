namespace Cloud
{
    /// <summary>
    /// A request that failed: no answer, an HTTP error, or an error message from the server.
    /// </summary>
    public class CloudError
    {
    }
}
