/// <summary>
/// Names three download outcomes: success, host error, file path error.
/// </summary>
public enum DownloadState
{
    LoadingSuccess,
    LoadingHostError,
    LoadingFilePathError
}
