/*
 * Payload-free message signalling that exiting the application was requested.
 */
namespace ZenteLio.Messages
{
    using GalaSoft.MvvmLight.Messaging;

    public class ExitApplicationRequestedMessage : MessageBase
    {
    }
}
