/// <summary>
/// Three window kinds, plus None for no window.
/// </summary>
public enum PubnubWindowType
{
    LivesRequestWindow,
    UnblockRequestWindow,
    InboxWindow,
    None
}
