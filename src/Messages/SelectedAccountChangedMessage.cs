/*
 * Message carrying the account that has just become selected.
 */
namespace ZenteLio.Messages
{
    using GalaSoft.MvvmLight.Messaging;
    using ZenteLio.Model;

    public class SelectedAccountChangedMessage : MessageBase
    {
        public Account SelectedAccount { get; set; }
    }
}
