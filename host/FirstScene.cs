/*
 * Builds the first scene in code and joins its objects the way a scene file would, filling
 * serialized fields through Engine.Wire or by direct assignment. Build makes a disclaimer with two
 * inactive children, an installer pointed at that disclaimer, an IAP controller given the product
 * ids, a canvas with two hidden loading screens, text and dialog controllers fed from Resources,
 * and a GPGS controller. Loading and Child are the helpers it shares. Build only creates objects;
 * their engine callbacks run later, as Engine steps frames.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The first scene as the scene file holds it: the objects, their components and the serialized
/// fields that join them. The engine then runs them (Awake, OnEnable, Start...).
/// </summary>
public class FirstScene
{
    /// <summary>The store's short product ids, as the IAPController's inspector lists them.</summary>
    public static readonly string[] ProductIds = { "premium", "1000coin", "5000coin", "10000coin", "casual", "fighter", "formal", "biker", "classic" };

    public FrameworkInstaller Installer;
    public DisclaimerController Disclaimer;
    public GameObject DisclaimerContent, DisclaimerSettings;
    public IAPController IAP;
    public LoadingFullUI LoadingFull;
    public LoadingSimpleUI LoadingSimple;
    public UITextController UIText;
    public DialogController Dialog;

    public static FirstScene Build()
    {
        var scene = new FirstScene();

        var disclaimer = new GameObject("Disclaimer");
        scene.Disclaimer = disclaimer.AddComponent<DisclaimerController>();
        // Both children start inactive, so neither shows until something enables it.
        scene.DisclaimerContent = Child(disclaimer, "Content", false);
        scene.DisclaimerSettings = Child(disclaimer, "Settings", false);
        Engine.Wire(scene.Disclaimer, "content", scene.DisclaimerContent);
        Engine.Wire(scene.Disclaimer, "settings", scene.DisclaimerSettings);

        scene.Installer = new GameObject("FrameworkInstaller").AddComponent<FrameworkInstaller>();
        Engine.Wire(scene.Installer, "disclaimerController", scene.Disclaimer);

        scene.IAP = new GameObject("IAPController").AddComponent<IAPController>();
        // A new list is wired, so the controller holds its own copy rather than the shared static
        // array.
        Engine.Wire(scene.IAP, "keyID", new List<string>(ProductIds));

        var canvas = new GameObject("LoadingCanvas");
        scene.LoadingFull = Loading<LoadingFullUI>(canvas, "LoadingFull");
        // The banner child starts active, unlike the disclaimer's children.
        var banner = Child(scene.LoadingFull.gameObject, "PromotionBanner", true).AddComponent<Image>();
        Engine.Wire(scene.LoadingFull, "promotionBanner", banner);
        scene.LoadingSimple = Loading<LoadingSimpleUI>(canvas, "LoadingSimple");

        scene.UIText = new GameObject("UITextController").AddComponent<UITextController>();
        scene.UIText.uiTextAsset = Resources.Load<TextAsset>("uiText");
        scene.Dialog = new GameObject("DialogController").AddComponent<DialogController>();
        scene.Dialog.dialogText = Resources.Load<TextAsset>("dialogText");
        new GameObject("GPGSController").AddComponent<GPGSController>();
        return scene;
    }

    static T Loading<T>(GameObject canvas, string name) where T : BaseLoading
    {
        var go = Child(canvas, name, true);
        var loading = go.AddComponent<T>();
        Engine.Wire(loading, "anim", go.AddComponent<Animator>());
        var group = go.GetComponent<CanvasGroup>();
        // Each loading screen starts hidden and lets clicks pass through: alpha 0, not
        // interactable, not blocking raycasts.
        group.alpha = 0;
        group.interactable = group.blocksRaycasts = false;
        return loading;
    }

    static GameObject Child(GameObject parent, string name, bool active)
    {
        var go = new GameObject(name);
        // With worldPositionStays false, the child keeps its local transform rather than its world
        // position.
        go.transform.SetParent(parent.transform, false);
        go.SetActive(active);
        return go;
    }
}
