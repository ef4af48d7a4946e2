using UnityEngine;
using UnityEngine.UI;


/*Used to show the value of a slider*/
public class SliderValueDisplay : MonoBehaviour
{
    public Text displayText;
    public Slider slider;

    public void UpdateValue()
    {
        displayText.text = System.Decimal.Round((decimal)slider.value, 2).ToString();
    }
}
