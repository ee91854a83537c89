using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The portrait box of a shop row: it shows the item's icon, and is shown or hidden as a whole.
/// </summary>
public class ShopPortrait : MonoBehaviour
{
    [SerializeField] private Image icon;

    public Sprite setIcon
    {
        set { icon.sprite = value; }
    }

    public bool SetActive
    {
        set { gameObject.SetActive(value); }
    }
}
