using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

/// <summary>
/// The full game's title menu: DemoScript's ways (play, exit, fade, creation screen)
/// with the default and custom modes listed from SaveSystem instead of the demo mode
/// </summary>
public class TitleMenuScript : DemoScript
{
    void Start()
    {
        saveSystem = FindObjectOfType<SaveSystem>();

        //list the default game modes first when game is launched, from the first one
        saveSystem.saveData.modeIndex = 0;
        ChangeGameModeSelectorData(false);
    }

    /// <summary>
    /// Called when an entry of the mode selector is chosen (modeSelector.onValueChanged); 
    /// sets the current game mode and its description
    /// </summary>
    public void SelectMode(int index)
    {
        saveSystem.saveData.modeIndex = index;

        if (modeSelector.options[index].text == "Nothing here...") {
            saveSystem.currentGameMode = null;
        }
        else if (saveSystem.saveData.modeType == 1) {
            saveSystem.currentGameMode = saveSystem.LoadCustomMode(index);
        }
        else {
            saveSystem.currentGameMode = saveSystem.LoadDefaultMode(index);
        }

        DropdownDescription dd = modeSelector.GetComponent<DropdownDescription>();
        if (dd != null) {
            dd.SetDescription();
        }
    }

    //true: custom modes, false: default modes; "Nothing here..." when there are none
    //the same list reloaded keeps its chosen entry, the other list starts at the first
    public new void ChangeGameModeSelectorData(bool val)
    {
        int index = saveSystem.saveData.modeType == (val ? 1 : 0) ? saveSystem.saveData.modeIndex : 0;
        List<GameMode> modes = val ? saveSystem.LoadAllCustomModes() : saveSystem.LoadAllDefaultModes();
        saveSystem.saveData.modeType = val ? 1 : 0;

        List<string> dataToLoad = new List<string>();
        if (modes != null)
        {
            foreach (GameMode mode in modes)
            {
                dataToLoad.Add(mode.name);
            }
        }
        if (dataToLoad.Count == 0)
        {
            dataToLoad.Add("Nothing here...");
        }
        modeSelector.ClearOptions();
        modeSelector.AddOptions(dataToLoad);

        //select the entry, within the list (ClearOptions set the value to 0), and reset description
        index = Mathf.Min(index, dataToLoad.Count - 1);
        modeSelector.value = index;
        SelectMode(index);
    }

    /// <summary>
    /// Called by the New Mode (false) and Edit (true) buttons; 
    /// opens the mode creator to edit the chosen custom mode, otherwise to add a new one
    /// </summary>
    public void OpenCreator(bool edit)
    {
        saveAdd = edit && saveSystem.saveData.modeType == 1 && saveSystem.currentGameMode != null;
        ToggleCreationScreen(true);
    }
}
