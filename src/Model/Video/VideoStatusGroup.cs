namespace ZenteLio.Model.Video
{
    /// <summary>
    /// The groups the uploads list shows its uploads under.
    /// </summary>
    public enum VideoStatusGroup
    {
        Active,
        Completed,
        Failed
    }
}
