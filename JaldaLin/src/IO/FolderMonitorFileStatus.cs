namespace JaldaLin.IO
{
    /// <summary>
    /// Where a watched file stands in FolderMonitor's analysis (see FolderMonitorFileState).
    /// </summary>
    internal enum FolderMonitorFileStatus
    {
        Discovered,
        ContentsChanged,
        Locked,
        Reported,
        InvalidAttributes,
        GenericFault,
    }
}
