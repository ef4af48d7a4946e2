/*
 * A UI slider that reads and writes one mixer volume through the scene's SoundControl, with type
 * picking "Music" or "SFX"; any other type, or no SoundControl found, leaves both slider and mixer
 * unchanged.
 */
using UnityEngine;
using UnityEngine.UI;

public class VolumeSlider : Slider
{
    public SoundControl soundControl;
    public string type;

    /// <summary>
    /// The starting value comes from the mixer, so the slider matches the current volume instead of
    /// its own default.
    /// </summary>
    protected override void Start()
    {
        soundControl = FindObjectOfType<SoundControl>();
        GetVol();
        
    }

    public void GetVol()
    {
        if (soundControl!=null)
        {
            switch (type)
            {
                case "Music":
                    value = soundControl.GetMusicVol();
                    break;
                case "SFX":
                    value = soundControl.GetSFXVol();
                    break;
                default:
                    break;
            }
        }
    }

    public void SetVol()
    {
        if (soundControl!=null)
        {
            switch (type)
            {
                case "Music":
                    soundControl.SetMusicVol(value);
                    break;
                case "SFX":
                    soundControl.SetSFXVol(value);
                    break;
                default:
                    break;
            }
        }
    }
}
