using System.Collections.Generic;
using UnityEngine;

public class IAP_Manager : MonoBehaviour
{
    public static IAP_Manager _instance;
    // The items the game has recorded as bought, named by their index
    public static List<int> Purchased_Items_list = new List<int>();

    private void Awake()
    {
        _instance = this;
    }

    public bool isAlreadyPurchase(string name)
    {
        return Purchased_Items_list.Contains(int.Parse(name));
    }
}
