using UnityEngine;

/// <summary>
/// The window behind the others; it holds the envelope that counts the inbox messages.
/// </summary>
public class BackgroundWindow : Window
{
    public GameObject envelope;
    public TextMesh envelopeText;

    void Awake()
    {
        backgroundWindow = this;
    }

    /// <summary>
    /// Shows the inbox kept from the last run.
    /// </summary>
    void Start()
    {
        UpdateEnvelopeButton();
    }

    /// <summary>
    /// Shows the inbox count on the envelope; the envelope is hidden while the inbox is empty.
    /// </summary>
    public void UpdateEnvelopeButton()
    {
        int count = ContactManager.InboxMessagesCount();
        envelopeText.text = count.ToString();
        envelope.SetActive(count > 0);
    }
}
