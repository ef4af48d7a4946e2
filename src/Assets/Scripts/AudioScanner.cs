/*
 * Lists the MP3 files in a "UserAudio" folder under the persistent data path, shows their names in
 * fileList and loads each one as an AudioClip. Scan fills fis and starts GetAudioFiles, which
 * loads fis one request at a time and appends the decoded clips to audioClips. Start must run
 * before Scan because it sets audPath and creates the clip list.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.IO;
using UnityEngine.Networking;

public class AudioScanner : MonoBehaviour
{
    // Scans for MP3s in audPath and adds them to a list
    private string audPath;
    public ItemList fileList;
    
    
    public List<AudioClip> audioClips;

    FileInfo[] fis;

    void Start()
    {
        audioClips = new List<AudioClip>();
        audPath = Path.Combine(Application.persistentDataPath, "UserAudio");
    }

    IEnumerator GetAudioFiles()
    {
        audioClips.Clear();
        for (int i = 0; i < fis.Length; i++)
        {
            using UnityWebRequest webreq = UnityWebRequestMultimedia.GetAudioClip(fis[i].FullName, AudioType.MPEG);

            yield return webreq.Send();

            if (webreq.isNetworkError)
            {
                Debug.Log("Network Err.");
            }
            else
            {
                AudioClip clip = DownloadHandlerAudioClip.GetContent(webreq);

                if (clip!=null)
                {
                    // Only non-null clips are added, so a skipped file shifts later clip indices
                    // against the names in fileList.
                    audioClips.Add(clip);
                }
                else
                {
                    Debug.Log("Null Audio");
                }
            }
            
        }
    }

    public void Scan()
    {
        if (Directory.Exists(audPath))
        {
            Debug.Log("Yep, working on it.");
            DirectoryInfo di = new DirectoryInfo(audPath);
            fis = di.GetFiles("*.mp3");

            if (fis.Length > 0)
            {
                Debug.Log("Found Something!");

                fileList.RemoveAllItems();

                foreach(var fi in fis)
                {
                    Debug.Log(fi.Name);
                    fileList.AddItem(fi.Name);
                }
                StartCoroutine(GetAudioFiles());

                
            }
            else
            {
                Debug.Log("Nothing here.");
            }
        }
        else
        {
            // When the folder is missing, Scan creates it and stops there, so files put in it are
            // found on the next Scan call.
            Directory.CreateDirectory(audPath);
            Debug.Log("Check again, please.");
        }
        
    }
}
