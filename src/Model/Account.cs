/*
 * Holds an account's login details and preferences; the maximum upload size is nullable and is
 * filled in from server user details.
 */
namespace ZenteLio.Model
{
    public class Account
    {
        public string Username { get; set; }

        public string AuthKey { get; set; }

        public long? MaxUploadFileSizeBytes { get; set; }

        public int PrefWidth { get; set; }

        public int PrefBitrate { get; set; }
    }
}
