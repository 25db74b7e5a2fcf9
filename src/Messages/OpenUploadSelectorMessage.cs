/*
 * Message carrying the file paths to open the upload selector with.
 */
namespace ZenteLio.Messages
{
    using System.Collections.Generic;
    using GalaSoft.MvvmLight.Messaging;

    public class OpenUploadSelectorMessage : MessageBase
    {
        public IEnumerable<string> Files;
    }
}
