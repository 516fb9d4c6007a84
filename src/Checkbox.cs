using UnityEngine;
using UnityEngine.UI;

public class Checkbox : MonoBehaviour
{
    public Sprite emptyBox;
    public Sprite clickedBox;
    private Image checkBoxImage;
    public bool boxChecked;

    // Start is called before the first frame update
    void Start()
    {
        checkBoxImage = GetComponent<Image>();
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    /// <summary>
    /// Toggles the checked state and swaps to the matching sprite; the sprite shown follows the new
    /// state.
    /// </summary>
    public void UpdateCheckBox()
    {
        if(boxChecked)
        {
            checkBoxImage.sprite = emptyBox;
            boxChecked = !boxChecked;
        }
        else
        {
            checkBoxImage.sprite = clickedBox;
            boxChecked = !boxChecked;
        }
    }
}
