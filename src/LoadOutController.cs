/*
 * Fills the loadout list once on Start from the weapon items set in the inspector.
 */
using System.Collections.Generic;
using UnityEngine;
using Solvorio.Gameplay;
using UnityEngine.UI;
using Solvorio.Utilities;

/// <summary>
/// Serializable so the weapon list can be edited in the inspector.
/// </summary>
[System.Serializable]
public class LoadoutItem
{
  public WeaponType weapon;
  public int ammo;
  public Sprite icon;
  public int price;
}

public class LoadOutController : MonoBehaviour
{

  [SerializeField]
  ListGenerator listGenerator;

  [SerializeField]
  List<LoadoutItem> weapons;

  void Start()
  {
          
    listGenerator.Generate(weapons);

  }

}
