/*
 * Turns a button into a sound toggle. Each click flips the audio setting in GameSettings. The
 * button's normal, hover and pressed sprites are then all set to sound_on or sound_off to match
 * IsAudioOn.
 */
using UnityEngine;
using LorvaTo.Ragerun;

public class SoundSwitchButton : MonoBehaviour
{
	private const string On = "sound_on";
	private const string Off = "sound_off";
	
	public UISprite TheSprite;
	public GameObject TheButton;
	
	private UIButton button;
	
	// Use this for initialization
	void Start () {
		// Start shows the current state once, so the sprite is right before the first click.
		button = TheButton.GetComponent<UIButton>();
		UIEventListener.Get(TheButton).onClick += Switch;
		Display();
	}
	
	private void Switch(GameObject go)
	{
		GameSettings.ToggleAudioSwitch();
		Display();
	}
	
	private void Display()
	{
		if(GameSettings.IsAudioOn)
		{
			SetSprites(On);
		}
		else
		{
			SetSprites(Off);
		}
	}
	
	private void SetSprites(string spriteName)
	{
		button.normalSprite = spriteName;
		button.hoverSprite = spriteName;
		button.pressedSprite = spriteName;
	}
}
