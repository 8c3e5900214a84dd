/*
 * A toggle button in a contact list: each accepted tap flips the selection flag stored on its
 * Contact and redraws the button. UpdateButton picks the label, icon, icon scale and background
 * from the associated message's text when there is one, otherwise from the window type. It shows
 * buttonSprites[1] when selected and buttonSprites[0] otherwise.
 */
using System.Collections.Generic;
using UnityEngine;

public class SelectableButton : SuperButton
{
	[SerializeField]
	private TextMesh textMesh;
	[SerializeField]
	private Sprite[] buttonSprites;
	[SerializeField]
	private SpriteRenderer messageImage;
	[SerializeField]
	private Sprite img_Mail;
	[SerializeField]
	private Sprite img_MailHeart;
	[SerializeField]
	private Sprite img_MailKey;
	[SerializeField]
	private Sprite img_Heart;
	[SerializeField]
	private Sprite img_Key;
	[SerializeField]
	private SpriteRenderer background;
	[SerializeField]
	private Color inboxColor;
	[SerializeField]
	private Color outboxColor;

	/// <summary>
	/// Vector3.zero marks the scale as not yet captured. The first UpdateButton stores the icon's
	/// own scale so later calls can restore it before applying the 0.9 override.
	/// </summary>
	private Vector3 imageInitScale = Vector3.zero;
	/// <summary>
	/// Selection lives on the Contact, so it outlasts a redraw of the button and is cleared by the
	/// reset methods in ContactManager.
	/// </summary>
	public bool Selected
	{
		get
		{
			return contact.selected;
		}
		set
		{
			contact.selected = value;
		}
	}

	public Contact contact;
	public Message associatedMessage;
	public PubnubWindowType windowType;



	private List<Contact> allContacts;
	
	public override void DoAction()
	{
		Selected = !Selected;

		UpdateButton();
	}

	/// <summary>
	/// Records the press position that the base OnMouseUp measures the tap against, but does not
	/// show the buttonDown sprite.
	/// </summary>
	public override void OnMouseDown()
	{
		clickPosition = Camera.main.ScreenToWorldPoint(Input.mousePosition);
	}

	public void UpdateButton()
	{
		if (imageInitScale == Vector3.zero)
			imageInitScale = messageImage.transform.localScale;

		string displayName;
		// Names over 15 characters are cut to 15 plus "...", so a 20-character name shows as 18
		// characters.
		if (contact.Name.Length > 15)
		{
			int cutLength = 15;
			displayName = contact.Name.Substring(0, cutLength) + "...";
		}
		else
		{
			displayName = contact.Name;
		}

		// Restoring the captured scale first means only the branches below that set 0.9 shrink the
		// icon.
		messageImage.transform.localScale = imageInitScale;
		if (associatedMessage != null)
		{
			if (associatedMessage.message == Constants.LIVES_REQUEST)
			{
				textMesh.text = displayName + " asks\nyou to send a life!";
				messageImage.sprite = img_Heart;
				messageImage.transform.localScale = new Vector3(0.9f, 0.9f, 1);
				background.color = inboxColor;
			}
			if (associatedMessage.message == Constants.UNBLOCK_REQUEST)
			{
				textMesh.text = "Help " + displayName + "\nto unlock next episode!";
				messageImage.sprite = img_Key;
				messageImage.transform.localScale = new Vector3(0.9f, 0.9f, 1);
				background.color = outboxColor;
			}
			if (associatedMessage.message == Constants.LIVES_ANSWER)
			{
				textMesh.text = displayName + "\ngave you a life!";
				messageImage.sprite = img_MailHeart;
				background.color = inboxColor;
			}
			if (associatedMessage.message == Constants.UNBLOCK_ANSWER)
			{
				textMesh.text = displayName + " helped\nyou to unlock\nthe next level!";
				messageImage.sprite = img_MailKey;
				background.color = outboxColor;
			}
		}
		else if (windowType == PubnubWindowType.UnblockRequestWindow)
		{
			textMesh.text = displayName;
			messageImage.sprite = img_Key;
			messageImage.transform.localScale = new Vector3(0.9f, 0.9f, 1);
		}
		else if (windowType == PubnubWindowType.LivesRequestWindow)
		{
			textMesh.text = displayName;
			messageImage.sprite = img_Heart;
			messageImage.transform.localScale = new Vector3(0.9f, 0.9f, 1);
		}
		else
		{

		}

		if (Selected)
		{
			buttonSprite.sprite = buttonSprites[1];
		}
		else
		{
			buttonSprite.sprite = buttonSprites[0];
		}
	}
}
