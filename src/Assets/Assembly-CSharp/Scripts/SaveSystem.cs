using System;
using System.IO;
using System.Collections.Generic;
using UnityEngine;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;

/// <summary>
/// Stores game modes, save records and styles as Base64 lines in files, and keeps a single instance
/// across scenes.
/// </summary>
public class SaveSystem : MonoBehaviour
{
    private static SaveSystem instance;
    public bool overwriteDefaults;                            //Enable to overwrite currenht GameModes.bin file with defaults
    public SaveData saveData;
    public GameMode currentGameMode;
    private string gameModePath;
    private string saveDataPath;
    private string colorDataPath;

    void Start()
    {
        DontDestroyOnLoad(this);
        if (instance != null && instance != this)
        {
            Destroy(this.gameObject);
        }
        else if (instance == null)
        {
            instance = this;
        }

        gameModePath = Application.persistentDataPath + "/GameModes.bin";        //File path for gameModes .bin file
        saveDataPath = Application.persistentDataPath + "/SaveData.bin";         //File path for save data .bin file
        colorDataPath = Application.streamingAssetsPath + "/ColorData.bin";      //Color file in the StreamingAssets folder  
        if (instance != this)
            return;                                              //A copy destroyed above keeps its paths for the scene's references, and writes nothing

        // Order matters. GenerateSaveFile counts the default modes, so the modes file must exist
        // first. SaveDefaultModes edits saveData, so Load must run before it.
        GenerateDefaultModesFile();
        GenerateSaveFile();
        saveData = Load();                                       //Checks if a save file exists at save data path
        SaveDefaultModes();                                      //Checks and updates the default modes score values
        currentGameMode = LoadDefaultMode(0);
    }

    public static void SaveToBinaryFile<T>(string path, T ObjectToBeSaved, bool append=true, bool considerNull = false)
    {
        StreamWriter writeStream = new StreamWriter(path, append);
        MemoryStream memStream = new MemoryStream();
        // A null object writes an empty line unless considerNull is set, so it still holds its
        // line index. With considerNull nothing is written.
        if (ObjectToBeSaved != null)
        {
            BinaryFormatter formatter = new BinaryFormatter();
            formatter.Serialize(memStream, ObjectToBeSaved);
            string obj = Convert.ToBase64String(memStream.ToArray());
            writeStream.WriteLine(obj);
        }
        else if (considerNull == false)
            writeStream.WriteLine();

        writeStream.Close();
    }

	public static T LoadFromBinaryFile<T>(string path, int lineIndex)
	{
        
        //Attempts to deserialize the object in index place
        try
		{
			using StreamReader readStream = new StreamReader(path);
			BinaryFormatter formatter = new BinaryFormatter();
			formatter.Binder = new SavedTypesBinder();                  //Reads only the types the game saves
			int linecount = 0;

			// Empty lines are skipped but still counted, so a blank line keeps later indexes in
			// place and loads as default(T).
			while (!readStream.EndOfStream)
			{
				string line = readStream.ReadLine();
				if (!String.IsNullOrEmpty(line))
				{
					MemoryStream memStream = new MemoryStream(Convert.FromBase64String(line));
					if (lineIndex == linecount)
					{
						readStream.Close();
						return (T)formatter.Deserialize(memStream);
					}
				}
				linecount++;
			}
			readStream.Close();
			return default(T);
		}
		//Returns back a deafault object, if the bin file was not found
		catch (FileNotFoundException)
		{
			// Only a missing file yields default(T). Read, format and binder errors reach the
			// caller.
			return default(T);
		}
	}

    //Generate the game mode binary file at the default path, if it doesn't exist already.
	public void GenerateDefaultModesFile()
	{
		//Returns an exception if a save file already exists at gameModePath, does not do anything
		try
		{
			StreamReader readStream = new StreamReader(gameModePath);
			readStream.Close();
		}
		//Creates a new save file, if an exception was thrown, i.e. a save file does not exist already. 
		catch (FileNotFoundException)
		{
            SaveToBinaryFile<List<GameMode>>(gameModePath, GetDefaultGameModes(), append: false);
        }
	}

    //Load the default mode for Index = 0
    public GameMode LoadDefaultMode(int index)
    {
        //Deserialize the list of default game modes
        List<GameMode> references = LoadFromBinaryFile<List<GameMode>>(gameModePath, 0);
        // An index outside the list throws ArgumentOutOfRangeException.
        if (references != null)
            return references[index];
        return null;
    }

