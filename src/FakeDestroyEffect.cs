/// <summary>
/// Destroys nothing; queued, it makes the board settle and refill as after a destroy.
/// </summary>
public class FakeDestroyEffect : AbstractDestroyEffect
{
    public override float Play(GameControllerScript gameController)
    {
        return 0f;
    }
}
