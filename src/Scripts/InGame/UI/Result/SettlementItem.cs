/*
 * Fills one row of the end-of-race settlement: the name coloured by group, the experience and coin
 * amounts, and the multipliers drawn as digit sprites. Each multiplier's text goes through isInt.
 * A whole value above 1 then shows as one sprite; otherwise the float path shows digit, dot, digit
 * and an optional third digit. Showing any amount or multiplier first activates the icon group two
 * levels above the first multiplier sprite.
 */
using UnityEngine;
using LorvaTo.Client;
using LorvaTo.Server.Shared;
using System.Collections.Generic;

public class SettlementItem : MonoBehaviour {
	
	public EasyFontTextMesh PlayerName;
	
	public tk2dSprite ExpRatio;
	public tk2dSprite ExpRatioDot;
	public tk2dSprite ExpRatio2;
	public tk2dSprite ExpRatio3;
	public tk2dSprite GlodRatio;
	public tk2dSprite GlodRatioDot;
	public tk2dSprite GlodRatio2;
	public tk2dSprite GlodRatio3;
	
	public EasyFontTextMesh ExpCount;
	public EasyFontTextMesh GlodCount;
	
	public GameObject ExpUp;
	public GameObject GlodUp;
	
	public GameObject ItemFailText;
	
	/// <summary>
	/// Text and outline colours for the blue and red groups.
	/// </summary>
	private Color Cblue = new Color(0.0f,0.87058824f,1.0f,1.0f);
	private Color CblueOutLineColor = new Color(0.0f,0.078431375f,0.84313726f,1.0f);
	private Color CRed = new Color(1.0f,0.19215687f,0.0f,1.0f);
	private Color CRedOutLineColor = new Color(0.5686275f,0.082352936f,0.082352936f,1.0f);
	
	public void ShowItemFailedText()
	{
		ItemFailText.SetActive(true);
	}
	
	public void SetInfo(Player playerinfo)
	{
		// In team games group 1 is blue and every other group red. In other game types only names
		// in Global.CurrentRoom.MyGroup turn blue, and the rest keep the prefab's colours.
		if(Global.CurrentRoom.GameType == GameType.Team)
		{
			if(playerinfo.Group == 1)
			{
				PlayerName.FontColorTop = Cblue;
				PlayerName.FontColorBottom = Cblue;
				PlayerName.OutlineColor = CblueOutLineColor;
			}
			else
			{
				PlayerName.FontColorTop = CRed;
				PlayerName.FontColorBottom = CRed;
				PlayerName.OutlineColor = CRedOutLineColor;
			}
		}
		else
		{
			if(playerinfo.Group == Global.CurrentRoom.MyGroup)
			{
				PlayerName.FontColorTop = Cblue;
				PlayerName.FontColorBottom = Cblue;
				PlayerName.OutlineColor = CblueOutLineColor;
			}
		}		
		
		SetPlayerName(playerinfo.PlayerName);
	}
	
	public void SetResult(MomoPlayerGameResult result)
	{
		// Amounts of zero or less leave their counters hidden.
		if(result.ExperienceAdded > 0)
		{
			SetExpCount(result.ExperienceAdded.ToString());
			ShowExpIcon();
		}
		if(result.CoinsAdded > 0)
		{
			SetGlodCount(result.CoinsAdded.ToString());
			ShowGlodIcon();
		}
		// Multipliers are turned into text and split by isInt; for example 1.5 takes the float
		// path with digits 1 and 5.
		if(result.HasExpPower)
		{
			SetExpRatio(result.ExpPower.ToString());
		}
		if(result.HasCoinsPower)
		{
			SetGlodRatio(result.CoinsPower.ToString());
		}
	}
	
	public void ShowUpEffect(MomoPlayerGameResult result)
	{
		if(result.HasCoinsRateByProps)
		{
			ShowGlodUp();
		}
		if(result.HasExpRateByProps)
		{
			ShowExpUp();
		}
	}
	
	private void SetPlayerName(string playerName)
	{
		PlayerName.Text = playerName;
	}
	
	private void SetExpCount(string count)
	{
		ExpCount.gameObject.SetActive(true);
		ExpCount.Text = count;
	}
	
	private void SetGlodCount(string ratio)
	{
		GlodCount.gameObject.SetActive(true);
		GlodCount.Text = ratio;
	}
	
