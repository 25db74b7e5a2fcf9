/*
 * Payload-free message asking for the videos to be shown.
 */
namespace ZenteLio.Messages
{
    using GalaSoft.MvvmLight.Messaging;

    public class ShowVideosMessage : MessageBase
    {
    }
}
