namespace ZenteLio.Helpers
{

    /// <summary>
    /// Shared fixed values used by the application.
    /// </summary>
    public static class Constants
    {
        /// <summary>
        /// Address opened for signing in.
        /// </summary>
        public static string LoginUrl = "http://winapp.example/login";

    }
}
