/*
 * Edits a custom game mode through UI controls, keeping a working copy of every mode property in
 * public fields. Change handlers (SetAllGeneralProperties, SetAllPlayerProperties,
 * SetEnemyProperties) copy control values into the fields, and SetEnemyProperties then writes the
 * enemy fields into the selected group's row of EnemyTypes and SpawnRules. The reverse path runs
 * GetValuesFromMode to fill the fields from a GameMode, GetAllProperties to push them into the
 * controls, and GetEnemyProperties to load the selected group's row into the enemy controls.
 * reloadingFlag links both directions: while it is set, handlers fired by code writing into
 * controls change nothing, so loading never overwrites stored rows. MakeMode packs the fields into
 * a GameMode, and SaveMode hands it to the save system.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ModeCreator : MonoBehaviour
{
    //Refs
    public Button SaveButton;
    public TitleMenuScript titleMenuScript;
    public SaveSystem saveSystem;
    public GameObject enemyTypeObject;
    public GameObject spawnRulesObject;
    public ItemList EnemyGroups;

    /// <summary>
    /// Every Set* handler returns without changing anything while this is true, and the loading
    /// methods hold it true while they assign controls.
    /// </summary>
    public bool reloadingFlag;//Make sure you don't START editing the toggles when reloading

    [Header("General Properties")]
    public string modeName;
    public string description;
    public int levelIndex;
    public int colorIndex;

    [Header("Player Properties")]
    public int numLives;
    public int numBullets;
    public bool infiniteLives;
    public bool infiniteAmmo;

    public bool slashEnabled;
    public bool canTeleport;
    public bool canShoot;
    public bool ammoRefill;
    public bool holdToShoot;
    

    //link to specific enemy groups and their properties
    [Header("EnemyProperties")]
    public bool infiniteEnemies;
    /// <summary>
    /// Read from a mode only when it is negative, meaning infinite enemies, and its magnitude is
    /// shown on the density slider; MakeMode computes its own count instead of using this field.
    /// </summary>
    public int numEnemies;          //end result, sum of enemy groups in level
    public int groupNumEnemies;     //num enemies in group

    /// <summary>
    /// The two lists stay index-aligned, because rows are only added or removed in pairs. An
    /// EnemyTypes row holds prefab type, nav type, collision bits, rate of fire (-1 for no
    /// shooting), move speed and group size. A SpawnRules row holds spawn mode bits, probability,
    /// every, after, after unit, until and until unit.
    /// </summary>
    public int enemyNumTypes;       //len of Type and Rule Lists (always >=1)
    public List<int[]> EnemyTypes;  //num types, groups are same type, could make this 2d list
    public List<float[]> SpawnRules;//same idx as type

    public int enemyPrefabType;//type
    public int enemyNavType;//type
    public int enemyMoveSpeed;

    public int enemyCollisionBehavior;//type
    public bool enemyCanShoot;//Wheter or not enemy group can shoot, only a visual var, mode dependent on if enemy can shoot rateOfFire=-1
    public int enemyRateOfFire;


    /// <summary>
    /// Bit flags: 1 means the after rule is on, 2 means until, 4 means probability, so having after
    /// and probability checked gives 5.
    /// </summary>
    public int SpawnMode;
    public int Every;//rule
    public int After;//rule
    public int tAfter;//1 = level 1...
    public int Until;//rule
    public int tUntil;
    public float prob;//rule

    [Header("UI References")]
    public Toggle infLives;
    public Toggle slash;
    public Toggle teleport;
    public Toggle shoot;
    public Toggle infAmmo;
    public Toggle refill;
    public Toggle hts;
    public Toggle infEnemies;
    public Toggle followPlayer;
    public Toggle runAway;
    public Toggle killPlayer;
    public Toggle dieOnColl;
    public Toggle enemyShoot;
    public Toggle afterCheck;
    public Toggle untilCheck;
    public Toggle probCheck;

    [Space]
    public InputField livesInput;
    public InputField roundsInput;
    public InputField numGroupEnemies;
    public InputField everyField;
    public InputField afterField;
    public InputField untilField;
    public InputField modeNameField;
    public InputField modeDescriptionField;

    [Space]
    public Slider enemyDensitySlider;
    public Slider enemySpeedSlider;
    public Slider enemyROFSlider;
    public Slider spawnProbSlider;

    [Space]
    public Dropdown enemyTypeDD;
    public Dropdown afterDD;
    public Dropdown untilDD;
    public Dropdown levelDD;
    public Dropdown colorDD;


    private void Start()
    {
        // The lists are only created when nothing has assigned them yet, so lists already filled
        // by GetValuesFromMode are kept.
        if (EnemyTypes == null)//deep? opy probably required, Lists don't always copy correctlly through assignment
        {
            EnemyTypes = new List<int[]>();
            SpawnRules = new List<float[]>();
        }
        saveSystem = FindObjectOfType<SaveSystem>();
    }

    /*ALL General properties  from input*/
    public void SetAllGeneralProperties()
    {
        if (!reloadingFlag)//if we are reloading, ignore
        {
            modeName = modeNameField.text;
            description = modeDescriptionField.text;
            levelIndex = levelDD.value;
            colorIndex = colorDD.value;
        }
    }

    public void SetAllPlayerProperties()
    {
        if (!reloadingFlag)
        {
            infiniteLives = infLives.isOn;
            infiniteAmmo = infAmmo.isOn;
            slashEnabled = slash.isOn;
            canTeleport = teleport.isOn;
            canShoot = shoot.isOn;
            ammoRefill = refill.isOn;
            holdToShoot = hts.isOn;

            // The previous value is kept when lives are infinite or the text is not an integer, so
            // "abc" leaves numLives unchanged, and the field is ignored while infinite lives is
            // ticked.
            numLives = (!infiniteLives && int.TryParse(livesInput.text, out int lives)) ? lives : numLives;
            numBullets = (!infiniteAmmo && int.TryParse(roundsInput.text, out int bullets)) ? bullets : numBullets;
        }
    }

    /// <summary>
    /// category picks which group of fields to read: "General", "Type" or "Spawn". Any other string
    /// reads nothing, but the save into the selected group below still runs for every category, so
    /// the selected row always matches the current fields.
    /// </summary>
    public void SetEnemyProperties(string category)
    {
        if (!reloadingFlag)
        {
            if (category == "General")
            {
                infiniteEnemies = infEnemies.isOn;
            }
            else if (category == "Type")
            {
                groupNumEnemies = int.TryParse(numGroupEnemies.text, out int groupSize) ? groupSize : groupNumEnemies;
                enemyPrefabType = enemyTypeDD.value;
                // Any state other than followPlayer on is stored as nav type 1.
                enemyNavType = followPlayer.isOn ? 0 : 1;
                enemyMoveSpeed = (int)enemySpeedSlider.value;
                // Collision bits: 1 means die on collision and 2 means kill the player, so both
                // checked gives 3.
                enemyCollisionBehavior = 0;
                enemyCollisionBehavior |= dieOnColl.isOn ? 1 : 0;
                enemyCollisionBehavior |= killPlayer.isOn ? 2 : 0;
                // Prefab types 0, 3 and 4 cannot shoot, so the toggle is forced off and locked,
                // and the rate of fire below becomes -1.
                if (enemyPrefabType == 0 || enemyPrefabType == 3 || enemyPrefabType == 4)//disable shootingAllowed for those prefabs
                {
                    enemyCanShoot = false;
                    enemyShoot.isOn = false;
                    enemyShoot.interactable = false;
                }
                else
                {
                    enemyShoot.interactable = true;
                    enemyCanShoot = enemyShoot.isOn;
                }
                // -1 encodes no shooting, and LoadEnemyRules derives enemyCanShoot back from it.
                enemyRateOfFire = enemyCanShoot ? (int)enemyROFSlider.value : -1;
            }
            else if (category == "Spawn")
            {
                SpawnMode = 0;
                SpawnMode |= afterCheck.isOn ? 1 : 0;
                SpawnMode |= untilCheck.isOn ? 2 : 0;
                SpawnMode |= probCheck.isOn ? 4 : 0;
                Every = int.TryParse(everyField.text, out int every) ? every : Every;
                After = int.TryParse(afterField.text, out int after) ? after : After;
                tAfter = afterDD.value;
                Until = int.TryParse(untilField.text, out int until) ? until : Until;
                tUntil = untilDD.value;
                // An unchecked probability box is stored as 1, and GetEnemyProperties reads a
                // stored 1 back as unchecked.
                prob = probCheck.isOn ? spawnProbSlider.value : 1;
            }
            // A result of -1 skips saving, so edits made with no group selected stay only in the
            // fields.
            int cIndex = EnemyGroups.CurrentlySelected();
            if (cIndex!=-1)//if there is sth to save
            {
                SaveEnemyRules(cIndex);
            }
        }
    }

    /// <summary>
    /// Only a toggle turning on triggers a load, and calls made while a reload is already running
    /// are ignored. The flag is set before the controls are assigned because each assignment can
    /// fire a Set* handler that would otherwise write half-loaded values back into the group.
    /// </summary>
    public void GetEnemyProperties(bool val)//True to start loading
    {
        if (val && !reloadingFlag)//reloadingFlag in case we start on an empty first toggle, but DON'T UPDATE DATA BECAUSE WE DON'T WANT TO OVERRIDE ENEMY DATA
        {
            reloadingFlag = true;//starting to relaod
            LoadEnemyRules();
            enemyTypeDD.value = enemyPrefabType;
            if (enemyNavType == 0)
            {
                followPlayer.isOn = true;
            }
            else
            {
                runAway.isOn = true;
            }
            // For locked prefabs the toggle is only made non-interactive; its state is not touched
            // here.
            if (enemyPrefabType == 0 || enemyPrefabType == 3 || enemyPrefabType == 4)
            {
                enemyShoot.interactable = false;
            }
            else
            {
                enemyShoot.interactable = true;
                enemyShoot.isOn = enemyCanShoot;
            }

            // Decodes the collision bits written by SetEnemyProperties, so a stored 3 ticks both
            // boxes.
            dieOnColl.isOn = (enemyCollisionBehavior & 1) != 0;
            killPlayer.isOn = (enemyCollisionBehavior & 2) != 0;
            enemyROFSlider.value = enemyRateOfFire;
            enemySpeedSlider.value = enemyMoveSpeed;
            numGroupEnemies.text = groupNumEnemies.ToString();
            // The probability box is ticked whenever the stored probability differs from 1.
            probCheck.isOn = prob == 1 ? false : true;
            afterCheck.isOn = (SpawnMode & 1) != 0;
            untilCheck.isOn = (SpawnMode & 2) != 0;
            everyField.text = Every.ToString();
            afterField.text = After.ToString();
            afterDD.value = (tAfter);
            untilField.text = Until.ToString();
            untilDD.value=(tUntil);
            spawnProbSlider.value = prob;
            reloadingFlag = false;
        }
    }

    /*Populates fields with the associated data*/
    public void GetAllProperties()
    {
        // GetValuesFromMode fills the fields from saveSystem.currentGameMode first; when that is
        // null, both the fields and the controls stay as they were.
        GetValuesFromMode();
        if (saveSystem.currentGameMode != null) { 
            // Held true while every control is assigned, so handlers fired by these assignments
            // change no fields or rows.
            reloadingFlag = true;
            modeNameField.text = modeName;
            modeDescriptionField.text = description;
            levelDD.value = levelIndex;
            colorDD.value = colorIndex;

            infLives.isOn = infiniteLives;
            livesInput.text = numLives.ToString();

            shoot.isOn = canShoot;
            infAmmo.isOn = infiniteAmmo;
            roundsInput.text = numBullets.ToString();
            refill.isOn = ammoRefill;
            hts.isOn = holdToShoot;
            slash.isOn = slashEnabled;
            teleport.isOn = canTeleport;

            infEnemies.isOn = infiniteEnemies;

            // The density slider is only set for infinite enemies, for example a stored -20 puts
            // the slider at 20.
            if (numEnemies < 0) {
                enemyDensitySlider.value = -numEnemies;
            }

            // Rebuilds the group list with exactly one item per loaded row.
            EnemyGroups.RemoveAllItems();
            for(int i = 0; i < EnemyTypes.Count; i++)
            {
                EnemyGroups.AddItem();
            }

            if(EnemyTypes != null && EnemyTypes.Count != 0) { 
                // The first toggle is switched on while the flag is still set, so its own handler
                // is ignored. The flag is then cleared because GetEnemyProperties only runs when
                // it is false, and the direct call loads group 0 into the controls.
                EnemyGroups.Toggles[0].isOn = true;
                reloadingFlag = false;//allow the toggle on event to change the data we just loaded
                GetEnemyProperties(true);
            }
            // Also clears the flag when the mode has no enemy groups.
            reloadingFlag = false;
        }

    }

    /*Populates field with the given mode, overrides save data*/
    public void GetAllProperties(GameMode mode)
    {
        // Same steps as the parameterless overload, but the source is the given mode instead of
        // the save system's current mode; a null mode leaves the fields and controls unchanged.
        GetValuesFromMode(mode);
        if (mode != null)
        {
            reloadingFlag = true;
            modeNameField.text = modeName;
            modeDescriptionField.text = description;
            levelDD.value = levelIndex;
            colorDD.value = colorIndex;

            infLives.isOn = infiniteLives;
            livesInput.text = numLives.ToString();

            shoot.isOn = canShoot;
            infAmmo.isOn = infiniteAmmo;
            roundsInput.text = numBullets.ToString();
            refill.isOn = ammoRefill;
            hts.isOn = holdToShoot;
            slash.isOn = slashEnabled;
            teleport.isOn = canTeleport;

            infEnemies.isOn = infiniteEnemies;

            if (numEnemies < 0)
            {
                enemyDensitySlider.value = -numEnemies;
            }

            EnemyGroups.RemoveAllItems();
            for (int i = 0; i < EnemyTypes.Count; i++)
            {
                EnemyGroups.AddItem();
            }

            if (EnemyTypes != null && EnemyTypes.Count != 0)
            {
                EnemyGroups.Toggles[0].isOn = true;
                reloadingFlag = false;//allow the toggle on event to change the data we just loaded
                GetEnemyProperties(true);
            }
            reloadingFlag = false;
        }
    }

    public void AddEnemyRules()
    {
        // Appends zeroed rows of the fixed widths 6 and 7, then immediately writes the current
        // enemy fields into them, so a new group starts as a copy of the last edited settings.
        EnemyTypes.Add(new int[6]);
        SpawnRules.Add(new float[7]);
        SaveEnemyRules(EnemyTypes.Count - 1);
    }

    public void RemoveEnemyRules()
    {
        // Removes the selected row from both lists and the matching UI item. If groups remain, it
        // then loads the controls from whichever group the list reports as selected.
        int i = EnemyGroups.CurrentlySelected();
        if (i != -1)
        {
            EnemyTypes.RemoveAt(i);
            SpawnRules.RemoveAt(i);
            EnemyGroups.RemoveItem();
            if(EnemyTypes.Count != 0) { 
                GetEnemyProperties(true);
            }
        }
    }

    public void SaveEnemyRules(int index)
    {
        // An index of -1 is ignored; any other out-of-range index throws from the List indexer.
        if (index!=-1)
        {
            EnemyTypes[index][0] = enemyPrefabType;
            EnemyTypes[index][1] = enemyNavType;
            EnemyTypes[index][2] = enemyCollisionBehavior;
            EnemyTypes[index][3] = enemyRateOfFire;
            EnemyTypes[index][4] = enemyMoveSpeed;
            // With infinite enemies, slot 5 of every group becomes an equal share of 100 by
            // integer division, so 3 groups get 33 each. Otherwise only the given group's slot 5
            // receives groupNumEnemies.
            if(infiniteEnemies)
            {
                foreach(int[] tup in EnemyTypes)
                {
                    tup[5] = 100/EnemyTypes.Count;
                }
            }else
            {
                EnemyTypes[index][5] = groupNumEnemies;
            }

            SpawnRules[index][0] = SpawnMode;
            SpawnRules[index][1] = prob;
            // An Every value below 1 is stored as 1, so 0 or -3 both become 1.
            SpawnRules[index][2] = (Every > 0) ? Every : 1;
            SpawnRules[index][3] = After;
            SpawnRules[index][4] = tAfter;
            SpawnRules[index][5] = Until;
            SpawnRules[index][6] = tUntil;
        }
    }

    public void LoadEnemyRules()
    {
        // Reverses SaveEnemyRules for the selected group and does nothing when -1 is returned. The
        // float spawn values are truncated to int by the casts.
        int i = EnemyGroups.CurrentlySelected();//temporary for loading based off of toggle selection
        if (i != -1)
        {
            enemyPrefabType = EnemyTypes[i][0];
            enemyNavType = EnemyTypes[i][1];
            enemyCollisionBehavior = EnemyTypes[i][2];
            enemyRateOfFire = EnemyTypes[i][3];
            enemyMoveSpeed = EnemyTypes[i][4];
            groupNumEnemies = EnemyTypes[i][5];
            // enemyCanShoot is not stored; it is rebuilt from the -1 rate-of-fire marker.
            enemyCanShoot = (enemyRateOfFire == -1) ? false : true;

            SpawnMode = (int)SpawnRules[i][0];
            prob = SpawnRules[i][1];
            Every = (int)SpawnRules[i][2];
            After = (int)SpawnRules[i][3];
            tAfter = (int)SpawnRules[i][4];
            Until = (int)SpawnRules[i][5];
            tUntil = (int)SpawnRules[i][6];
        }
    }

    /*Generate a new mode from current property settings.*/
    public GameMode MakeMode()
    {
        // Returns null for an empty or null name, and SaveMode uses that to skip saving.
        if (!string.IsNullOrEmpty(modeName))//name must not be empty
        {
            // specialMode is levelIndex + 1; GetValuesFromMode subtracts 1 back and reads any
            // specialMode of 0 or less as level index 0. -1 encodes infinite lives or ammo, and
            // refill and teleport become 0 or 1.
            GameMode mode = new GameMode
            {
                name = modeName,
                description = description,
                specialMode = levelIndex+1,
                colorPref = colorIndex,
                playerLives = infiniteLives ? -1 : numLives,
                numBullets = infiniteAmmo ? -1 : numBullets,
                canPlayerShoot = canShoot,
                ammoRefill = ammoRefill ? 1 : 0,
                holdToFire = holdToShoot,
                enableSlash = slashEnabled,
                teleport = canTeleport ? 1 : 0,
                powers = 0
            };

            // Copies the jagged rows into rectangular arrays. j runs from 0 to 6 for the seven
            // spawn slots, and enemyTypes skips j == 6 because its rows have only six slots.
            mode.enemyTypes = new int[EnemyTypes.Count, 6];
            mode.spawnRules = new float[SpawnRules.Count, 7];
            for (int i = 0; i < EnemyTypes.Count; i++)//for each enemyType
            {
                for (int j = 0; j < 7; j++)//slot(j)=[0,1,...,6]
                {
                    if (j != 6)
                    {
                        mode.enemyTypes[i, j] = EnemyTypes[i][j];
                    }
                    mode.spawnRules[i, j] = SpawnRules[i][j];
                }
            }
            // For infinite enemies the count is the negated density slider value, so a slider at
            // 15 gives -15. Otherwise it is the sum of group sizes, so groups of 5 and 8 give 13.
            if (infiniteEnemies)
            {
                mode.numEnemies = -1 * (int)enemyDensitySlider.value;
            }else
            {
                mode.numEnemies = 0;
                foreach(int [] tup in EnemyTypes)
                {
                    mode.numEnemies += tup[5];
                }
            }

            return mode;
        }
        else
        {
            return null;
        }
    }

    public void GetValuesFromMode()//Get New Game Mode values from current save data 
    {
        // Negative lives or bullets switch the infinite flags on and leave numLives or numBullets
        // at their old values. numEnemies is only updated when the stored value is negative.
        GameMode storeMode = saveSystem.currentGameMode;
        if (storeMode != null)
        {
            modeName = storeMode.name;
            description = storeMode.description;
            levelIndex = (storeMode.specialMode > 0) ? storeMode.specialMode - 1 : 0;
            colorIndex = storeMode.colorPref;
            if (storeMode.playerLives < 0)
            {
                infiniteLives = true;
            }
            else
            {
                infiniteLives = false;
                numLives = storeMode.playerLives;
            }

            if (storeMode.numBullets < 0)
            {
                infiniteAmmo = true;
            }
            else
            {
                infiniteAmmo = false;
                numBullets = storeMode.numBullets;
            }

            canShoot = storeMode.canPlayerShoot;
            ammoRefill = (storeMode.ammoRefill == 0) ? false : true;
            holdToShoot = storeMode.holdToFire;
            slashEnabled = storeMode.enableSlash;
            canTeleport = (storeMode.teleport == 0) ? false : true;

            if (storeMode.numEnemies < 0)
            {
                infiniteEnemies = true;
                numEnemies = storeMode.numEnemies;//Used for slider
            }
            else
            {
                infiniteEnemies = false;
            }


            // The lists are cleared and rebuilt from the mode's arrays. The row count comes from
            // enemyTypes, so spawnRules must have at least that many rows with seven columns.
            if (EnemyTypes == null)//if List is empty (pointer not set)
            {
                this.EnemyTypes = new List<int[]>();
                this.SpawnRules = new List<float[]>();
            }
            EnemyTypes.Clear();
            SpawnRules.Clear();

            int row = storeMode.enemyTypes.GetLength(0);//first index
            for (int i = 0; i < row; i++)
            {
                EnemyTypes.Add(new int[6]);
                SpawnRules.Add(new float[7]);
                for (int j = 0; j < 7; j++)
                {
                    if (j != 6)
                    {
                        EnemyTypes[i][j] = storeMode.enemyTypes[i, j];
                    }
                    SpawnRules[i][j] = storeMode.spawnRules[i, j];
                }
            }
        }
    }

    public void GetValuesFromMode(GameMode mode)//Overrides save data with given game mode
    {
        // Identical to the parameterless overload except that the source is the given mode.
        GameMode storeMode = mode;
        if (storeMode != null)
        {
            modeName = storeMode.name;
            description = storeMode.description;
            levelIndex = (storeMode.specialMode > 0) ? storeMode.specialMode - 1 : 0;
            colorIndex = storeMode.colorPref;
            if (storeMode.playerLives < 0)
            {
                infiniteLives = true;
            }
            else
            {
                infiniteLives = false;
                numLives = storeMode.playerLives;
            }

            if (storeMode.numBullets < 0)
            {
                infiniteAmmo = true;
            }
            else
            {
                infiniteAmmo = false;
                numBullets = storeMode.numBullets;
            }

            canShoot = storeMode.canPlayerShoot;
            ammoRefill = (storeMode.ammoRefill == 0) ? false : true;
            holdToShoot = storeMode.holdToFire;
            slashEnabled = storeMode.enableSlash;
            canTeleport = (storeMode.teleport == 0) ? false : true;

            if (storeMode.numEnemies < 0)
            {
                infiniteEnemies = true;
                numEnemies = storeMode.numEnemies;//Used for slider
            }
            else
            {
                infiniteEnemies = false;
            }


            if (EnemyTypes == null)//if List is empty (pointer not set)
            {
                this.EnemyTypes = new List<int[]>();
                this.SpawnRules = new List<float[]>();
            }
            EnemyTypes.Clear();
            SpawnRules.Clear();

            int row = storeMode.enemyTypes.GetLength(0);//first index
            for (int i = 0; i < row; i++)
            {
                EnemyTypes.Add(new int[6]);
                SpawnRules.Add(new float[7]);
                for (int j = 0; j < 7; j++)
                {
                    if (j != 6)
                    {
                        EnemyTypes[i][j] = storeMode.enemyTypes[i, j];
                    }
                    SpawnRules[i][j] = storeMode.spawnRules[i, j];
                }
            }
        }
    }



    public void SaveMode() {
        // saveAdd passes the current modeIndex, otherwise -1 is passed. After a save, the mode
        // selector is refreshed so it shows the stored modes.
        GameMode mode = MakeMode();
        if (mode != null) {
            titleMenuScript.messageBox.Show("Saved");
            if (titleMenuScript.saveAdd)//if we are not editing and we are trying to save a new model
            {
                titleMenuScript.saveSystem.SaveCustomMode(mode, titleMenuScript.saveSystem.saveData.modeIndex);
            }
            else
            {
                titleMenuScript.saveSystem.SaveCustomMode(mode, -1);
            }
            titleMenuScript.ChangeGameModeSelectorData(true);
        }
        else { 
            Debug.Log("Mode Not Saved.");
        }
    }

    public void DeleteMode() {
        // Acts only when modeType is 1. After deleting, the selector is refreshed, and if the only
        // option left is the "Nothing here..." placeholder, the current mode is cleared and a
        // different message is shown.
        if (titleMenuScript.saveSystem.saveData.modeType == 1)
        {
            titleMenuScript.saveSystem.DeleteCustomMode(titleMenuScript.saveSystem.saveData.modeIndex);
            titleMenuScript.ChangeGameModeSelectorData(true);
            if (titleMenuScript.modeSelector.options.Count == 1)
            {
                if (titleMenuScript.modeSelector.options[0].text == "Nothing here...")
                {
                    titleMenuScript.saveSystem.currentGameMode = null;
                    titleMenuScript.messageBox.Show("Nothing to delete here");
                }
                else 
                {
                    titleMenuScript.messageBox.Show("Deleted");
                }
            }
            else 
            {   
                titleMenuScript.messageBox.Show("Deleted");
            }
        }
    }
}