    //Load all the default game mode references
    public List<GameMode> LoadAllDefaultModes()
    {
        //Deserialize the list of default game modes
        List<GameMode> references = LoadFromBinaryFile<List<GameMode>>(gameModePath, 0);
        if (references != null)
            return references;
        return null;
    }

    //Should be executed everytime the script is initialized only
    public void SaveDefaultModes()
    {
        List<GameMode>[] modeList = new List<GameMode>[2];
        // SaveData is a struct, but its fields are arrays, so edits shares them with saveData and
        // changes here also appear in saveData.
        SaveData edits = saveData;

        for (int i = 0; i < 2; i++)
        {
            modeList[i] = LoadFromBinaryFile<List<GameMode>>(gameModePath, i);
        }

        if (overwriteDefaults == true)
        {
            //Records follow their modes by name into the defaults' order, zeroed for a mode not stored before
            List<int> storedIndex = GetDefaultGameModes().ConvertAll(mode => modeList[0].FindIndex(m => m.name == mode.name));
            // storedIndex maps each new position to the stored one. With stored {A,B} and defaults
            // {B,C} it is {1,-1}, and the scores become {score of B, 0}.
            edits.highScoreList[0] = storedIndex.ConvertAll(i => i < 0 ? 0 : edits.highScoreList[0][i]);
            edits.bestTimeList[0] = storedIndex.ConvertAll(i => i < 0 ? 0 : edits.bestTimeList[0][i]);
            edits.scoreDates[0] = storedIndex.ConvertAll(i => i < 0 ? "--" : edits.scoreDates[0][i]);
            edits.timeDates[0] = storedIndex.ConvertAll(i => i < 0 ? "--" : edits.timeDates[0][i]);
            modeList[0].Clear();
            modeList[0] = GetDefaultGameModes();
        }

        else
        {
            List<GameMode> default_modes = GetDefaultGameModes();
            foreach (GameMode mode in default_modes)
            {
                // Modes match by name, so renaming a default drops its records and starts a fresh
                // entry.
                if (modeList[0].Find(m => m.name == mode.name) == null)
                {
                    int index = default_modes.IndexOf(mode);
                    // Inserting at the default's own position keeps the record lists aligned with
                    // the mode list.
                    modeList[0].Insert(index, mode);
                    edits.highScoreList[0].Insert(index, 0);
                    edits.bestTimeList[0].Insert(index, 0);
                    edits.scoreDates[0].Insert(index, "--");
                    edits.timeDates[0].Insert(index, "--");
                }
            }

            // Iterates a snapshot, because removing from a List while enumerating it throws.
            foreach (GameMode mode in modeList[0].ToArray())
            {
                if (default_modes.Find(m => m.name == mode.name) == null)
                {
                    int index = modeList[0].IndexOf(mode);
                    modeList[0].RemoveAt(index);
                    edits.highScoreList[0].RemoveAt(index);
                    edits.bestTimeList[0].RemoveAt(index);
                    edits.scoreDates[0].RemoveAt(index);
                    edits.timeDates[0].RemoveAt(index);
                }
            }
        }

        SaveToBinaryFile<List<GameMode>>(gameModePath, modeList[0], append: false);
        SaveToBinaryFile<List<GameMode>>(gameModePath, modeList[1]);
        Save(edits);
    }

    //Save new or edited custom mode, if it already exists, at the provided index. 
    public void SaveCustomMode(GameMode modeToSave, int index = -1)
    {
        List<GameMode>[] modeList = new List<GameMode>[2];
        SaveData edits = saveData;

        for (int i = 0; i < 2; i++)
        {
            modeList[i] = LoadFromBinaryFile<List<GameMode>>(gameModePath, i);
        }

        // For the first custom mode, slot 1 of every record array is replaced with an empty list.
        if (modeList[1] == null)
        {
            modeList[1] = new List<GameMode>();
            edits.highScoreList[1] = new List<int>();
            edits.bestTimeList[1] = new List<int>();
            edits.scoreDates[1] = new List<string>();
            edits.timeDates[1] = new List<string>();

        }
            

        // An index of -1 appends. An index at or past Count changes nothing, but the files are
        // still rewritten.
        if (index == -1)
        {
            modeList[1].Add(modeToSave);
            edits.highScoreList[1].Add(0);
            edits.bestTimeList[1].Add(0);
            edits.scoreDates[1].Add("--");
            edits.timeDates[1].Add("--");
        }

        else if (index < modeList[1].Count)
		{
            modeList[1][index] = modeToSave;
            edits.highScoreList[1][index] = 0;                     //Resets the top score for the selected mode to 0
            edits.bestTimeList[1][index] = 0;
            edits.scoreDates[1][index] = "--";
            edits.timeDates[1][index] = "--";
        }

        SaveToBinaryFile<List<GameMode>>(gameModePath, modeList[0], append: false);
        SaveToBinaryFile<List<GameMode>>(gameModePath, modeList[1]);
        Save(edits);
    }

