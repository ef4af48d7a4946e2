/*
 * Keeps input rebinds in PlayerPrefs under "Controls" as a one-action map, iamFallback, whose
 * bindings follow every binding of the iars actions in array order. Start loads the stored map and
 * replays it as overrides, ApplyToMap rebuilds it from current override paths, and Save writes it
 * as JSON. ApplyFromMap needs the stored bindings to line up one-to-one with the iars bindings in
 * that same order.
 */
using UnityEngine;
using UnityEngine.InputSystem;

public class RebindSaveSystem : MonoBehaviour
{
    [Tooltip("Arrange thusly:\nMove\nAim\nFire\nMelee\nTeleport\nRespawn\nPause")]
    public InputActionReference[] iars;

    [SerializeField]
    InputActionMap iamFallback;

    void Start()
    {
        Load();
        ApplyFromMap();
        
    }

    public void Save()
    {
        var rebinds = iamFallback.ToJson();
        PlayerPrefs.SetString("Controls", rebinds);
    }

    public void Load()
    {
        if (PlayerPrefs.HasKey("Controls"))
        {
            // Only the first map parsed from the stored JSON is used.
            iamFallback = InputActionMap.FromJson(PlayerPrefs.GetString("Controls"))[0];
        }
        else
        {
            iamFallback = new InputActionMap("A");
            iamFallback.AddAction("A");
            // With nothing saved, the copy takes every binding of the whole map holding the first
            // referenced action, not only the iars actions.
            foreach (var binding in iars[0].action.actionMap.bindings)
            {
                iamFallback.actions[0].AddBinding(binding);
            }
            Debug.Log("Default Controls");
        }
        
    }

    public void ApplyToMap()
    {
        iamFallback = new InputActionMap("A");
        iamFallback.AddAction("A");
        foreach (var acRe in iars)
        {
            foreach (var bind in acRe.action.bindings)
            {
                // Only override paths are kept, so a binding without an override adds an entry
                // with no path, which ApplyFromMap skips and leaves that default in place.
                iamFallback.actions[0].AddBinding(path: bind.overridePath);
            }

        }
        
    }

    public void ApplyFromMap()
    {
        int place = 0;
        foreach (var acRe in iars)
        {
            var count = acRe.action.bindings.Count;
            for (int index=0;index<count;index++)
            {
                
                if (!string.IsNullOrEmpty(iamFallback.bindings[place].path))
                {
                    acRe.action.ApplyBindingOverride(index, iamFallback.bindings[place].path);
                }
                place++;
            }
        }
    }

    // Called via Button to set controls to default configuration
    public void ResetDefaultConfig()
    {
        if (PlayerPrefs.HasKey("Controls"))
        {
            PlayerPrefs.DeleteKey("Controls");
            foreach (var acRe in iars)
            {
                acRe.action.RemoveAllBindingOverrides();
            }

            iamFallback = new InputActionMap("A");
            iamFallback.AddAction("A");
            foreach (var binding in iars[0].action.actionMap.bindings)
            {
                iamFallback.actions[0].AddBinding(binding);
            }
            
        }
        
    }

}
