/*
 * Payload-free message asking for the login dialog to open.
 */
namespace ZenteLio.Messages
{
    using GalaSoft.MvvmLight.Messaging;

    public class OpenLoginDialogMessage : MessageBase
    {
    }
}