    //Delete a game mode, which exists at the provided index
    public void DeleteCustomMode(int index)
    {
        List<GameMode>[] modeList = new List<GameMode>[2];
        SaveData edits = saveData;

        for (int i = 0; i < 2; i++)
        {
            modeList[i] = LoadFromBinaryFile<List<GameMode>>(gameModePath, i);
        }

        if (modeList[1] != null)
            if (modeList[1].Count != 0)
            {
                // index must lie within the custom list or RemoveAt throws. All five lists shrink
                // together.
                modeList[1].RemoveAt(index);
                //Removes the records of the deleted mode
                edits.highScoreList[1].RemoveAt(index);
                edits.bestTimeList[1].RemoveAt(index);
                edits.scoreDates[1].RemoveAt(index);
                edits.timeDates[1].RemoveAt(index);

                SaveToBinaryFile<List<GameMode>>(gameModePath, modeList[0], append: false);
                SaveToBinaryFile<List<GameMode>>(gameModePath, modeList[1], considerNull: true);
                Save(edits);
            }
    }



    //Attempts to load the list of game modes previously saved, and returns the GameMode style object stored in "index" place.
    public GameMode LoadCustomMode(int index)
    {
        //Deserialize the list of custom game modes
        List<GameMode> references = LoadFromBinaryFile<List<GameMode>>(gameModePath, 1);
        if (references != null)
            return references[index];
        return null;
    }

    //Attempts to load the list of custom game modes previously saved, and returns it whole.
    public List<GameMode> LoadAllCustomModes()
    {
        //Deserialize the list of custom game modes
        List<GameMode> references = LoadFromBinaryFile<List<GameMode>>(gameModePath, 1);
        if (references != null)
            return references;
        return null;
    }


    //Generate the save file at the default path provided, if it doesn't exist already.
    public void GenerateSaveFile()
    {
        //Returns an exception if a save file already exists at saveDataPath, does not do anything
        try
        {
            StreamReader readStream = new StreamReader(saveDataPath);
            readStream.Close();
        }
        //Creates a new save file, if an exception was thrown, i.e. a save file does not exist already. 
        catch (FileNotFoundException)
        {
            // Needs the modes file, so GenerateDefaultModesFile must run first.
            int defaultCount = LoadAllDefaultModes().Count;

            saveData = new SaveData();
            saveData.highScoreList = new List<int>[2];
            saveData.bestTimeList = new List<int>[2];
            saveData.scoreDates = new List<string>[2];
            saveData.timeDates = new List<string>[2];

            saveData.highScoreList[0] = new List<int>();
            saveData.bestTimeList[0] = new List<int>();
            saveData.scoreDates[0] = new List<string>();
            saveData.timeDates[0] = new List<string>();

            for (int i = 0; i < defaultCount; i++)
            {
                saveData.highScoreList[0].Add(0);
                saveData.bestTimeList[0].Add(0);
                saveData.scoreDates[0].Add("--");
                saveData.timeDates[0].Add("--");
            }


            // Without custom modes, slot 1 of each record array stays null until SaveCustomMode
            // creates it.
            if (LoadAllCustomModes() != null)
            {
                int CustomCount = LoadAllCustomModes().Count;

                saveData.highScoreList[1] = new List<int>();
                saveData.bestTimeList[1] = new List<int>();
                saveData.scoreDates[1] = new List<string>();
                saveData.timeDates[1] = new List<string>();

                for (int i = 0; i < CustomCount; i++)
                {
                    saveData.highScoreList[1].Add(0);
                    saveData.bestTimeList[1].Add(0);
                    saveData.scoreDates[1].Add("--");
                    saveData.timeDates[1].Add("--");
                }
            }
            Save(saveData);
        }
    }

    //Overwrite the save file with the provided data, also used by SaveData for currentHigh, lastSessionDate via quick access
    public void Save(SaveData data)
    {
        SaveToBinaryFile<SaveData>(path: saveDataPath, ObjectToBeSaved: data, append: false);
    }

