using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

public class TitleMenuScript : MonoBehaviour
{
    public GameObject fade;
    public ModeCreator creationScreen;
    public Button Edit; //edit button in select mode menu
    public Button Save; //save button in creation screen
    public Dropdown modeSelector; //mode selection dropdown menu in select mode screen

    public SaveSystem saveSystem;

    public MessageBox messageBox;

    private float timer;
    public bool saveAdd; //true: mode creator edits the chosen custom mode, false: adds a new one

    void Start()
    {
        timer = 0f;

        saveSystem = FindObjectOfType<SaveSystem>();

        //list the default game modes first when game is launched
        ChangeGameModeSelectorData(false);
    }

    //Update is called once per frame
    void Update()
    {
        Cursor.visible = true;

        // start game timer for scene transition
        if (timer != -1) {
            timer += Time.deltaTime;
        }

        //stop game timer and disable fade in overlay when scene loaded
        if (timer > .5f) {
            timer = -1;
            fade.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Called when Play button is clicked; 
    /// performs scene transition and loads game scene with appropriate game mode
    /// </summary>
    public void StartGame()
    {
        if (saveSystem.currentGameMode != null)
        {
            //start fadeout animation
            fade.SetActive(true);
            fade.GetComponent<Animator>().SetBool("fadeOut", true);

            int special = saveSystem.currentGameMode.specialMode;
            if (special > 0) {
                StartCoroutine(WaitAndLoad(special));   //load special scene
            }
            else {
                StartCoroutine(WaitAndLoad(1)); //load game
            }
        }
        else {
            messageBox.Show("Please select a game mode.");
        }
    }

    /// <summary>
    /// Called when Exit Game button is clicked; 
    /// terminates the application
    /// </summary>
    public void ExitAppLication()
    {
        saveSystem.saveData.lastSessionDate =
            System.DateTime.Now.ToLongDateString();
        Application.Quit();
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

    /// <summary>
    /// Called at scene launch; 
    /// loads game mode options to mode selector Dropdown menu
    /// </summary>
    private void LoadDropDown(Dropdown dd, List<string> data)
    {

        List<string> nothingHere = new List<string>();
        nothingHere.Add("Nothing here...");
        dd.ClearOptions();


        if (data.Count != 0)
        {
            dd.AddOptions(data);
            return;
        }

        //case when no game mode is available
        dd.AddOptions(nothingHere);
        return;
    }

    //true: custom modes, false: default modes
    public void ChangeGameModeSelectorData(bool val)
    {
        List<GameMode> modes;
        if (val)
        {
            modes = saveSystem.LoadAllCustomModes();
            saveSystem.saveData.modeType = 1;
        }
        else
        {
            modes = saveSystem.LoadAllDefaultModes();
            saveSystem.saveData.modeType = 0;
        }

        List<string> dataToLoad = new List<string>();
        if (modes != null)
        {
            foreach (GameMode mode in modes)
            {
                dataToLoad.Add(mode.name);
            }
        }
        LoadDropDown(modeSelector, dataToLoad);

        //select the first entry (ClearOptions set the value to 0) and reset description
        SelectMode(0);
    }

    /// <summary>
    /// Called by the Add (false) and Edit (true) buttons; 
    /// opens the mode creator to edit the chosen custom mode, otherwise to add a new one
    /// </summary>
    public void OpenCreator(bool edit)
    {
        saveAdd = edit && saveSystem.saveData.modeType == 1 && saveSystem.currentGameMode != null;
        ToggleCreationScreen(true);
    }

    public void ToggleCreationScreen(bool on) {
        bool active = on;

        if (!active) {
            Edit.Select();
        }
        creationScreen.gameObject.SetActive(active);
        
        if (active) {
            if (saveAdd) {
                StartCoroutine(WaitAFrame());
            }
            Save.Select();
        }
    }

    /// <summary>
    /// Called at scene transtition; 
    /// Waits for 0.5s to pass and then loads desired scene index
    /// </summary>
    IEnumerator WaitAndLoad(int buildIndex)
    {
        for (float t = 0; t < 0.5f; t += Time.unscaledDeltaTime)
        {
            yield return null;
        }
        Time.timeScale = 1;
        SceneManager.LoadScene(buildIndex);
    }
    
    /// <summary>
    /// Called when entering Mode creator for Save mode;
    /// Waits for 1 frame to pass before calling ModeCreator.GetAllProperties 
    /// to ensure all fields are loaded up before loading mode creation data
    /// </summary>
    IEnumerator WaitAFrame() {
        yield return null;
        creationScreen.GetAllProperties();
    }
}
