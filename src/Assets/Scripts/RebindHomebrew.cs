using UnityEngine;
using UnityEngine.UI;
using UnityEngine.InputSystem;

public class RebindHomebrew : MonoBehaviour
{

    public RebindSaveSystem rebindSaveSystem;

    public string[] m_bindingOptions;

    public static string[] m_BindingDeviceList = new string[4] { "Keyboard", "Mouse", "Both", "Gamepad" };

    [Header("Device Type"), Tooltip("0) Keyboard only\n1) Mouse only\n2) Both\n3) Gamepad")]
    public int m_nDevice;

    [Header("UI Text Elements")]
    public Text m_txActionDesc;
    public Text m_txActionBinding;

    [Header("Action to re-bind")]
    public InputActionReference m_iaActionToBeRebound;


    InputActionRebindingExtensions.RebindingOperation m_opr;

    bool m_composite;


    // Used to initialize Action descriptions. String labels are shortened to their essence for prettiness purposes. Also run upon scene startup
    void Awake()
    {
        var action = m_iaActionToBeRebound.action;
        var count = action.bindings.Count;
        m_bindingOptions = new string[count];
        for (int i = 0; i < count; i++)
        {
            action.bindings[i].ToDisplayString(out var bindingString, out _);

            m_bindingOptions[i] = bindingString;
        }

        UpdateUI(true);
    }

    // Update fields when the object is enabled too
    void OnEnable()
    {
        UpdateUI(false);
    }

    // Given the input device type, find the index of the first option w/ a matching device type
    public int ResolveBindingIndex()
    {
        int retval = -1;
        var action = m_iaActionToBeRebound.action;
        var count = action.bindings.Count;

        if (m_nDevice != 2) // 2 is a flag for BOTH
        {
            for (retval = 0; retval < count; retval++)
            {
                if (m_bindingOptions[retval] == m_BindingDeviceList[m_nDevice])
                {
                    m_composite = action.bindings[retval].isPartOfComposite;
                    break;
                }
            }
        }
        else
        { // Code specific for Action with binding options using BOTH keyboard and mouse
            for (retval = 0; retval < count; retval++)
            {
                if (m_bindingOptions[retval] == m_BindingDeviceList[0] || m_bindingOptions[retval] == m_BindingDeviceList[1])
                {
                    m_composite = action.bindings[retval].isPartOfComposite;
                    break;
                }
            }
        }
        return retval;
    }

    // Toggles the main method controlling the rebinding operation at the binding index resolved from the device type
    public void Rebind()
    {
        m_opr?.Cancel();


        var act = m_iaActionToBeRebound.action;
        var bid = ResolveBindingIndex();
        // Binding index is resolved from the device type
        m_opr = act.PerformInteractiveRebinding(bid)
            .WithTimeout(5)
            .WithCancelingThrough("<Keyboard>/Escape")
            .OnCancel(Cleanup)
            .OnComplete(opr => {
                Cleanup(opr);
                rebindSaveSystem.ApplyToMap();
                rebindSaveSystem.Save();
        });

        // Depending on the device type, only controls of the relevant device are accepted
        switch (m_nDevice)
        {
            case 0:
                m_opr.WithControlsHavingToMatchPath("<Keyboard>");
                break;
            case 1:
                m_opr.WithControlsHavingToMatchPath("<Mouse>");
                break;
            case 2:
                m_opr.WithControlsHavingToMatchPath("<Keyboard>");
                m_opr.WithControlsHavingToMatchPath("<Mouse>");
                break;
            case 3:
                m_opr.WithControlsHavingToMatchPath("<Gamepad>");
                break;
        }

        if (m_composite)
        {
            m_opr.OnComplete(opr => {
                Cleanup(opr);
                rebindSaveSystem.ApplyToMap();
                rebindSaveSystem.Save();
                if ((bid + 1) < act.bindings.Count)
                {
                    if (act.bindings[bid + 1].isPartOfComposite) CompRebind(act, (bid + 1));
                }

            });
            m_txActionBinding.text = "Waiting for <" + act.bindings[bid].name + ">";
            m_opr.Start();
            
        }
        else
        {
            m_txActionBinding.text = "Waiting for input...";
            m_opr.Start();
            
        }
    }

    // Signals next part of Composite Binding to accept inputs, recursive if more bindings are left, should only be used for <Mouse/delta> and <Mouse/position> pattern
    private void CompRebind(InputAction act, int bid)
    {
        m_opr = act.PerformInteractiveRebinding(bid)
            .WithTimeout(5)
            .WithCancelingThrough("<Keyboard>/Escape")
            .OnCancel(Cleanup)
            .OnComplete(opr => {
                Cleanup(opr);
                rebindSaveSystem.ApplyToMap();
                rebindSaveSystem.Save();
                if ((bid + 1) < act.bindings.Count)
                {
                    if (act.bindings[bid + 1].isPartOfComposite) CompRebind(act, (bid + 1));
                }
            });
        m_txActionBinding.text = "Waiting for <" + act.bindings[bid].name + ">";
        m_opr.Start();
    }

    // Resets control state of rebinding
    private void Cleanup(InputActionRebindingExtensions.RebindingOperation opr)
    {
        UpdateUI(false);
        m_opr?.Dispose();
        m_opr = null;
    }

    // Updates the window fields to show current binding and action for nevigability
    public void UpdateUI(bool updateDesc)
    {
        if (updateDesc) m_txActionDesc.text = m_iaActionToBeRebound.action.name;

        int index = ResolveBindingIndex();

        if (m_iaActionToBeRebound.action.bindings[index].isPartOfComposite)
        {
            if (m_iaActionToBeRebound.action.bindings[index - 1].isComposite) index--;
        }

        var displayString = "";

        if (m_nDevice == 3)
        { // Full control display names for gamepads only!
             displayString = m_iaActionToBeRebound.action.GetBindingDisplayString(index, InputBinding.DisplayStringOptions.DontUseShortDisplayNames);
        }
        else
        {
             displayString = m_iaActionToBeRebound.action.GetBindingDisplayString(index);
        }

        if (displayString == "Delta" || displayString == "Position") displayString = "Mouse";

        m_txActionBinding.text = displayString;
    }
}