    //Returns the latest save data saved, at the default save data path
    public SaveData Load()
    {
        return LoadFromBinaryFile<SaveData>(path: saveDataPath, lineIndex: 0);
    }

    //Edit save file for the high score if beaten, and set currentHigh, lastSessionDate
    public void SetSaveData(int highScore, int bestTime)
    {
        // The mode named Demo never records scores or times.
        if (currentGameMode.name != "Demo")
        {
            saveData.currentBestTime = bestTime;
            saveData.currentHighScore = highScore;

            bool timeRecord;
            // In preset modes (negative numEnemies) a longer time is a record. Otherwise a shorter
            // nonzero time counts only on a win, and a stored 0 means no record yet.
            if (currentGameMode.numEnemies < 0)
                timeRecord = saveData.bestTimeList[saveData.modeType][saveData.modeIndex] < bestTime;
            else
                timeRecord = (saveData.bestTimeList[saveData.modeType][saveData.modeIndex] == 0 
                             || saveData.bestTimeList[saveData.modeType][saveData.modeIndex] > bestTime)
                             && bestTime != 0
                             && GameManager.winCondition;

            // A culture-formatted local date. The placeholder "--" marks entries with no date.
            saveData.lastSessionDate = DateTime.Now.ToLongDateString();          //Sets sessionDate to today ToLongDateString

            if (saveData.highScoreList[saveData.modeType][saveData.modeIndex] < highScore)
            {
                saveData.highScoreList[saveData.modeType][saveData.modeIndex] = highScore;
                saveData.scoreDates[saveData.modeType][saveData.modeIndex] = saveData.lastSessionDate;
            }

            if (timeRecord)
            {
                saveData.bestTimeList[saveData.modeType][saveData.modeIndex] = bestTime;
                saveData.timeDates[saveData.modeType][saveData.modeIndex] = saveData.lastSessionDate;
            }

            Save(saveData);
        }
    }

    //Data structure that holds the data to save
    [System.Serializable]
    public struct SaveData
    {
        /// <summary>
        /// The four record arrays are parallel. Entry [k][j] belongs to mode j of line k, so every
        /// insert or removal is mirrored in all of them.
        /// </summary>
        public List<int>[] highScoreList;                //0: default modes; 1: custom modes
        public List<int>[] bestTimeList;                 //0: default modes; 1: custom modes
        public List<string>[] scoreDates;                //0: default modes; 1: custom modes
        public List<string>[] timeDates;                 //0: default modes; 1: custom modes
        /// <summary>
        /// SetSaveData indexes the records with modeType and modeIndex, so both must be in range.
        /// </summary>
        public int modeType;                             //Which type of mode last played, default or custom
        public int modeIndex;                            //Which mode in itself was last played, i.e. index
        public int currentHighScore;                     //High Score of the last session.      
        public int currentBestTime;
        public string lastSessionDate;                 //Date of the last session.
    }

    //Resolves only the types the game saves in its files, and refuses any other
    private class SavedTypesBinder : SerializationBinder
    {
        static readonly Type[] savedTypes = { typeof(List<GameMode>), typeof(GameMode), typeof(SaveData), typeof(List<int>), typeof(List<string>),
                                              typeof(List<Style>), typeof(Style), typeof(List<SerializableColor>), typeof(SerializableColor) };

        public override Type BindToType(string assemblyName, string typeName)
        {
            // Type.GetType returns null for an unknown name, which is not in the list and is
            // refused too.
            Type type = Type.GetType(typeName + ", " + assemblyName);
            if (Array.IndexOf(savedTypes, type) < 0)
                throw new SerializationException("Not a saved type: " + typeName);
            return type;
        }
    }

    //Store the list of styles in the color data file
    public void SaveStyles(List<Style> styleList)
    {
        SaveToBinaryFile<List<Style>>(colorDataPath, styleList, append:false);
    }

    //Use this as the list, do not attempt to edit this to change anything, if necessary, use SaveStyles
    public List<Style> LoadStyles()
    {
        List<Style> savedStyles = LoadFromBinaryFile<List<Style>>(colorDataPath, 0);
        if (savedStyles != null)
            return savedStyles;
        else return null;
    }

