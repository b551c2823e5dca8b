using UnityEngine;
using Gaas.Framework.Base.View;
using LorvaTo.Ragerun;
using Gaas.Framework.Base;

/// <summary>
/// 画尺
/// </summary>
public class Ruler : MonoBehaviour {


    public Transform DownPoint;
    public Transform TopPoint;
	
	public static Ruler Instance;
	
	// Use this for initialization
	void Awake () {

		// The first instance wins, and later ones never replace it.
		if(Instance == null)
		{
			Instance = this;
		}
	}
}
