namespace ZenteLio.Helpers
{
    using System.Net;
    using System.Reflection;

    public static class VersionHelper
    {
        /// <summary>
        /// Reads only the major and minor parts of the running assembly's version; build and
        /// revision are dropped.
        /// </summary>
        public static Version GetCurrentVersion()
        {
            var assemblyName = Assembly.GetExecutingAssembly().GetName();

            return new Version { MajorVersion = assemblyName.Version.Major, MinorVersion = assemblyName.Version.Minor };
        }

        /// <summary>
        /// Reads the first line of Constants.LatestVersionUrl as major.minor and answers whether it
        /// is newer than the running version; an address that can't be read answers false.
        /// </summary>
        public static bool IsNewerVersionPublished()
        {
            try
            {
                using (var client = new WebClient())
                {
                    var parts = client.DownloadString(Constants.LatestVersionUrl).Split('\n')[0].Trim().Split('.');
                    var latest = new Version { MajorVersion = int.Parse(parts[0]), MinorVersion = int.Parse(parts[1]) };
                    return GetCurrentVersion().CompareTo(latest) > 0;
                }
            }
            catch (WebException)
            {
                return false;
            }
        }
    }
}
