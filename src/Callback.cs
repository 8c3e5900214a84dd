/// <summary>
/// A callback with no arguments, as PubnubAdapter.CheckInternetConnection takes.
/// </summary>
public delegate void Callback();
