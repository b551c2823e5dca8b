/*
 * Applies the global audio setting to one AudioSource at Awake and whenever Switch is called
 * again.
 */
using UnityEngine;
using LorvaTo.Ragerun;

public class AudioSwitch : MonoBehaviour  
{
	public AudioSource Audio;
	void Awake()
	{
		Switch();
	}
	
	public void Switch()
	{
		if(GameSettings.IsAudioOn){
			Audio.enabled = true;
			if(!Audio.isPlaying && Audio.playOnAwake){
				Audio.Play();
			}
		}else{
			Audio.Stop();
			Audio.enabled = false;
		}
	}
}
