/*
 * Scrolls a vertical list of contact items built from itemPrefab: a mouse drag moves it, and it
 * keeps coasting after release. UpdateContactList fills the list from ContactManager, resetting
 * the position, destroying old items and rebuilding. Only items inside the current index window
 * stay active, and Switch toggles them each time the y offset crosses a deltawidth step. Init, run
 * from Start, records the initial position and top limit that UpdateContactList and MoveTo rely
 * on. The item buttons can all be selected or deselected at once, and are returned for deletion
 * only in the inbox window.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

[AddComponentMenu("GUI/ScrollPanel")]
public class ScrollControllerModificated : MonoBehaviour {

    [SerializeField]
    private GameObject itemPrefab;
    /// <summary>
    /// Number of items after index that Switch keeps active; set from maxElementOnScreen in Init.
    /// </summary>
    private int activeElemensts;
    private ScrollItemModificated[] items;
    private List<Contact> allContacts;
    private List<Message> allMessages;
    [SerializeField]
    private ContactManager contactManager;
    /// <summary>
    /// Replaced by the contact count in UpdateContactList.
    /// </summary>
    private int elementCount = 150;
    public int maxElementOnScreen = 8;
    [SerializeField]
    private float velocity;
    private float topLimit;
    private float bottomlimit;
    [SerializeField]
    private int index;
    private LayerMask layerMask;
    /// <summary>
    /// Vector3.zero marks that no previous drag point is stored.
    /// </summary>
    private Vector3 lastPosition = Vector3.zero;
    private Vector3 deltaPosition = Vector3.zero;
    private Vector3 initialPosition = Vector3.zero;
    [SerializeField]
    private float deltawidth = 17;
    private bool mouseDown = false;

    /// <summary>
    /// Returns an empty list when no items exist or outside the inbox window; otherwise returns
    /// each item's button in item order.
    /// </summary>
    public List<SelectableButton> GetContacts()
    {
        if (items == null) return new List<SelectableButton>();

        //only allow delete contact on inbox
        if (contactManager.currWindowType != PubnubWindowType.InboxWindow)
            return new List<SelectableButton>();

        var list = new List<SelectableButton>();
        foreach (var i in items)
        {
            list.Add(i.contactButton);
        }
        return list;
    }

    public void SelectAll()
    {
        if (items == null) return;

        foreach (var i in items)
        {
            i.contactButton.Selected = true;
            i.contactButton.UpdateButton();
        }
    }

    public void DeselectAll()
    {
        if (items == null) return;

        foreach (var i in items)
        {
            i.contactButton.Selected = false;
            i.contactButton.UpdateButton();
        }
    }

    void Start()
    {
        Init();
    }

    public void Init()
    {
        initialPosition = transform.localPosition;
        topLimit = transform.localPosition.y;
        // Raycasts hit only colliders on layer 8.
        layerMask = 1 << 8;
        activeElemensts = maxElementOnScreen;
    }

    void Update()
    {
        // Input is ignored while no pubNub window exists or while it is inactive.
        if (Window.pubNubWindow == null)
            return;

        if (Window.pubNubWindow.WindowActive)
        {
            // A press starts a drag only when it lands on a collider in the layer mask.
            if (Input.GetMouseButtonDown(0))
            {
                Vector3 point = Camera.main.ScreenToWorldPoint(Input.mousePosition);
                RaycastHit2D hit = Physics2D.Raycast(point, -Vector3.forward, 100, layerMask);
                if (hit.collider == null) return;
                lastPosition = point;
                mouseDown = true;
            }
            // On release, the last frame's drag distance divided by deltaTime becomes the coasting
            // speed, e.g. 0.5 units in 0.02 s gives 25.
            if (Input.GetMouseButtonUp(0) && mouseDown)
            {
                Vector3 point = Camera.main.ScreenToWorldPoint(Input.mousePosition);
                if (lastPosition != Vector3.zero)
                {
                    deltaPosition = point - lastPosition;
                    lastPosition = Vector3.zero;
                    velocity = deltaPosition.y / Time.deltaTime;
                }
                mouseDown = false;
            }
            // Each held frame moves by the change since the previous frame. A frame with no stored
            // point only records one.
            if (Input.GetMouseButton(0) && mouseDown)
            {
                Vector3 point = Camera.main.ScreenToWorldPoint(Input.mousePosition);
                if (lastPosition != Vector3.zero)
                {
                    deltaPosition = point - lastPosition;
                    lastPosition = point;
                    MoveTo(new Vector3(0, deltaPosition.y, 0));
                }
                else
                {
                    lastPosition = point;
                    return;
                }
            }
            else if (velocity != 0)
            {
                // Each frame the speed falls 7.5% toward zero (Lerp by 0.075 keeps 92.5%). It is
                // set to 0 when a move is refused at a limit or the speed is 0.1 or below.
                if (Mathf.Abs(velocity) > 0.1)
                {
                    if (!MoveTo(new Vector3(0, velocity * Time.deltaTime, 0)))
                    {
                        velocity = 0;
                    }
                    else
                    {
                        velocity = Mathf.Lerp(velocity, 0f, 0.075f);
                    }
                }
                else
                {
                    velocity = 0;
                }

            }
        }
    }


    /// <summary>
    /// A move whose result would not lie strictly between topLimit and bottomlimit is dropped whole
    /// rather than clamped, and reported as false. The visible window is then recomputed from the
    /// offset, for example 40 units at a width of 17 gives floor(2.35) = 2.
    /// </summary>
    private bool MoveTo(Vector3 deltaMove)
    {
        if (transform.localPosition.y + deltaMove.y < bottomlimit)
        {
            if (transform.localPosition.y + deltaMove.y > topLimit)
                transform.localPosition += deltaMove;
            else
                return false;
        }
        else
            return false;
        int newIndex = Mathf.FloorToInt((transform.localPosition.y - initialPosition.y) / deltawidth);
        // Items are toggled only when the window actually changes.
        if (newIndex != index)
            Switch(newIndex);
        return true;
    }

    /// <summary>
    /// The window is inclusive at both ends, so activeElemensts + 1 items stay active, e.g.
    /// newIndex 2 with 8 keeps items 2 to 10.
    /// </summary>
    private void Switch(int newIndex)
    {

        foreach (ScrollItemModificated item in items)
        {

            if (item.Index < newIndex || item.Index > newIndex + activeElemensts)
            {
                if (item.ItemTransform.gameObject.activeSelf)
                {
                    item.ItemTransform.gameObject.SetActive(false);
                }
            }
            else
            {
                if (!item.ItemTransform.gameObject.activeSelf)
                {
                    item.ItemTransform.gameObject.SetActive(true);
                }
            }
        }
        index = newIndex;
    }

    /// <summary>
    /// Returns the number of items built. With no contacts it returns 0 and leaves items null.
    /// </summary>
    public int UpdateContactList(PubnubWindowType windowType)
    {
        transform.localPosition = initialPosition;
        index = 0;

        if (items != null && items.Length > 0)
        {
            foreach (var item in items)
            {
                Destroy(item.ItemTransform.gameObject);
            }
        }

        items = null;
        allContacts = contactManager.GetSelectableContacts(windowType);
        if (windowType == PubnubWindowType.InboxWindow)
        {
            // Inbox messages pair with contacts by position, so when any exist the list must have
            // at least as many entries as there are contacts.
            allMessages = ContactManager.InboxMessages;
        }
        else
        {
            allMessages = new List<Message>();
        }

        elementCount = allContacts.Count;

        if (elementCount <= 0)
        {
            return 0;
        }

        bottomlimit = topLimit + (elementCount + 1) * deltawidth;
        int visibleCount = maxElementOnScreen;
        if (visibleCount > elementCount)
        {
            visibleCount = elementCount;
        }

        // Content can scroll until the last visibleCount items are in view, e.g. 20 contacts, 8
        // visible and width 17 give 12 * 17 = 204 above topLimit.
        bottomlimit = topLimit + ((elementCount - visibleCount)) * deltawidth;

        items = new ScrollItemModificated[elementCount];
        for (int i = 0; i < elementCount; i++)
        {


            GameObject gameObject = Instantiate(itemPrefab) as GameObject;

            SelectableButton selectableButton = gameObject.GetComponentInChildren<SelectableButton>();
            selectableButton.windowType = windowType;
            selectableButton.contact = allContacts[i];
            if (allMessages.Count > 0)
            {
                selectableButton.associatedMessage = allMessages[i];
            }

            items[i] = new ScrollItemModificated(i, gameObject.transform);
            items[i].SetParent(transform);
            // Items are laid out downward, deltawidth apart, at depth 5.
            items[i].SetLocalPosition(new Vector3(0, -deltawidth * i, 5));

            // Keeps items 0 to visibleCount active, which matches the inclusive window Switch uses
            // at index 0.
            if (i > visibleCount)
            {
                items[i].ItemTransform.gameObject.SetActive(false);
            }
        }

        // Stops any coasting or drag left over from the previous list.
        velocity = 0;
        mouseDown = false;

        return items.Length;
    }

}

/// <summary>
/// Pairs an item's index with its transform and caches its SelectableButton, refreshing that button
/// once on creation.
/// </summary>
public class ScrollItemModificated
{

    public SelectableButton contactButton;
    private IViewUpdateModificated view;
    public ScrollItemModificated(int index, Transform contact)
    {
        this.Index = index;
        this.ItemTransform = contact;
        contactButton = ItemTransform.GetComponentInChildren<SelectableButton>();
        contactButton.UpdateButton();
    }

    public void SetLocalPosition(Vector3 position)
    {
        this.ItemTransform.localPosition = position;
    }

    public void SetParent(Transform parent)
    {
        ItemTransform.parent = parent;
    }

    public void UpdateView()
    {
    }

    public int Index { get; set; }

    public Transform ItemTransform { get; set; }
}
