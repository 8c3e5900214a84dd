/// <summary>
/// The friends and inbox window; its contact list scrolls only while it is shown.
/// </summary>
public class PubNubWindow : Window
{
    void Awake()
    {
        pubNubWindow = this;
    }
}
