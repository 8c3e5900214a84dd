/// <summary>
/// The map's arrow button that scrolls the map by one piece.
/// </summary>
public class CustomTransitionButton : CustomButton
{
}
