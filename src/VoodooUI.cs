/*
 * Icon for one voodoo type. It switches between the active sprite with an amount label and the
 * inactive sprite with the label hidden, and it doubles in scale on hover only when clickable.
 * Every public method runs Init lazily. Init takes the active sprite from the Image's sprite at
 * that moment and the normal size from the current local scale.
 */
using UnityEngine;
using UnityEngine.UI;

public class VoodooUI : MonoBehaviour
{
    public Inventory.VoodooType voodooType;
    public Sprite inactive;
    [HideInInspector] public Sprite active;
    [HideInInspector] public bool clickable = true;

    private Image image;
    private Text text;
    private GameObject textHolder;
    private Vector3 hoverSize;
    private Vector3 normalSize;

    public void ShowActiveIcon(int amount, bool shouldBeClickable)
    {
        if (image == null)
            Init();

        image.sprite = active;
        clickable = shouldBeClickable;
        textHolder.SetActive(true);
        text.text = amount.ToString();
    }

    public void ShowInactiveIcon()
    {
        if (image == null)
            Init();

        image.sprite = inactive;
        // An inactive icon never grows on hover, whatever clickable was before.
        clickable = false;
        textHolder.SetActive(false);
    }

    private void Init()
    {
        image = EvbeDex.Find.ComponentOnGameObject<Image>(this);
        active = image.sprite;
        text = EvbeDex.Find.ComponentInChildren<Text>(this);
        textHolder = text.transform.parent.gameObject;
        normalSize = transform.localScale;
        // The hover size is twice the scale captured at Init, so later changes to the scale are
        // not picked up.
        hoverSize = normalSize * 2;
    }

    public void OnStartHover()
    {
        if (image == null)
            Init();

        if (clickable)
            transform.localScale = hoverSize;
    }

    public void OnStopHover()
    {
        if (image == null)
            Init();

        transform.localScale = normalSize;
    }
}
