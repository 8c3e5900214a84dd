/// <summary>
/// Both interfaces refresh a view by an integer index, and only the first also unloads resources.
/// </summary>
internal interface IViewUpdate
{
    void UpdateView(int index);

    void UnloadResources();
}

internal interface IViewUpdateModificated
{
    void UpdateView(int index);
}
