using UnityEngine;

/// <summary>
/// Steps the level map one map piece at a time. Its children are the LevelMapView pieces, slot
/// positionInPack showing map CurrentIndex + positionInPack.
/// </summary>
public class ScrollController : MonoBehaviour
{
    /// <summary>
    /// Height of one map piece.
    /// </summary>
    public float distance;
    public int maxElementOnScreen;

    /// <summary>
    /// Number of maps.
    /// </summary>
    public int ElementCount
    {
        get { return GameDefines.MapElementCount; }
    }

    /// <summary>
    /// The map shown in slot 0.
    /// </summary>
    public int CurrentIndex
    {
        get;
        private set;
    }

    void Start()
    {
        MapShift(0);
    }

    /// <summary>
    /// Moves CurrentIndex by delta within 0 .. ElementCount - maxElementOnScreen, moves itself so
    /// that map is on screen and redraws every piece, hidden ones too.
    /// </summary>
    public void MapShift(int delta)
    {
        CurrentIndex = System.Math.Max(0, System.Math.Min(CurrentIndex + delta, ElementCount - maxElementOnScreen));

        transform.localPosition = new Vector3(transform.localPosition.x, -CurrentIndex * distance, transform.localPosition.z);

        foreach (IViewUpdate piece in GetComponentsInChildren<LevelMapView>(true))
        {
            piece.UpdateView(CurrentIndex);
        }
    }
}
