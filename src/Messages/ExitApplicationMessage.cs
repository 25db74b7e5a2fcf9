/*
 * Payload-free message signalling that the application should exit.
 */
namespace ZenteLio.Messages
{
    using GalaSoft.MvvmLight.Messaging;

    public class ExitApplicationMessage:MessageBase
    {
    }
}
