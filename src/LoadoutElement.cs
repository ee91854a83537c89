/*
 * Handles one row of the loadout list. Selecting or clearing it adjusts a shared negative coin
 * total under coinMinus and the chosen weapons under weaponData. Each row re-checks whether it is
 * affordable whenever that total changes.
 */
using System.Collections.Generic;
using Solvorio.Gameplay;
using Solvorio.Utilities;
using UnityEngine;
using UnityEngine.UI;

public class LoadoutElement : BaseElement {

  [SerializeField]
  Image icon;

  [SerializeField]
  Text priceText;

  [SerializeField]
  Toggle btn;

  LoadoutItem item;

  const string key = "coinMinus";

  public override void Init<T> (T arg) 
  {
    item = (object)arg as LoadoutItem;
    icon.sprite = item.icon;
    priceText.text = item.price.ToString();
  }

  void Start(){
    UIContext.Register (key, OnChange);
    if (item.price > PlayerData.currentCoin) {
      btn.interactable = false;
    }
  }

  void OnDisable(){
    btn.isOn = false;
    if (UIContext.Get<int> (key) != 0) {
      UIContext.Store (key, 0);
    }
  }

  void OnDestroy(){
    UIContext.UnRegister (key, OnChange);
  }

  void OnChange (object obj)
  {
    if (btn.isOn) {
      return;
    }
    int val = (int)obj;

    // With 50 already spent (stored as -50) and a price of 30, val becomes 80, so the row stays
    // usable only with at least 80 coins.
    val -= item.price;

    val *= -1;

    btn.interactable = val <= PlayerData.currentCoin;

  }

  public void BuyLoadout(bool isBuy){
    int curCoin = UIContext.Get<int> (key);

    List<LoadoutItem> data = UIContext.Get<List<LoadoutItem>> ("weaponData");
    if (data == null) {
      data = new List<LoadoutItem> ();
    }
    if (isBuy) {
      // Starting from 0, buying a 30-coin item stores -30, and clearing it again stores 0.
      curCoin -= item.price;
      data.Add (item);
    }else{
      curCoin += item.price;
      data.Remove (item);
    }
    UIContext.Store("weaponData", data);
    UIContext.Store (key, curCoin);
  }
}
