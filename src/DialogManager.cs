/*
 * Draws the dialog panel from gameplay dialog events. A show event hides every portrait and opens
 * the panel. Each new line places its characters in a two- or three-slot layout, greys all but the
 * speaker, and sets the name plate, the text in the chosen language and the background. A hide
 * event closes the panel. previousCharacter keeps the last lineup so only changed slots move, and
 * ShowDialog nulls it so a new dialog starts from empty slots.
 */
using Solvorio.Utilities;
using UnityEngine;
using UnityEngine.UI;

public class DialogManager : MonoBehaviour {

  [SerializeField]
  GameObject content;

  [SerializeField]
  Transform[] twoTransform;

  [SerializeField]
  Transform[] threeTransform;

  [SerializeField]
  GameObject nameGameObject;

  [SerializeField]
  Text dialogName;

  [SerializeField]
  Text dialogText;

  /// <summary>
  /// These three arrays are indexed by the DialogCharacter value, so their entries must follow that
  /// enum's order.
  /// </summary>
  [SerializeField]
  GameObject[] charGameObject;

  [SerializeField]
  Transform[] charTransform;

  [SerializeField]
  Image[] charImage;

  [SerializeField]
  GameObject skip;

  [SerializeField]
  GameObject[] backImage;
  void OnEnable(){
    GameplayEventsManager.OnShowDialogE += ShowDialog;
    GameplayEventsManager.OnHideDialogE += HideDialog;
    GameplayEventsManager.OnNewDialogE += NewDialog;
  }

  void OnDisable(){
    GameplayEventsManager.OnShowDialogE -= ShowDialog;
    GameplayEventsManager.OnHideDialogE -= HideDialog;
    GameplayEventsManager.OnNewDialogE -= NewDialog;
  }

  void SetActiveDialog(bool isActive) {
    content.SetActive (isActive);
  }

  public void NewDialog(DialogData dialogData)
  {

    SetCharacter (dialogData.Character, dialogData.ActiveCharacter);

    // Falls back to Id on an Indonesian system and En otherwise; any other stored value leaves the
    // previous text in place.
    string language = PlayerPrefs.GetString ("Language", Application.systemLanguage == SystemLanguage.Indonesian ? "Id" : "En");
    SetCharacter (dialogData.Character, dialogData.ActiveCharacter);
    if (language == "En") {
      dialogText.text = dialogData.En;
    } else if (language == "Id") {
      dialogText.text = dialogData.Id;
    }

    // Only the background whose index equals Background shows; an index outside the array hides
    // them all.
    for (int i = 0; i < backImage.Length; i++) {
      backImage[i].SetActive(i == dialogData.Background);
    }
  }

  public void Hit(){
    DialogController.Instance.Hit ();
  }
  DialogCharacter[] previousCharacter;
  bool isTwo;
  public void ShowDialog () {
    previousCharacter = null;

    for (int i = 0; i < charGameObject.Length; i++) {
      charGameObject [i].SetActive (false);
    }
    SetActiveDialog (true);
  }

  public void HideDialog () {
    SetActiveDialog (false);
  }

  void SetCharacter(DialogCharacter[] newCharacter, int activeCharacter){
    // dataPrev starts as the previous lineup, cut or padded with None to the new length, and ends
    // as the new lineup. For example, with previous A,B,C and new A,D, the count changed, so both
    // slots go to the two-slot anchors. B is hidden in slot 1, the tail loop hides C, and A stays
    // shown.
    DialogCharacter[] dataPrev = new DialogCharacter[newCharacter.Length];
    // Any count other than two uses the three-slot anchors, one anchor per slot index.
    isTwo = newCharacter.Length == 2;
    if (previousCharacter == null) {
      previousCharacter = new DialogCharacter[dataPrev.Length];
      for (int i = 0; i < newCharacter.Length; i++) {
        previousCharacter [i] = DialogCharacter.None;
      }
    }

    for (int i = 0; i < dataPrev.Length; i++) {
      if (i < previousCharacter.Length) {
        dataPrev [i] = previousCharacter [i];
      } else {
        dataPrev [i] = DialogCharacter.None;
      }
    }

    for (int i = 0; i < newCharacter.Length; i++) {
      // Only slots whose character changed are re-parented, so characters that stay keep their
      // place; all are re-parented when the slot count changes, for the other layout.
      if (dataPrev [i] != newCharacter [i] || previousCharacter.Length != newCharacter.Length) {

        // A character who moved to another slot of the new lineup stays shown.
        if (dataPrev [i] != DialogCharacter.None && System.Array.IndexOf (newCharacter, dataPrev [i]) < 0) {
          charGameObject [(int)dataPrev [i]].SetActive (false);
        }

        if (newCharacter [i] != DialogCharacter.None) {
          charGameObject [(int)newCharacter [i]].SetActive (true);
          if (isTwo) {
            charTransform [(int)newCharacter [i]].SetParent (twoTransform [i],false);
          } else {
            charTransform [(int)newCharacter [i]].SetParent (threeTransform [i],false);
          }

          charTransform [(int)newCharacter [i]].localPosition = Vector3.zero;
          charTransform [(int)newCharacter [i]].localScale = Vector3.one;
        } 
        dataPrev [i] = newCharacter [i];
      }

      if (newCharacter [i] != DialogCharacter.None) {
        charImage [(int)newCharacter [i]].color = i == activeCharacter ? Color.white : Color.gray;        
      }
    }


    // An activeCharacter of -1 means no speaker; any other value must be a valid index into the
    // new lineup.
    if (activeCharacter == -1) {
      nameGameObject.SetActive (false);
    } else {
      nameGameObject.SetActive (true);
      dialogName.text = GetName (newCharacter [activeCharacter]);
    }


    // Characters in slots past the end of the new lineup leave, unless they are in it.
    for (int i = newCharacter.Length; i < previousCharacter.Length; i++) {
      if (previousCharacter [i] != DialogCharacter.None && System.Array.IndexOf (newCharacter, previousCharacter [i]) < 0) {
        charGameObject [(int)previousCharacter [i]].SetActive (false);
      }
    }

		// Stored at the new length so the next call can tell whether the slot count changed.
		previousCharacter = new DialogCharacter[dataPrev.Length];
    for (int i = 0; i < dataPrev.Length; i++) {
      previousCharacter [i] = dataPrev [i];
    }
  }

  string GetName(DialogCharacter dialogCharacter){
			
		string language = PlayerPrefs.GetString ("Language", Application.systemLanguage == SystemLanguage.Indonesian ? "Id" : "En");
		// Minion and Kids are translated. The fixed names below apply in both languages, and
		// anything else, including a language outside En and Id, falls back to the enum name.
		if (dialogCharacter == DialogCharacter.Minion) {
			if (language == "En")
				return "Minion";
			if (language == "Id")
				return "Preman";
		} else if (dialogCharacter == DialogCharacter.Kids) {
			if (language == "En")
				return "Kids";
			if (language == "Id")
				return "Anak-anak";
		}  else if (dialogCharacter == DialogCharacter.Boss1) {
				return "Rio Rampage";
		} else if (dialogCharacter == DialogCharacter.Boss2) {
				return "Peter Kolskov";
		} else if (dialogCharacter == DialogCharacter.Boss3) {
				return "Frank Zappota";
		} else if (dialogCharacter == DialogCharacter.ChikaPhone) {
				return "Chika";
		} 

		return dialogCharacter.ToString();
  }

}
