namespace ZenteLio.Model.Video
{
    /// <summary>
    /// Where an upload stands; declared in the order the uploads list sorts within a group.
    /// </summary>
    public enum VideoUploadStatus
    {
        Waiting,
        InProgress,
        Processing,
        Completed,
        Error,
        Cancelled
    }
}
