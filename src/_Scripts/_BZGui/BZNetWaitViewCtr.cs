using UnityEngine;

public class BZNetWaitViewCtr : MonoBehaviour 
{
	public TextMesh InfoLabel;

	/// <summary>
	/// Write-only; sets the label directly, so InfoLabel must be assigned before use.
	/// </summary>
	public string Text{set{InfoLabel.text = value;}}

	// Use this for initialization
	void Start () 
	{
	
	}
	
	// Update is called once per frame
	void Update () 
	{
	
	}

}
