/*
 * Runs a character picker where the player steps through all characters, sees each one's skin,
 * name, description and upgrades, and selects an unlocked one or buys a locked one. curIndex is
 * the character on view and selected is the one in use. Start sets both from the stored costume
 * id, and Close resets curIndex to selected. Steps arrive through ChangeChar, either directly or
 * through the static OnRefreshUI.
 */
using System.Collections.Generic;
using Solvorio.Gameplay;
using MadLevelManager;
using Spine.Unity;
using UnityEngine;
using UnityEngine.UI;
using CodeStage.AntiCheat.ObscuredTypes;
using Solvorio;

public class CharaUI : BaseUIDialogWindow {

  public delegate void SingleInt (int value);
  public static event SingleInt OnRefreshUIE;

  /// <summary>
  /// Reaches every instance subscribed in OnEnable; with none subscribed, the null-conditional
  /// makes this a no-op.
  /// </summary>
  public static void OnRefreshUI(int value){
    OnRefreshUIE?.Invoke(value);
  }

  public Text nameText;
  public SkeletonGraphic avatar;

  [SerializeField]
  ICharacter[] chars;

  List<IUpgrade> datas;
  [SerializeField]
  GameObject buyBtn;
  [SerializeField]
  Text priceText;
  [SerializeField]
  Text descText;

  [SerializeField]
  ListGenerator upgradeList;


  [SerializeField]
  GameObject rateBtn;

  [SerializeField]
  GameObject selectedBtn;

  void OnEnable(){
    OnRefreshUIE += ChangeChar;
  }

  void OnDisable(){
    OnRefreshUIE -= ChangeChar;
  }

  protected override void OnAwake() {
    avatar.Initialize(true);
    chars = PlayerData.GetAllCharacters;
  }

  public override void Show() {
    // Rebuilt on each open; ChangeChar relies on this list having been filled.
    datas = new List<IUpgrade>(UpgradeController.GetAllUpgradeData());
    upgradeList.Generate(datas);
    base.Show();
  }

  public override void Close () {
    // Step 0 after the reset redraws everything for the character in use, so a browsed but
    // unselected one is not left showing.
    curIndex = selected;
    ChangeChar(0);
    base.Close ();
  }

  int selected;
  int curIndex;
  void Start(){
    selected = GetCostumeIndex;
    curIndex = selected;
    UpdateAvatar();
    UpdateButton();
  }

  public void ChangeChar(int step){
    curIndex += step;
    // Wraps both ways: with 4 characters, step -1 from 0 gives 3 and step +1 from 3 gives 0.
    if (curIndex < 0) {
      curIndex = chars.Length - 1;
    }else if (curIndex >= chars.Length) {
      curIndex = 0;
    }
    for (int i = 0; i < datas.Count; i++) {
        datas [i].RefreshData(chars [curIndex].id);
    }

    upgradeList.Generate (datas);
    UpdateAvatar ();
    UpdateButton ();
  }

  void UpdateAvatar(){
    nameText.text = chars[curIndex].name;
    avatar.Skeleton.SetSkin(chars[curIndex].skinName);
    avatar.initialSkinName = chars [curIndex].skinName;
    avatar.Initialize (true);
    // Each character id must equal a UITextType member name, since Enum.Parse throws otherwise.
    descText.text = UITextController.Instance.GetText((UITextType)System.Enum.Parse(typeof(UITextType), chars[curIndex].id));

  }

  void UpdateButton(){

    // A locked character with id jason gets the rate button instead of buy, and no price is
    // fetched for it.
    if (chars[curIndex].id == "jason" && chars[curIndex].isLocked) {
        rateBtn.SetActive(true);
        buyBtn.SetActive(false);
    }else{
      buyBtn.SetActive(chars[curIndex].isLocked);
      rateBtn.SetActive(false);
    } 

    if (chars[curIndex].isLocked) {
      if (chars[curIndex].id != "jason") {
        priceText.text = IAPController.instance.GetPrice(chars[curIndex].id);
      }
      avatar.color = new Color(0.1f,0.1f,0.1f,1f);
      selectedBtn.SetActive(false);
    }else{
      selectedBtn.SetActive(curIndex == selected);
      avatar.color = new Color(1f, 1f, 1f, 1f);
    }
  }

  public void Select(){
    selected = curIndex;
    PlayerData.SelectCharacter(chars[curIndex].id);
    UpdateButton();
  }

  int GetCostumeIndex{

    get{
      // Yields the index of the character whose id equals the stored costume string, or 0 when
      // none matches.
      string name = UIContext.Get<string>("costume");

      for (int i = 0; i < chars.Length; i++) {
        if (name == chars[i].id) {
          return i;
        }
      }

      return 0;
    }

  }

  public void Buy(){
    // The purchase id is the character id; only a Success result unlocks the character.
    GameplayEventsManager.OnPurchase(chars [curIndex].id, (result) => {
      if (result == PurchaseStat.Success) {
        chars[curIndex].Buy();
        UpdateButton();
        AnalyticsController.SendIAPEvent("com.deddyrage."+chars[curIndex].id, 1, "SHOP_MAIN");

      }else if (result == PurchaseStat.Failed) {
        Debug.Log("Purchase Failed");
      }else{
        Debug.Log("Purchase Cancelled");
      }

    });  
  }

}
