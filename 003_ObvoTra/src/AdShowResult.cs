/// <summary>
/// How an ad ended, as the ad systems report it.
/// </summary>
public enum AdShowResult
{
    Failed,
    CancelledByUser,
    Showed,
    Installed
}
