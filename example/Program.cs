namespace Example
{
    /// <summary>
    /// Runs each example against the stand-ins and prints what came back.
    /// </summary>
    public static class Program
    {
        /// <summary>
        /// Runs the examples in this order and always returns 0; an exception from one example ends
        /// the run before the later ones.
        /// </summary>
        public static int Main(string[] args)
        {
            CgiExample.Run();
            VideoExample.Run();
            EquipmentExample.Run();
            OperationExample.Run();
            DownloadExample.Run();
            HealthCheckExample.Run();
            return 0;
        }
    }
}
