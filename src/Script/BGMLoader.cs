/*
 * Loads the current map's "bgm" clip into the AudioSource at Start, logging an error when there is
 * no map or no clip, and offers pitch and volume adjustments for that source.
 */
using UnityEngine;
using System.Collections;

using LorvaTo.Ragerun;

public class BGMLoader : MonoBehaviour
{
    public AudioSource BGM;
    void Start()
    {
        var name = Global.CurrentMap;
        if (name != null)
        {
            // Global.CurrentMap is only checked for null here and is not passed to the loader.
            AudioClip ac = ResourceLoader.LoadMapAudioClip("bgm");
            if (ac != null)
            {
                BGM.clip = ac;
            }
            else
            {
                Debug.LogError("No bgm sound is found!");
            }

        }
        else
        {
            Debug.LogError("No map is selected!");
        }
    }



    public void BGMSpeedUp()
    {
        BGM.pitch = 1.2f;
    }

    public void ReduceBGMSound()
    {
        StartCoroutine(ReduceInternal());
    }

    IEnumerator ReduceInternal()
    {

        while (BGM.volume > 0.1f)
        {
            // With t = 1, Lerp returns the target directly. A volume of 1.0 becomes 0.1 on the
            // first pass, and the loop then ends because 0.1 > 0.1 is false.
            BGM.volume = Mathf.Lerp(BGM.volume, 0.1f, 1);
            yield return null;
        }

    }
   
}
