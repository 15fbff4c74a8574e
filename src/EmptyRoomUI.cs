/*
 * Toggles a room icon between its active and inactive sprite, and doubles its scale on hover while
 * it is clickable. Every public method runs Init first if the image is not yet cached, so any of
 * them may be called first.
 */
using shipview;
using UnityEngine;
using UnityEngine.UI;

public class EmptyRoomUI : MonoBehaviour
{
    public RoomType roomType;
    public Sprite inactive;

    [HideInInspector] public Sprite active;
    [HideInInspector] public bool clickable = true;

    private SpriteRenderer spriteRenderer;
    private Image image;
    private Vector3 hoverSize;
    private Vector3 normalSize;

    public void ShowActiveIcon()
    {
        if (image == null)
        {
            Init();
        }

        image.sprite = active;
        clickable = true;
    }

    public void ShowInactiveIcon()
    {
        if (image == null)
        {
            Init();
        }

        image.sprite = inactive;
        clickable = false;
    }

    /// <summary>
    /// Captures the starting state, so it must run before anything changes the scale or sprite. The
    /// child Image's current sprite becomes active, and a local scale of (1,1,1) gives a hover size
    /// of (2,2,2).
    /// </summary>
    private void Init()
    {        
        image = GetComponentInChildren<Image>();
        active = image.sprite;
        normalSize = transform.localScale;
        hoverSize = normalSize * 2f;
    }

    public void OnStartHover()
    {
        if (image == null)
        {
            Init();
        }

        if (clickable)
        {
            transform.localScale = hoverSize;
        }
    }

    public void OnStopHover()
    {
        if (image == null)
        {
            Init();
        }

        // Restores the scale whether or not the icon is clickable, so an icon made inactive while
        // enlarged still shrinks back.
        transform.localScale = normalSize;
    }
}
