using UnityEngine;
using UnityEngine.EventSystems;

//Added by AutoScroll to the dropdown's template item, so the open list follows the selection
public class SelectHandler : MonoBehaviour, ISelectHandler
{
    public AutoScroll autoScrollScript;

    public void OnSelect(BaseEventData eventData)
    {
        autoScrollScript.Scroll();
    }
}
