/*
 * Editor-creatable asset that holds a list of character data entries.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "CharList", menuName = "Data/Char List")]
public class CharacterList : ScriptableObject
{
    public List<CharacterData> characters;
}
