/*
 * Pools list elements under its own transform. Generate reuses existing elements, clones the
 * prefab only when data outgrows the pool, and hides the rest without destroying them.
 */
using System.Collections.Generic;
using Solvorio.Utilities;
using UnityEngine;

public class ListGenerator : MonoBehaviour {

  [SerializeField]
  BaseElement prefab;

  List<BaseElement> items;

  public void Generate<T>(List<T> datas){
    if (items == null) {
      items = new List<BaseElement>();
    }
    for (int i = 0; i < datas.Count; i++) {
      if (items.Count <= i) {
        Transform clone = ObjectGenerator.CreateObject(prefab.transform, transform, string.Empty);
        BaseElement baseItem = clone.GetComponent<BaseElement>();
        items.Add(baseItem);
      }
      if(!items[i].gameObject.activeSelf){
        items[i].gameObject.SetActive(true);
      }
      items [i].Init (datas [i]);
    }

    // Going from 5 items to 3 hides elements 3 and 4, which a later, longer list reactivates.
    if (datas.Count < items.Count) {
      for (int i = datas.Count; i < items.Count; i++) {
        items [i].gameObject.SetActive (false);
      }
    }
  }
}
