namespace FTPUtils.Utils
{
    /// <summary>
    /// The layouts of an FTP directory listing that FileDetailParser can read.
    /// </summary>
    enum FileListStyle
    {
        Unix,
        Windows,
        IED,
        NewIED,
        Unknown
    }
}
