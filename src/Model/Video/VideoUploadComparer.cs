using System;
using System.Collections;

namespace ZenteLio.Model.Video
{
    /// <summary>
    /// Sort on LastUpdatedTicks.
    /// </summary>
    public class VideoUploadComparer : IComparer
    {
        /// <summary>
        /// Arguments defined as objects to satisfy IComparer interface.
        /// </summary>
        public int Compare(object x, object y)
        {
            // Casts throw InvalidCastException for non-VideoUpload arguments; a null passes the
            // cast and is handled below.
            var first = (VideoUpload)x;
            var second = (VideoUpload)y;

            if (first == null && second == null)
                return 0;

            // Nulls sort before any upload.
            if (first == null)
                return -1;

            if (second == null)
                return 1;

            // Operands are swapped so the most recently updated upload comes first.
            return second.LastUpdatedTicks.CompareTo(first.LastUpdatedTicks);
        }
    }
}
