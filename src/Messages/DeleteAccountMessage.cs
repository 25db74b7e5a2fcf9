/*
 * Message carrying the account that is to be deleted.
 */
namespace ZenteLio.Messages
{
    using GalaSoft.MvvmLight.Messaging;
    using ZenteLio.Model;

    public class DeleteAccountMessage : MessageBase
    {
        public Account Account { get; set; }
    }
}
