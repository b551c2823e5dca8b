/*
 * Keeps its game object alive across scene loads from its first frame.
 */
using UnityEngine;

public class DontDestoryGameobject : MonoBehaviour 
{
	void Start () 
    {
        DontDestroyOnLoad(gameObject);
	}
}
