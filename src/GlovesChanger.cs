using UnityEngine;

/// <summary>
/// Puts the selected glove sprites on both renderers when the scene starts.
/// </summary>
public class GlovesChanger : MonoBehaviour
{
    public static bool Purchase;
    public Sprite[] Gloves_1;
    public Sprite[] Gloves_2;
    public SpriteRenderer _Glove1;
    public SpriteRenderer _Glove2;
    public static int currentGloves_1;
    public static int currentGloves_2;

    private void Awake()
    {
       
    }
    // Start is called before the first frame update
    void Start()
    {
        ChangeGloves();
    }

    // Update is called once per frame
    void Update()
    {
        
    }
    public void ChangeGloves()
    {
        Debug.Log("Gloves Changed to = " + currentGloves_1.ToString());
        // Both static indexes must lie inside their sprite arrays, or the lookup throws;
        // glove_Manager sets both from one saved value.
        _Glove1.sprite = Gloves_1[currentGloves_1];
        _Glove2.sprite = Gloves_2[currentGloves_2];

    }

}
