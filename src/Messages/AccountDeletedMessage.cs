/*
 * Payload-free message announcing that an account has been deleted.
 */
namespace ZenteLio.Messages
{
    using GalaSoft.MvvmLight.Messaging;

    public class AccountDeletedMessage : MessageBase
    {
    }
}
