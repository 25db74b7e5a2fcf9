/*
 * Login view result: whether login succeeded, plus username and key.
 */
namespace ZenteLio.Messages
{
    public class CloseLoginViewMessage
    {       
        public bool LoggedIn { get; set; }
        public string Username { get; set; }
        public string AuthKey { get; set; }
    }
}
