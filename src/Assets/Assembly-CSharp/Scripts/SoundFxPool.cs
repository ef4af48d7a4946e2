using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Audio;

/// <summary>
/// Keeps maxPrefabs sources per entry of audioPrefabs and plays queued requests one per frame.
/// </summary>
public class SoundFxPool : MonoBehaviour
{
    public AudioSource[] audioPrefabs;          //Prefabs for audio source components
    public int maxPrefabs = 5;                  //Amount of audio source components allowed at a time

    private int trigger;                        //Created to read and execute more than one spawn calls at a frame
    private Queue<int> typeIndex = new Queue<int>();                 //Index for audio source prefab, one a spawn call
    private Queue<Vector3> positionToSpawn = new Queue<Vector3>();   //Spawn position for audio source, one a spawn call
    List<Queue<AudioSource>> queueList;

    void Start()
    {
        trigger = 0; typeIndex.Clear(); positionToSpawn.Clear();
        queueList = new List<Queue<AudioSource>>();
        for (int i = 0; i < audioPrefabs.Length; i++)
        {
            queueList.Add(new Queue<AudioSource>());
            for (int j = 0; j < maxPrefabs; j++)
            {
                AudioSource prefab = Instantiate(audioPrefabs[i], Vector3.zero, Quaternion.identity, transform);
                queueList[i].Enqueue(prefab);
            }
        }
    }

    void Update()
    {
        // Several triggerFX calls in one frame play on successive frames.
        if (trigger > 0)
        {
            SpawnAudioFx(positionToSpawn.Dequeue(), typeIndex.Dequeue());
            trigger--;
        }
        else if (trigger < 0)
            trigger = 0;
    }

    public void triggerFX(Vector3 pos, int type)
    {
        trigger++;
        positionToSpawn.Enqueue(pos);
        typeIndex.Enqueue(type);
    }

    private void SpawnAudioFx(Vector3 pos, int type)
    {
        // type must index audioPrefabs. The source used longest ago is reused even if still
        // playing, then moved to the back.
        AudioSource objectToSpawn = queueList[type].Dequeue();
        objectToSpawn.transform.position = pos;
        objectToSpawn.Play();
        queueList[type].Enqueue(objectToSpawn);
    }

}
