/// <summary>
/// Adds the points of destroyed bricks and cleared jellies to GameControllerScript.score.
/// </summary>
public class ScoreManager
{
    /// <summary>
    /// Created on the first GetScoreManager call and then shared by every caller.
    /// </summary>
    private static ScoreManager scoreManager;

    public static ScoreManager GetScoreManager()
    {
        if (scoreManager == null)
        {
            scoreManager = new ScoreManager();
        }
        return scoreManager;
    }

    public void MatchJelly(int x, int y)
    {
        // x and y do not change the amount: each cleared jelly is worth a flat 1000.
        GameControllerScript.score += 1000;
    }

    /// <summary>
    /// A plain brick gives 20 points, a special one more.
    /// </summary>
    public void BonusOnDestroy(PlaneScript brick)
    {
        // Only the super type sets the points, not the colour. For example, a packed candy and an
        // exploded packed one both give 200, a cherry 1000, and any super type not listed falls to
        // 20.
        switch (brick.BrickSuperType)
        {
            case PlaneScript.BrickSuperTypeEnum.Striped:
                GameControllerScript.score += 120;
                break;
            case PlaneScript.BrickSuperTypeEnum.Packed:
            case PlaneScript.BrickSuperTypeEnum.ExplodedPacked:
                GameControllerScript.score += 200;
                break;
            case PlaneScript.BrickSuperTypeEnum.MegaCandy:
                GameControllerScript.score += 300;
                break;
            case PlaneScript.BrickSuperTypeEnum.Cherry:
                GameControllerScript.score += 1000;
                break;
            default:
                GameControllerScript.score += 20;
                break;
        }
    }
}
