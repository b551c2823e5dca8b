/*
 * Publishes itself as the static Instance in Start and holds a public Players list.
 */
using UnityEngine;
using System.Collections.Generic;

public class PlayerRankManager : MonoBehaviour {

    public static PlayerRankManager Instance;

    public List<Player> Players;
	
	void Start ()
    {
        Instance = this;
	}
}
