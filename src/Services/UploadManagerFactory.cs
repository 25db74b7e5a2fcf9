/*
 * Each call returns a new UploadManager with its own queue and worker.
 */
namespace ZenteLio.Services
{
    public static class UploadManagerFactory
    {
        public static IUploadManager CreateNew()
        {
            return new UploadManager(); 
        }
    }
}
