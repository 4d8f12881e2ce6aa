/*
 * One entry in a shop scroll list. SetItem fills in the name, sprite, rank stars and owned count,
 * and greys out unowned items. Each frame an unselected button checks whether it has scrolled
 * within 40 pixels of the screen point under the world origin; if so, it asks its ShopMaster to
 * select it and plays the button sound. RoboShop.ChangeItem responds by calling NotSelected on
 * every button and Selected(true) on the chosen one, which stops these checks until the button is
 * deselected.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShopItemButton : MonoBehaviour
{
    public Image imgs;
    public Text nameText;
    public GameObject SelectedMark;

    private bool having;

    private Item item;

    private ShopMaster sm;

    private int count = 0;

    public Text countText;

    private ItemDetailController idc;

    public Transform starArea;
    public GameObject starObj;

    public GameObject blindImage;

    private RectTransform rct;
    private float centerX;

    private SeController sc;

    private bool selected = false;

    // Use this for initialization
    void Start()
    {
        sc = GameObject.FindObjectOfType<SeController>();
        rct = GetComponent<RectTransform>();
        // The screen x of the world origin serves as the list's centre line.
        centerX = Camera.main.WorldToScreenPoint(Vector2.zero).x;
    }

    // Update is called once per frame
    void Update()
    {
        if (selected) return;
        // Window of ±40: with a centre of 540, selection happens between 500 and 580 inclusive.
        if (rct.position.x >= centerX - 40)
        {
            if (rct.position.x <= centerX + 40)
            {
                SelectItem();
                PlayButtonSe();
            }
        }
    }

    public void SetItemDetailController(ItemDetailController i)
    {
        idc = i;
    }

    public void SetItem(Item i, int possessedCount, ShopMaster _sm)
    {
        item = i;
        sm = _sm;

        nameText.text = item.itemName;

        if (countText) countText.text = string.Empty;

        // Debug mode shows every item as owned.
        if (possessedCount > 0 || DebugModeController.isDebugMode)
        {
            having = true;
            count = possessedCount;
            if (count >= 2 && countText)
            {
                // Only duplicates are counted, so owning 3 shows +2.
                countText.text = "+" + (count - 1).ToString();
            }
        }
        else
        {
            having = false;
            imgs.color = new Color(0.5f, 0.5f, 0.5f);
        }

        SetImage();

        if (having)
        {
            blindImage.SetActive(false);
            imgs.color = Color.white;
        }
    }

    public void NotSelected()
    {
        selected = false;
        SelectedMark.SetActive(false);
    }
    public void Selected()
    {
        sm.ChangeItem(item, this, having);
    }
    /// <summary>
    /// The bool is ignored; this overload only marks the button and stops Update's centre checks.
    /// </summary>
    public void Selected(bool b)
    {
        selected = true;
        SelectedMark.SetActive(true);
    }

    public void SelectItem()
    {
        Selected();
    }

    public void SetImage()
    {
        imgs.sprite = item.sprite;

        if (starArea)
        {
            // Clears the stars from an earlier call so they do not accumulate.
            foreach (Transform t in starArea.transform)
            {
                Destroy(t.gameObject);
            }

            for (int i = 0; i < item.rank; i++)
            {
                Instantiate(starObj, starArea, false);
            }
        }
    }

    public void getItem()
    {
        having = true;
        // Adds one owned copy: going from 0 to 1 shows no count text, and going from 1 to 2 shows
        // +1.
        count++;
        if (count >= 2 && countText)
        {
            countText.text = "+" + (count - 1).ToString();
        }

        if (having)
        {
            blindImage.SetActive(false);
            imgs.color = Color.white;
        }
    }

    public Item GetItem()
    {
        return item;
    }

    public void PlayButtonSe()
    {
        sc.Button();
    }
}
