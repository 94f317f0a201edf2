using UnityEngine;
using UnityEngine.UI;

public class UpdateText : MonoBehaviour
{
    Text text;
    [SerializeField] int inventoryNumber;

    // Start is called before the first frame update
    void Start()
    {
        // Requires a Text component on this same GameObject.
        text = GetComponent<Text>();
    }

    // Update is called once per frame
    void Update()
    {
        // 0 is red, 1 yellow, 2 blue; any other slot leaves the label unchanged.
        switch (inventoryNumber)
        {
            case 0:
                text.text = Inventory.redInsertCount.ToString();
                break;
            case 1:
                text.text = Inventory.yellowInsertCount.ToString();
                break;
            case 2:
                text.text = Inventory.blueInsertCount.ToString();
                break;
        }
    }
}
