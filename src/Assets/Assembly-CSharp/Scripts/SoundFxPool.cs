using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Audio;

public class SoundFxPool : MonoBehaviour
{
    public AudioSource[] audioPrefabs;          //Prefabs for audio source components
    public int maxPrefabs = 5;                  //Amount of audio source components allowed at a time

    private int trigger;                        //Created to read and execute more than one spawn calls at a frame
    private int typeIndex;                      //Index for audio source prefab
    private Vector3 positionToSpawn;            //Spawn position for audio source
    List<Queue<AudioSource>> queueList;

    void Start()
    {
        trigger = 0; typeIndex = 0;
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
        if (trigger > 0)
        {
            SpawnAudioFx(positionToSpawn, typeIndex);
            trigger--;
        }
        else if (trigger < 0)
            trigger = 0;
    }

    public void triggerFX(Vector3 pos, int type)
    {
        trigger++;
        positionToSpawn = pos;
        typeIndex = type;
    }

    private void SpawnAudioFx(Vector3 pos, int type)
    {
        AudioSource objectToSpawn = queueList[type].Dequeue();
        objectToSpawn.transform.position = pos;
        objectToSpawn.Play();
        queueList[type].Enqueue(objectToSpawn);
    }

}
