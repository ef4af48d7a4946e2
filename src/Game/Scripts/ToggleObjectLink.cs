using UnityEngine;
using UnityEngine.UI;

/*Links Toggles to a series of objects, one toggle for multiple game objects. The objects are activated or deactivated depending on the value of the Connected Toggle*/
public class ToggleObjectLink : MonoBehaviour
{
    public GameObject[] Connected;
    public bool[] invertSpecific;
    public Toggle instance;
    public bool invertAll;//invert gameobject selection

    void Start()
    {
        instance = GetComponent<Toggle>();
        instance.onValueChanged.RemoveAllListeners();
        instance.onValueChanged.AddListener(SetConnected);//Events must be remove AND re-added EVERY time we add an eventListener so that we don't multi-count a change in value
        SetConnected(instance.isOn);
    }

    private void SetConnected(bool val)
    {
        for (int i = 0; i < Connected.Length; i++)
        {
            bool newVal;
            if (invertAll)
            {
                newVal = !val;
            }
            else
            {
                if (invertSpecific[i])
                {
                    newVal = !val;
                }
                else
                {
                    newVal = val;
                }
            }
            Connected[i].SetActive(newVal);
        }
    }
}