    private List<GameMode> GetDefaultGameModes()
    {
        List<GameMode> modeList = new List<GameMode>();

        // enemyTypes columns are 0 prefab index, 1 navigationType, 2 playerCollideBehavior, 3
        // rateOfFire, 4 speedCategory and 5 share. numEnemies -2 gives EnemyPool 20 slots, so 33
        // percent is 6 per type.
        GameMode modeOne = new GameMode
        {
            name = "One Shot",
            description = "You have one bullet, one life,\n" +
                      "The bullet regenerates after every kill \n" +
                      "Let's see how long you can survive. \n\n" +
                      "Slash attack: Enabled\n" +
                      "Teleport: Conditional (Each teleport costs you 5 score points)",
            specialMode = -1,
            playerLives = 1,
            numBullets = 1,
            numEnemies = -2,
            enemyTypes = new int[,]{{ 0, 0, 3, -1, 0, 33}, { 1, 0, 3, -1, 1, 33}, { 2, 0, 3, -1, 2, 33}},
            spawnRules = new float[,] { { 0, 1, 1, 0, 0, 0, 0 }, { 1, 1, 1, 20, 0, 0, 0 }, { 1, 1, 1, 30, 0, 0, 0 } },
            holdToFire = false,
            canPlayerShoot =true,
            enableSlash=true,
            ammoRefill=1,
            teleport = 2
        };

        GameMode modeTwo = new GameMode
        {
            name = "Three Lives",
            description = "You have infinite bullets, but only 3 lives\n" +
                      "Let's see how many points you can score. \n\n" +
                      "Slash attack: Enabled\n" +
                      "Teleport: Enabled",
            specialMode = 4,
            playerLives = 3,
            numBullets = -1,
            numEnemies = -3,
            enemyTypes = new int[,] { { 0, 0, 3, -1, 2, 33 }, { 1, 0, 3, 0, 1, 33 }, { 2, 0, 3, 1, 0, 33 } },
            spawnRules = new float[,] { { 3, 1, 1, 0, 1, 1, 1 }, { 3, 1, 1, 1, 1, 2, 1 }, { 3, 1, 1, 2, 1, 3, 1 } },
            holdToFire = true,
            canPlayerShoot = true,
            enableSlash = true,
            ammoRefill = 0,
            teleport = 1
        };

        // A fixed count, so column 5 holds exact counts: 4 + 3 + 1 = 8, matching numEnemies.
        GameMode modeThree = new GameMode
        {
            name = "Seven Rounds",
            description = "Seven bullets, Seven enemies, One Life..." +
                      "\n\nSlash attack: Enabled\n" +
                      "Teleport: Enabled",
            specialMode = 3,
            playerLives = 1,
            numBullets = 7,
            numEnemies = 8,
            enemyTypes = new int[,] { { 0, 0, 3, -1, 1, 4 }, { 1, 0, 3, 0, 0, 3 }, { 4, 0, 2, -1, 1, 1 } },
            spawnRules = new float[,] { { 0, 1, 0.5f, 0, 0, 0, 0 }, { 0, 1, 0.5f, 0, 0, 0, 0 }, { 1, 1, 1, 7, 0, 0, 0 } },
            holdToFire = false,
            canPlayerShoot = true,
            enableSlash = true,
            ammoRefill = 0,
            teleport = 1
        };

        GameMode modeFour = new GameMode
        {
            name = "Cat Mode",
            description = "You're a cat, you chase mice."+
                      "\n\nSlash attack: Enabled\n" +
                      "Teleport: Disabled",
            specialMode = 3,
            playerLives = 9,
            numBullets = -1,
            numEnemies = -4,
            enemyTypes = new int[,] { {3, 1, 1, -1, 1, 100 } },
            spawnRules = new float[,] { { 0, 1, 0.4f, 0, 0, 0, 0 }},
            holdToFire = true,
            canPlayerShoot = false,
            enableSlash = true,
            ammoRefill = 0,
            teleport = 0
        };

        GameMode modeFive = new GameMode
        {
            name = "Zombies",
            description = "30 bullets, one life,\n" +
                      "You regain one bullet for every kill." +
                      "\n\nSlash attack: Enabled\n" +
                      "Teleport: Enabled",
            specialMode = 2,
            playerLives = 1,
            numBullets = 30,
            numEnemies = -3,
            enemyTypes = new int[,] { { 1, 0, 3, -1, 2, 100 } },
            spawnRules = new float[,] { { 0, 1, 0.3f, 0, 0, 0, 0 } },
            holdToFire = true,
            canPlayerShoot = true,
            enableSlash = true,
            ammoRefill = 1,
            teleport = 1
        };

        // List order sets each default mode's record index.
        modeList.Add(modeOne); modeList.Add(modeTwo); modeList.Add(modeThree); modeList.Add(modeFour); modeList.Add(modeFive);
        return modeList;
    }

}
