/*
 * Runs the glove selection screen. In Awake it reads purchases and the chosen glove from
 * PlayerPrefs, merges the saved indices into IAP_Manager.Purchased_Items_list, sets both
 * GlovesChanger glove indices and moves the scroll snap to that glove. As the player pages,
 * changeHeadingvalue reads the current page and sets the heading and the first grandchild of that
 * glove object based on isPurchasedLocal.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;

public class glove_Manager : MonoBehaviour
{
    public GameObject GloveScreen;
    public static glove_Manager _instance;
    /// <summary>
    /// Purchased glove indices kept as strings, split from the comma-separated "PurchaseList" pref;
    /// filled only in Awake.
    /// </summary>
    public static List<string> string_purchased_item_list = new List<string>();
    public GameObject[] gloves;
    public int index;
    public HorizontalScrollSnap _Hor_ScrollSnap;
    public Text Heading;
    // Start is called before the first frame update
    void Start()
    {
      
    }
    private void Awake()
    {
        _instance = this;
        // The whole restore runs only when the "Purchase" key exists; otherwise the list stays
        // empty.
        if (PlayerPrefs.HasKey("Purchase"))
        {
            if (PlayerPrefs.GetInt("Purchase") == 1)
            {
                GlovesChanger.Purchase = true;      
            }
            
            Debug.Log("Current gloves string is = " + PlayerPrefs.GetString("PurchaseList"));
            // For example, "0,3" becomes "0" and "3". Each piece must parse as an int, because
            // int.Parse throws otherwise, and an index already in the IAP list is not added twice.
            foreach (string item in string_purchased_item_list=PlayerPrefs.GetString("PurchaseList").Split(',').ToList())
            {
                Debug.Log("Current gloves in List are = " + item);
                if (!IAP_Manager.Purchased_Items_list.Contains(int.Parse(item)))
                {
                    Debug.Log("Current gloves added in the List are = " + item);
                    IAP_Manager.Purchased_Items_list.Add(int.Parse(item));
                }

            }
            GlovesChanger.currentGloves_1 = PlayerPrefs.GetInt("Gloves");
            // Both glove slots take the same saved "Gloves" index.
            GlovesChanger.currentGloves_2 = GlovesChanger.currentGloves_1;
            _Hor_ScrollSnap.StartingScreen = GlovesChanger.currentGloves_1;
            index = GlovesChanger.currentGloves_1;
            Heading.text = "Click to Select";
            // Hides the first grandchild of the saved glove, the same step used for purchased
            // gloves while paging.
            gloves[index].transform.GetChild(0).GetChild(0).gameObject.SetActive(false);
            Debug.Log("Current gloves are = " + GlovesChanger.currentGloves_1.ToString());
        }


    }
    public void changeHeading(string name)
    {
        if (IAP_Manager._instance.isAlreadyPurchase(name))
        {
            Heading.text = "Click to Select";
        }
        else
        {
            Heading.text = "Click to Buy";
        }
    }
    public void buythisGlove(int index)
    {
       // Uses the parameter, not the index field, which stays unchanged.
       gloves[index].transform.GetChild(0).GetChild(0).gameObject.SetActive(false);
        _Hor_ScrollSnap.StartingScreen = index;
        GloveScreen.SetActive(false);
        
    }
    public void changeHeadingvalue(int value)
    {
        
        if(index>0 || index <9)
        {
           // index comes from the scroll snap's current page.
           index = HorizontalScrollSnap._instance.CurrentPage;
            Debug.Log("value of glove is =" + index.ToString());
            if (isPurchasedLocal(index))
            
            {
                Heading.text = "Click to Select";
                gloves[index].transform.GetChild(0).GetChild(0).gameObject.SetActive(false);
                Debug.Log("Purchased!");
            }
             else
             {
                Heading.text = "Click to Buy";
                 gloves[index].transform.GetChild(0).GetChild(0).gameObject.SetActive(true);
                 Debug.Log("Not Purchased!");
             }


        }
    }
    public bool isPurchasedLocal(int index)
    {
  
        bool ret_value = false;
        // Compares the index as a string, e.g. 3 with "3", only against the list loaded in Awake.
        if (string_purchased_item_list.Contains(index.ToString()))
        {
            ret_value = true;
        }
        else
        {
            ret_value = false;
        }
        return ret_value;
    }
    // Update is called once per frame
    void Update()
    {
        
    }
}
