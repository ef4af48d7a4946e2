using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Audio;

public class SoundControl : MonoBehaviour
{
    /* This script controls the mixer behavior as well as the soundtrack. Originally planned only to control the mixers,
     * the soundtrack was added last minute and is functional.
     */
    public AudioMixer audioMixer;
    public AudioSource MusicPlayer;
    public List<AudioClip> audioClips;
    [SerializeField]
    int[] order;
    [SerializeField]
    int index;
    [SerializeField]
    bool flag;

    void Start()
    {
        flag = true;
        order = new int[audioClips.Count];
        for (int i = 0; i < audioClips.Count; i++)
        { // Initialize basic order of clips
            order[i] = i;
        }

        for (int i = 0; i < audioClips.Count; i++)
        { // Shuffle Order
            int random_pick = Random.Range(i, audioClips.Count);

            int temp = order[i];
            order[i] = order[random_pick];
            order[random_pick] = temp;
        }
    }

    void Update()
    {
        if (MusicPlayer.isPlaying) flag = true;

        if (!MusicPlayer.isPlaying && flag)
        {
            MusicPlayer.clip = audioClips[order[index]];
            MusicPlayer.PlayDelayed(2);
            index = index < (audioClips.Count - 1) ? index + 1 : 0;
            flag = false;
        }
    }

    public void SetMusicVol(float val) {
        audioMixer.SetFloat("MusicVol", val);
    }

    public void SetSFXVol(float val) {
        audioMixer.SetFloat("SFXVol", val);
    }

    public float GetMusicVol() {
        float val;
        audioMixer.GetFloat("MusicVol", out val);
        return val;
    }

    public float GetSFXVol() {
        float val;
        audioMixer.GetFloat("SFXVol", out val);
        return val;
    }

}
