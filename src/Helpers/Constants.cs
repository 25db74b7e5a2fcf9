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
        public static string LoginUrl = "https://winapp.example/login";

        /// <summary>
        /// Address of the published plain-text file whose first line is the newest version.
        /// </summary>
        public static string LatestVersionUrl = "https://downloads.example/app/uploader/win/version.txt";

    }
}
