using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Serializable containers that JsonUtility writes to the save file, one entry per character.
/// </summary>
[System.Serializable]
public class GameData
{
    public List<CharacterInstance> allCharacters = new List<CharacterInstance>();
}
[System.Serializable]
public class CharacterInstance
{
    public string characterId;  
    public string skinId;       
}
