using System.Collections.Generic;

/// <summary>
/// The lines of one colour that a brick was matched in; lines that share a brick make one match.
/// </summary>
public class Match
{
    public List<PlaneScript> bricks = new List<PlaneScript>();
    public bool horizontal;
    public bool vertical;
    public int longestLine;

    /// <summary>
    /// Where a special candy is left when no swapped candy is in the match: the middle of a line, or
    /// where two lines cross.
    /// </summary>
    public PlaneScript center;
}
