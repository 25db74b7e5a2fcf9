/*
 * Payload-free message asking for the application to be shown.
 */
namespace ZenteLio.Messages
{
    using GalaSoft.MvvmLight.Messaging;

    public class ShowApplicationMessage : MessageBase
    {
    }
}
