/*
 * Shows a named emoji sprite and hides it after a delay scheduled with Invoke. Effect emojis set
 * isInEffect, which blocks non-effect emojis until Hide clears it.
 */
using UnityEngine;

public class EmojiController : MonoBehaviour
{
	private const float DefaultEmojiDisappearInterval = 2f;

	public tk2dSprite TheSprite;

	private bool isInEffect;

	public void ReleasedProps()
	{
		this.SetNonEffect("emoji_releaseprops");
	}

	public void PickupProps()
	{
		this.SetNonEffect("emoji_pickup");
	}

	public void StunEffect(float effectiveTime)
	{
		this.SetEffect("emoji_stun", effectiveTime);
	}

	public void SlowEffect(float effectiveTime)
	{
		this.SetEffect("emoji_stun", effectiveTime);
	}

	public void SpeedEffect(float effectiveTime)
	{
		this.SetEffect("emoji_speed", effectiveTime);
	}

	public void RankUp()
	{
		this.SetNonEffect("emoji_rankup");
	}

	public void RankDown()
	{
		this.SetNonEffect("emoji_rankdown");
	}

	public void FinishRace(int rank)
	{
		// For example, rank 1 selects "emoji_rank1".
		this.SetNonEffect("emoji_rank" + rank);
	}

	private void SetNonEffect(string name)
	{
		// A timed effect emoji takes precedence, so this one is dropped rather than queued.
		if (this.isInEffect) return;

		this.TheSprite.SetSprite(name);

		this.Show();
		this.Invoke("Hide", DefaultEmojiDisappearInterval);
	}

	private void SetEffect(string name, float effectTime)
	{
		this.TheSprite.SetSprite(name);

		this.Show();
		// Earlier pending Hide calls are not cancelled, so whichever fires first hides the sprite
		// and clears isInEffect.
		this.Invoke("Hide", effectTime);
		this.isInEffect = true;
	}

	void Start ()
	{
		// The sprite starts hidden until an emoji is requested.
		this.TheSprite.renderer.enabled = false;
	}

	private void Show() 
	{
		this.TheSprite.renderer.enabled = true;
	}

	private void Hide()
	{
		this.TheSprite.renderer.enabled = false;
		this.isInEffect = false;
	}
}
