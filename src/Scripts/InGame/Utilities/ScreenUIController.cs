/*
 * Steps through full-screen pages on touch. At start only the first page is active. Each finished
 * touch shows the next page and hides the current one, and a touch on the last page starts the
 * race.
 */
using UnityEngine;

public class ScreenUIController : MonoBehaviour {
	
	public GameObject[] Screens;
	
	private int currentScreen = 0;
	
	// Use this for initialization
	void Start () {
		if(Screens.Length > 0)
		{
			for(int i = 0; i < Screens.Length; i++)
			{
				Screens[i].SetActive(false);
			}
			
			Screens[0].SetActive(true);
		}
	}
	
	// Update is called once per frame
	void Update () {
		if(Input.touchCount > 0)
		{
			// Every touch that ends in the same frame advances once, so two fingers lifted
			// together move two pages.
			foreach(Touch touch in Input.touches)
			{
				if(touch.phase == TouchPhase.Ended)
				{
					MoveNext();
				}
			}
		}
	}
	
	void MoveNext()
	{
		if(currentScreen + 1 < Screens.Length)
		{
			Screens[currentScreen + 1].SetActive(true);
			Screens[currentScreen].SetActive(false);
			currentScreen++;
		}
		else
		{
			// StartLevel loads nothing when no map is set, so the last page stays shown.
			SceneManager.StartLevel();
		}
	}
}
