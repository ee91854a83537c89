/*
 * Loads dialog lines from a JSON text asset, groups them by trigger and plays a trigger's lines
 * one at a time through gameplay events. Start launches loading and publishes the persistent
 * singleton. IntroDialog and IsDialog(bool) start playback, Hit advances to the next line and
 * SkipDialog ends the sequence. Playback waits on isLoaded, which loading sets only after every
 * entry is grouped. The isDialog and isHit flags are shared between the caller-facing methods and
 * the running playback coroutine.
 */
using Newtonsoft.Json;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class DialogController : MonoBehaviour
{
    private static DialogController _instance;
    public static DialogController Instance { get { return _instance; } }
    public TextAsset dialogText;

    private bool isDialog;
    private bool isLoaded;
    private Dictionary<DialogTrigger, List<DialogData>> dialog;
    private bool isHit;

    private void Start()
    {
        // Parsing is spread over frames. A trigger shown before its lines are added waits for them.
        StartCoroutine(GetDialog());
        _instance = this;
        DontDestroyOnLoad(_instance.gameObject);
    }

    IEnumerator GetDialog()
    {
        // Newtonsoft builds each entry through DialogData's constructor. A trigger or character
        // name that is not an enum member throws here, which stops loading and leaves isLoaded
        // false.
        var dialogList = JsonConvert.DeserializeObject<List<DialogData>>(dialogText.text);

        dialog = new Dictionary<DialogTrigger, List<DialogData>>();

        foreach (var data in dialogList)
        {
            yield return null;
            // Within each trigger, lines keep the order they have in the text asset.
            if (!dialog.ContainsKey(data.Trigger))
                dialog.Add(data.Trigger, new List<DialogData>());

            yield return null;
            dialog[data.Trigger].Add(data);
        }
        isLoaded = true;
    }

    public void IntroDialog()
    {
        StartCoroutine(ShowDialog(DialogTrigger.Prologue));
    }

    public bool IsDialog()
    {
        return isDialog;
    }

    public bool IsDialog(bool isIntro)
    {
        // Example: in scene Level1 with isIntro true, this looks for a trigger named Level1_Intro.
        var triggerName = SceneManager.GetActiveScene().name + (isIntro ? "_Intro" : "_Outro");
        DialogTrigger trigger;

        try
        {
            trigger = (DialogTrigger)System.Enum.Parse(typeof(DialogTrigger), triggerName);
        }
        catch (System.Exception)
        {
            // Enum.Parse throws when no trigger has that name. The scene then has no dialog and
            // nothing starts.
            return false;
        }

        StartCoroutine(ShowDialog(trigger));
        return true;
    }

    public void Hit()
    {
        // Has an effect only while ShowDialog is waiting on a line.
        isHit = true;
    }

    public void SkipDialog()
    {
        // Clearing this ends both ShowDialog's wait loop and its line loop on the next frame, and
        // then the closing events run.
        isDialog = false;
    }

    /// <summary>
    /// The back button stays disabled while lines show. Each line waits for Hit, and SkipDialog
    /// ends the sequence. A trigger with no lines ends at once.
    /// </summary>
    IEnumerator ShowDialog(DialogTrigger dialogTrigger)
    {
        GameplayEventsManager.OnShowDialog();
        UIController.enableBackButton = false;
        isDialog = true;
        // If this is reached before loading finishes, the dialog flag and the disabled back button
        // are already in place while it waits.
        while (!isLoaded)
            yield return null;

        List<DialogData> lines;
        foreach (var line in dialog.TryGetValue(dialogTrigger, out lines) ? lines : new List<DialogData>())
        {
            if (!isDialog)
                break;

            // Reset first so that a Hit from the previous line cannot skip this one.
            isHit = false;
            GameplayEventsManager.OnNewDialog(line);

            while (!isHit && isDialog)
            {
                yield return null;
            }
        }

        isDialog = false;
        UIController.enableBackButton = true;
        GameplayEventsManager.OnHideDialog();
    }
}

/// <summary>
/// One dialog line as parsed from JSON. Newtonsoft fills the constructor's parameters from JSON
/// properties with the same names. Trigger and each Character string must name enum members, or
/// Enum.Parse throws.
/// </summary>
public class DialogData
{
    public DialogData(string ID, string Trigger, int Order, int Background, List<string> Character, int ActiveCharacter, string En, string Id)
    {
        this.ID = ID;
        this.Trigger = (DialogTrigger)System.Enum.Parse(typeof(DialogTrigger), Trigger);
        this.Order = Order;
        this.Background = Background;
        // Character names become enum values in list order, so index i of the array matches index
        // i of the JSON list.
        this.Character = new DialogCharacter[Character.Count];
        int i = 0;
        foreach (string item in Character)
        {
            this.Character[i++] = (DialogCharacter)System.Enum.Parse(typeof(DialogCharacter), item);
        }
        this.ActiveCharacter = ActiveCharacter;
        this.En = En;
        this.Id = Id;
    }

    public string ID { get; set; }
    public DialogTrigger Trigger { get; set; }
    public int Order { get; set; }
    public int Background { get; set; }
    public DialogCharacter[] Character { get; set; }
    public int ActiveCharacter { get; set; }
    public string En { get; set; }
    public string Id { get; set; }
}
