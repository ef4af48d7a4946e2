using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

public class DemoScript : MonoBehaviour
{
    public GameObject fade;
    public ModeCreator creationScreen;
    public Button Edit; //edit button in select mode menu
    public Button Save; //save button in creation screen
    public Dropdown modeSelector; //mode selection dropdown menu in select mode screen
    public Dropdown colorDD;

    public SaveSystem saveSystem;
    public DemoSave demoSave;

    public MessageBox messageBox;

    private float timer;
    public bool saveAdd;

    void Start()
    {
        timer = 0f;

        saveSystem = FindObjectOfType<SaveSystem>();

        //set game mode for playable demo to edit "0" when game is launched
        saveSystem.saveData.modeType = 0;

        saveAdd = true;

        ChangeGameModeSelectorData(true);
        SetCurrentMode();
    }

    //Update is called once per frame
    void Update()
    {
        Cursor.visible = true;

        // start game timer for scene transition
        if (timer != -1) {
            // Scaled time, so this counts only while Time.timeScale is above 0.
            timer += Time.deltaTime;
        }

        //stop game timer and disable fade in overlay when scene loaded
        if (timer > .5f) {
            // -1 marks the intro fade as done, so the timer stops counting and the overlay is
            // hidden only once.
            timer = -1;
            fade.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Called when Play Now button is clicked; 
    /// performs scene transition and loads game scene with appropriate game mode
    /// based on demo settings in selected game mode
    /// </summary>
    public void StartGame()
    {
        if (saveSystem.currentGameMode != null)
        {
            //start fadeout animation
            fade.SetActive(true);
            fade.GetComponent<Animator>().SetBool("fadeOut", true);

            // A positive specialMode is used directly as the scene build index; zero or less loads
            // build index 1.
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

    public void SetCurrentMode() {
        saveSystem.currentGameMode = demoSave.GetDemoMode();
        // colorPref is used as an option index and must be within colorDD's options; setting a new
        // value also fires its onValueChanged.
        colorDD.value = saveSystem.currentGameMode.colorPref;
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
        // Clears first so repeated calls replace the options instead of appending.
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

    public void ChangeGameModeSelectorData(bool val)
    {
        // A false value leaves the selector unchanged.
        if (val)
        {
            List<string> dataToLoad = new List<string>();
            dataToLoad.Add("Demo");


            LoadDropDown(modeSelector, dataToLoad);

            //reset description
            SetCurrentMode();
        }
    }

    public void ToggleCreationScreen(bool on) {
        if (!on) {
            // Focus returns to Edit before the creation screen is hidden.
            Edit.Select();
        }
        creationScreen.gameObject.SetActive(on);
        
        if (on) {
            if (saveAdd) {
                StartCoroutine(WaitAFrame());
            }
            // Save is selected only after its screen is active, because inactive objects cannot
            // take selection.
            Save.Select();
        }

        
    }

    /// <summary>
    /// Called at scene transtition; 
    /// Waits for 0.5s to pass and then loads desired scene index
    /// </summary>
    IEnumerator WaitAndLoad(int buildIndex)
    {
        // Unscaled time lets the half-second wait finish even when Time.timeScale is 0.
        for (float t = 0; t < 0.5f; t += Time.unscaledDeltaTime)
        {
            yield return null;
        }
        // Restores normal time before loading so the next scene does not start paused.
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
