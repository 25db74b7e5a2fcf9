/*
 * Payload-free message asking for the uploads to be shown.
 */
namespace ZenteLio.Messages
{
    using GalaSoft.MvvmLight.Messaging;

    public class ShowUploadsMessage : MessageBase
    {
    }
}
