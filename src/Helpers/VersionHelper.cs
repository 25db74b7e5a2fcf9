namespace ZenteLio.Helpers
{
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
    }
}
