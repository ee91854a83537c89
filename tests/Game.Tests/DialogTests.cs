/*
 * A single test drives DialogController and DialogManager through a boss scene. It advances the
 * intro lines one tap at a time, skips the outro, and plays narration without a name plate. It
 * also checks portrait slots for changing lineups and a dialog file that is read late. Every
 * DialogManager field is wired by name with Engine.Wire, and each portrait is named after its
 * DialogCharacter value. Asserts read the UI texts, the portrait colours and the active flags
 * after each step.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class DialogTests : World
{
    [Fact]
    public void TheBossScenePlaysItsLinesPerTapTheOutroSkipsAndNarrationHasNoName()
    {
        FirstScene.Build();
        Engine.Run(1);
        SceneManager.LoadScene("Chapter_1_Boss");
        var manager = new GameObject("Dialog").AddComponent<DialogManager>();
        var content = UnitBuilder.Part(manager, "content");
        var namePlate = UnitBuilder.Part(manager, "nameGameObject");
        var speaker = UnitBuilder.Part<Text>(manager, "dialogName");
        var line = UnitBuilder.Part<Text>(manager, "dialogText");
        // Each slot is named after its field, so the lineup checks below can find the two-slot or
        // three-slot set by name.
        foreach (var (field, n) in new[] { ("twoTransform", 2), ("threeTransform", 3) })
            Engine.Wire(manager, field, Enumerable.Range(0, n).Select(i => UnitBuilder.Child(content, field, Vector3.zero).transform).ToArray());
        Engine.Wire(manager, "backImage", new[] { UnitBuilder.Child(content, "Back", Vector3.zero) });
        // The portraits are built in enum order, so portraits[(int)c] is character c.
        var portraits = Enumerable.Range(0, (int)DialogCharacter.Count).Select(i => UnitBuilder.Child(content, ((DialogCharacter)i).ToString(), Vector3.zero).AddComponent<Image>()).ToArray();
        Engine.Wire(manager, "charGameObject", portraits.Select(p => p.gameObject).ToArray());
        Engine.Wire(manager, "charTransform", portraits.Select(p => p.transform).ToArray());
        Engine.Wire(manager, "charImage", portraits);
        Engine.Step();
        // The language is set before the dialog starts, so the intro text comes out in its Id
        // form.
        PlayerPrefs.SetString("Language", "Id");

        // IsDialog(true) starts the scene's intro and returns true at once; the first line shows
        // after the next step.
        Assert.True(DialogController.Instance.IsDialog(true));
        Engine.Step();
        // While the dialog runs, the back button is disabled.
        Assert.Equal((true, false, "Rio Rampage", "Chapter_1_Boss_Intro_1 (Id)"), (content.activeSelf, UIController.enableBackButton, speaker.text, line.text));
        // The portrait of the character not speaking is greyed, and the speaking one is white.
        Assert.Equal((Color.gray, Color.white), (portraits[(int)DialogCharacter.Solvorio].color, portraits[(int)DialogCharacter.Boss1].color));
        Assert.Equal(new[] { "Solvorio", "Boss1" }, portraits.Where(p => p.gameObject.activeSelf).Select(p => p.name));
        manager.Hit();
        Engine.Step();
        Assert.Equal(("Solvorio", "Chapter_1_Boss_Intro_2 (Id)", true), (speaker.text, line.text, DialogController.Instance.IsDialog()));
        manager.Hit();
        Engine.Step();
        // After the last intro line the content hides, the dialog ends and the back button is
        // enabled again.
        Assert.Equal((false, false, true), (content.activeSelf, DialogController.Instance.IsDialog(), UIController.enableBackButton));

        PlayerPrefs.SetString("Language", "En");
        // IsDialog(false) plays the outro, and with En the text is the bare line key. The outro
        // shows three characters.
        DialogController.Instance.IsDialog(false);
        Engine.Step();
        Assert.Equal("Chapter_1_Boss_Outro_1", line.text);
        Assert.Equal(new[] { "Solvorio", "Boss1", "Kids" }, portraits.Where(p => p.gameObject.activeSelf).Select(p => p.name));
        new GameObject("Skip").AddComponent<ButtonSkip>().Skip();
        Engine.Step();
        Assert.False(content.activeSelf);

        DialogController.Instance.IntroDialog();
        Engine.Step();
        // Narration hides the name plate.
        Assert.Equal((false, "Prologue_1"), (namePlate.activeSelf, line.text));
        DialogController.Instance.SkipDialog();
        Engine.Step();

        // A lineup of three, then two, a swap, a slot left empty and its character back.
        foreach (var lineup in new[] { "Solvorio Boss1 Kids", "Solvorio Boss1", "Boss1 Solvorio", "None Solvorio", "Boss1 Solvorio" })
        {
            var names = lineup.Split(' ');
            // Portraits follow the order of the names. Two names use twoTransform and otherwise
            // threeTransform, and "None" leaves its slot empty.
            manager.NewDialog(new DialogData("", "Prologue", 0, 0, names.ToList(), 1, "", ""));
            Assert.Equal(names.Where(n => n != "None").OrderBy(n => n), portraits.Where(p => p.gameObject.activeSelf).Select(p => p.name).OrderBy(n => n));
            var slots = content.GetComponentsInChildren<Transform>(true).Where(t => t.name == (names.Length == 2 ? "twoTransform" : "threeTransform")).ToList();
            // Each active portrait's slot index must equal its name's position in the lineup.
            Assert.All(portraits.Where(p => p.gameObject.activeSelf), p => Assert.Equal(Array.IndexOf(names, p.name), slots.IndexOf(p.transform.parent)));
        }

        // Lines asked for before the file is read show once it is; a trigger with no lines ends at once.
        var late = new GameObject("Late").AddComponent<DialogController>();
        // A new controller gets one entry with no characters and ActiveCharacter -1.
        late.dialogText = new TextAsset("[{\"Trigger\":\"Prologue\",\"Character\":[],\"ActiveCharacter\":-1,\"En\":\"Hi\"}]");
        Engine.Step();
        late.IntroDialog();
        Engine.Run(0.1f);
        Assert.Equal((true, "Hi"), (late.IsDialog(), line.text));
        late.Hit();
        Engine.Step();
        Assert.True(late.IsDialog(true));
        Engine.Step();
        Assert.Equal((false, false, true), (late.IsDialog(), content.activeSelf, UIController.enableBackButton));
        SceneManager.LoadScene("1-1");
        // After loading a scene other than the boss one, IsDialog(true) starts nothing and returns
        // false.
        Assert.False(DialogController.Instance.IsDialog(true));
    }
}
