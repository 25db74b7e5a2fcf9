/*
 * Holds a major.minor version and orders two versions by major number, then by minor number.
 */
namespace ZenteLio.Helpers
{
    using System;

    public class Version : IComparable<Version>
    {
        public int MinorVersion { get; set; }
        public int MajorVersion { get; set; }

        public int CompareTo(Version other)
        {
            if (other == null) return 1;

            // Compares other against this, so the result is positive when other is newer: this 1.2
            // and other 1.5 give 1.
            var majorVersionCompare = other.MajorVersion.CompareTo(MajorVersion);
            return majorVersionCompare == 0 ? other.MinorVersion.CompareTo(MinorVersion) : majorVersionCompare;
        }
    }

}
