/*
 * Message reporting the video count once user details have loaded.
 */
namespace ZenteLio.Messages
{
    using GalaSoft.MvvmLight.Messaging;

    public class UserDetailsLoadedMessage : MessageBase
    {
        public int VideoCount { get; set; }
    }
}
