/*
 * Turns the game mode built by modeCreator into a shareable text code and back: JsonUtility JSON,
 * UTF-8 bytes, then Base64 in the input field, with GenerateMode undoing those steps.
 */
using UnityEngine;
using System;
using UnityEngine.UI;
using System.Text;

public class ModeGenerator : MonoBehaviour
{
    public InputField inp;
    public ModeCreator modeCreator;

    public void GenerateCode() {

        GameMode gameMode = modeCreator.MakeMode();

        if (gameMode != null)
        {
            string json = JsonUtility.ToJson(gameMode);
            inp.text = Convert.ToBase64String(Encoding.UTF8.GetBytes(json));
        }
        else
        {
            inp.text = "ERROR!";
        }
    }

    public void GenerateMode()
    {
        GameMode gameMode = null;
        // Bad Base64 or JSON is only logged, so gameMode stays null and modeCreator is left
        // untouched.
        try
        {
            string json = Encoding.UTF8.GetString(Convert.FromBase64String(inp.text));
            gameMode = JsonUtility.FromJson<GameMode>(json);
        } catch (Exception e) {
            Debug.Log(e);
        }
        if (gameMode != null)
        {
            modeCreator.GetAllProperties(gameMode);
        }
    }
}
