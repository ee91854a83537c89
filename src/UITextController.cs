using Newtonsoft.Json;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class UITextController : MonoBehaviour {

	public delegate void SingleEvent();
	private static UITextController _instance;

	public TextAsset uiTextAsset;

	private Dictionary<UITextType, UITextData> uiText;

	public static UITextController Instance {
		get {
			return _instance;
		}
	}



	public static event SingleEvent OnLanguageChangedE;
	public static void OnLanguageChanged() {
		if (OnLanguageChangedE != null)
			OnLanguageChangedE();
	}

	void Start() {
		StartCoroutine(GetUIText());
		_instance = this;
		DontDestroyOnLoad(_instance.gameObject);
	}

	/// <summary>
	/// Fills the lookup table from the JSON asset; GetText reads it, so GetText throws if called
	/// before this has run.
	/// </summary>
	private IEnumerator GetUIText() {
		// Deserialize json to UITextData data type list.
		List<UITextData> uiTextList = JsonConvert.DeserializeObject<List<UITextData>>(uiTextAsset.text);

		uiText = new Dictionary<UITextType, UITextData>();

		// Create dictionary that contains all UIText from the text asset
		foreach (UITextData text in uiTextList) {
			// Add throws on a duplicate ID, so every ID in the asset must be unique.
			uiText.Add(text.ID, text);
		}

		yield return null;
	}

	public string GetText(UITextType uiTextType) {
		// Get UIText's string value that contains language translation.
		// Set language with PlayerPref
		// Key:"Language"
		// Default Value: "Id" on Indonesian systems, otherwise "En"
		// Value: "En" or "Id"
		string currentLanguage = PlayerPrefs.GetString("Language",
			Application.systemLanguage != SystemLanguage.Indonesian ?
				"En" :
				"Id");

		if (currentLanguage == "En") {
			// Throws KeyNotFoundException when the asset has no entry for this type.
			return uiText[uiTextType].En;
		}

		if (currentLanguage == "Id") {
			return uiText[uiTextType].Id;
		}


		// Any stored language other than "En" or "Id" yields an empty string instead of falling
		// back.
		return string.Empty;
	}
}

public class UITextData {

	public UITextData(string ID, string En, string Id) {
		// Enum.Parse throws if the JSON ID does not name a UITextType member.
		this.ID = (UITextType)System.Enum.Parse(typeof(UITextType), ID);
		this.En = En;
		this.Id = Id;
	}

	public UITextType ID { get; set; }
	public string En { get; set; }
	public string Id { get; set; }
}
