using System.Collections.Generic;

/// <summary>
/// One 2x2 cake on the board. The Upper quarters are on the higher row.
/// </summary>
public class CakeBomb
{
    public List<GameControllerScript.VectorXY> PiePieces = new List<GameControllerScript.VectorXY>();

    /// <summary>
    /// The cake whose quarter of the given type is at (y, x).
    /// </summary>
    public CakeBomb(int y, int x, GameFieldElement.AbstractLayer.LayerType quarter)
    {
        string name = quarter.ToString();
        int top = name.Contains("Upper") ? y : y + 1;
        int left = name.Contains("Left") ? x : x - 1;
        PiePieces.Add(new GameControllerScript.VectorXY(top, left));
        PiePieces.Add(new GameControllerScript.VectorXY(top, left + 1));
        PiePieces.Add(new GameControllerScript.VectorXY(top - 1, left));
        PiePieces.Add(new GameControllerScript.VectorXY(top - 1, left + 1));
    }

    /// <summary>
    /// The quarter has taken both of its hits.
    /// </summary>
    public static bool IsEaten(GameFieldElement.AbstractLayer.LayerType quarter)
    {
        return quarter == GameFieldElement.AbstractLayer.LayerType.CakeBombUpperLeftAfterTwoHits
            || quarter == GameFieldElement.AbstractLayer.LayerType.CakeBombUpperRightAfterTwoHits
            || quarter == GameFieldElement.AbstractLayer.LayerType.CakeBombDownLeftAfterTwoHits
            || quarter == GameFieldElement.AbstractLayer.LayerType.CakeBombDownRightAfterTwoHits;
    }
}