	private void ShowExpUp()
	{
		ExpUp.SetActive(true);
	}
	
	private void ShowGlodUp()
	{
		GlodUp.SetActive(true);
	}
	
	private void SetExpRatio(string ratio)
	{
		List<string> results;
		if(isInt(ratio, out results))
		{
			int _ratio = int.Parse(results[0]);
			ShowExpIcon();
			// A whole multiplier of 1 or less shows only the icon, with no digit.
			if(_ratio > 1)
			{
				ExpRatio.gameObject.SetActive(true);
				
				ExpRatio.SetSprite(results[0]);
			}
		}
		else
		{
			ShowExpFloatRatio(results);
		}
	}
	
	private void SetGlodRatio(string ratio)
	{
		List<string> results;
		if(isInt(ratio,out results))
		{
			int _ratio = int.Parse(results[0]);
			ShowGlodIcon();
			if(_ratio > 1)
			{
				GlodRatio.gameObject.SetActive(true);
				GlodRatio.SetSprite(results[0]);
			}
		}
		else
		{
			ShowGlodFloatRatio(results);
		}
	}
	
	//比率为小数时的比例设置，如：
	//4.5 --> 45
	//4.2 --> 42
	private void ShowExpFloatRatio(List<string> results)
	{
		// A third digit exists only when isInt found two decimal digits: 4.25 gives 4, 2 and 5.
		if(results.Count >= 3)
		{
			ExpRatio3.gameObject.SetActive(true);
			ExpRatio3.SetSprite(results[2]);
		}
		
		ShowExpIcon();
		
		// The float path also turns on the first digit's parent, which the integer path leaves as
		// it is.
		ExpRatio.transform.parent.gameObject.SetActive(true);
		ExpRatio.gameObject.SetActive(true);
		ExpRatioDot.gameObject.SetActive(true);
		ExpRatio2.gameObject.SetActive(true);
		
		ExpRatio.SetSprite(results[0]);
		ExpRatio2.SetSprite(results[1]);
	}
	
	private void ShowExpIcon()
	{
		// The icon group is the grandparent of the first multiplier sprite, so the prefab must
		// keep that nesting.
		ExpRatio.transform.parent.parent.gameObject.SetActive(true);
	}
	
	private void ShowGlodIcon()
	{
		GlodRatio.transform.parent.parent.gameObject.SetActive(true);
	}
	
	private void ShowGlodFloatRatio(List<string> results)
	{
		if(results.Count >= 3)
		{
			GlodRatio3.gameObject.SetActive(true);
			GlodRatio3.SetSprite(results[2]);
		}
		
		ShowGlodIcon();
		
		GlodRatio.transform.parent.gameObject.SetActive(true);
		GlodRatio.gameObject.SetActive(true);
		GlodRatioDot.gameObject.SetActive(true);
		GlodRatio2.gameObject.SetActive(true);
		
		GlodRatio.SetSprite(results[0]);
		GlodRatio2.SetSprite(results[1]);
	}
	
	/// <summary>
	/// Returns true with one entry for a whole number. Otherwise returns false with the integer
	/// part plus one or two decimal digits. Traces: "3" and "3.0" give true ["3"]; "4.5" gives
	/// false ["4","5"]; "4.257" gives false ["4","2","5"], dropping the rest; ".5" and "" give true
	/// ["0"].
	/// </summary>
	private bool isInt(string sValue, out List<string> result)
	{
		result = new List<string>();
		if(sValue.Contains("."))
		{
			string[] nums = sValue.Split('.');
			if(string.IsNullOrEmpty(nums[0]))
			{
				result.Add(0 + "");
				return true;
			}
			if(!nums[1].Equals("0") && !string.IsNullOrEmpty(nums[1]))
			{
				result.Add(nums[0]);
				if(nums[1].Length == 1)
				{
					result.Add(nums[1]);
					return false;
				}
				else if(nums[1].Length >= 2)
				{
					char[] arrays = nums[1].ToCharArray();
					result.Add(arrays[0].ToString());
					result.Add(arrays[1].ToString());
					return false;
				}
				return false;
			}
			else
			{
				result.Add(nums[0]);
				return true;
			}
		}
		else if(!string.IsNullOrEmpty(sValue))
		{
			result.Add(sValue);
			return true;
		}
		else
		{
			result.Add(0 + "");
			return true;
		}
	}
}
