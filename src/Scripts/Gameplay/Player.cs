using System;
using System.Collections.Generic;
using UnityEngine;
using LorvaTo.Server.Shared;

/// <summary>
/// A player of the race as the ranking sees it: who it is, its group and character, the props acting on it,
/// and its rank and finish time.
/// </summary>
public class Player : IComparable<Player>
{
    private GameObject playerObject;
    private readonly List<PropsType> effectiveProps = new List<PropsType>();

    public Player()
    {
        Rank = 0;
        FinishTime = 0f;
    }

    public string Id { get; set; }
    public string UserId { get { return Id; } }
    public string RoleId { get; set; }
    public string PlayerName { get; set; }
    public byte Group { get; set; }
    public bool IsAI { get; set; }
    public bool IsMine { get; set; }
    public bool IsInGame { get; set; }
    public bool HasLeftGame { get; set; }

    public int Rank { get; set; }
    /// <summary>True once the rank is fixed by crossing the finish.</summary>
    public bool IsRanked { get; private set; }
    public bool IsFinished { get; private set; }
    public float FinishTime { get; private set; }

    public string Character { get; private set; }
    public string CharacterIcon { get; private set; }

    /// <summary>The rank list's icons that show the props acting on this player.</summary>
    public tk2dSprite[] PropsIcons { get; set; }
    public List<PropsType> PlayerProps { get { return effectiveProps; } }

    /// <summary>How far the player has run: the x of its game object, or of where it finished.</summary>
    public float Distance
    {
        get
        {
            if (playerObject != null)
            {
                lastDistance = playerObject.transform.position.x;
            }
            return lastDistance;
        }
    }
    private float lastDistance;

    public GameObject GameObject { get { return playerObject; } }

    public void SetCharacter(string character)
    {
        Character = character;
        CharacterIcon = string.IsNullOrEmpty(character) ? character : character + "_icon";
    }

    public void SetGameObject(GameObject go)
    {
        playerObject = go;
    }

    public void ReleaseGameObject()
    {
        if (playerObject != null)
        {
            lastDistance = playerObject.transform.position.x;
        }
        playerObject = null;
        PropsIcons = null;
    }

    public void SetRank(int rank)
    {
        Rank = rank;
        IsRanked = true;
    }

    public void FinishRace(float raceTime)
    {
        FinishTime = raceTime;
        IsFinished = true;
        if (!IsRanked && Rank > 0)
        {
            IsRanked = true;
        }
    }

    public void AddEffectiveProps(PropsType type)
    {
        effectiveProps.Add(type);
        RefreshPropsIcons();
    }

    public void RemoveProps(PropsType type)
    {
        effectiveProps.Remove(type);
        RefreshPropsIcons();
    }

    public void RefreshPropsIcons()
    {
        if (PropsIcons == null)
        {
            return;
        }
        for (int i = 0; i < PropsIcons.Length; i++)
        {
            if (PropsIcons[i] == null)
            {
                continue;
            }
            if (i < effectiveProps.Count)
            {
                PropsIcons[i].gameObject.SetActive(true);
                PropsIcons[i].SetSprite(effectiveProps[i].ToString());
            }
            else
            {
                PropsIcons[i].gameObject.SetActive(false);
            }
        }
    }

    public void LogFinalPosition()
    {
        if (IsFinished && playerObject != null)
        {
            lastDistance = playerObject.transform.position.x;
        }
    }

    /// <summary>Finished players first, by their rank; then those still running, the farthest first; those who left last.</summary>
    public int CompareTo(Player other)
    {
        if (other == null) return -1;
        if (IsFinished != other.IsFinished)
        {
            return IsFinished ? -1 : 1;
        }
        if (IsFinished)
        {
            return Rank.CompareTo(other.Rank);
        }
        if (HasLeftGame != other.HasLeftGame)
        {
            return HasLeftGame ? 1 : -1;
        }
        return other.Distance.CompareTo(Distance);
    }

    public static void Sort(List<Player> players)
    {
        // a stable sort: players level with each other keep their order
        List<Player> sorted = new List<Player>(players);
        for (int i = 1; i < sorted.Count; i++)
        {
            Player p = sorted[i];
            int j = i - 1;
            while (j >= 0 && sorted[j].CompareTo(p) > 0)
            {
                sorted[j + 1] = sorted[j];
                j--;
            }
            sorted[j + 1] = p;
        }
        players.Clear();
        players.AddRange(sorted);
    }

    public override string ToString()
    {
        return PlayerName + " (" + Id + ") rank " + Rank;
    }
}
