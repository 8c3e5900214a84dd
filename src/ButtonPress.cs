/// <summary>
/// Event raised through Events when a map button is pressed.
/// </summary>
public class ButtonPress
{
    public string buttonName;
    public int levelNum;
}
