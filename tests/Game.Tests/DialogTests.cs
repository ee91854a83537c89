using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class DialogTests : World
{
    DialogManager manager;
    GameObject content, namePlate;
    Text speaker, line;
    Image[] portraits;

    /// <summary>The game booted (the dialog asset parsed), then the scene's dialog canvas.</summary>
    void Scene(string name)
    {
        FirstScene.Build();
        Engine.Run(1);
        SceneManager.LoadScene(name);
        manager = new GameObject("Dialog").AddComponent<DialogManager>();
        content = UnitBuilder.Part(manager, "content");
        namePlate = UnitBuilder.Part(manager, "nameGameObject");
        speaker = UnitBuilder.Part<Text>(manager, "dialogName");
        line = UnitBuilder.Part<Text>(manager, "dialogText");
        UnitBuilder.Part(manager, "skip");
        Engine.Wire(manager, "twoTransform", Enumerable.Range(0, 2).Select(i => UnitBuilder.Child(content, "Two", Vector3.zero).transform).ToArray());
        Engine.Wire(manager, "threeTransform", Enumerable.Range(0, 3).Select(i => UnitBuilder.Child(content, "Three", Vector3.zero).transform).ToArray());
        Engine.Wire(manager, "backImage", Enumerable.Range(0, 3).Select(i => UnitBuilder.Child(content, "Back", Vector3.zero)).ToArray());
        portraits = Enumerable.Range(0, (int)DialogCharacter.Count).Select(i => UnitBuilder.Child(content, ((DialogCharacter)i).ToString(), Vector3.zero).AddComponent<Image>()).ToArray();
        Engine.Wire(manager, "charGameObject", portraits.Select(p => p.gameObject).ToArray());
        Engine.Wire(manager, "charTransform", portraits.Select(p => p.transform).ToArray());
        Engine.Wire(manager, "charImage", portraits);
        Engine.Step();
    }

    [Fact]
    public void TheBossIntroPlaysALinePerTapWithTheSpeakerLit()
    {
        Scene("Chapter_1_Boss");
        PlayerPrefs.SetString("Language", "Id");

        Assert.True(DialogController.Instance.IsDialog(true));
        Engine.Step();
        Assert.True(content.activeSelf);
        Assert.False(UIController.enableBackButton);
        Assert.Equal(("Rio Rampage", "Kamu sampai sejauh ini?"), (speaker.text, line.text));
        Assert.Equal((Color.gray, Color.white), (portraits[(int)DialogCharacter.Solvorio].color, portraits[(int)DialogCharacter.Boss1].color));
        Assert.Equal(new[] { "Solvorio", "Boss1" }, portraits.Where(p => p.gameObject.activeSelf).Select(p => p.name));

        manager.Hit();
        Engine.Step();
        Assert.Equal(("Solvorio", "Di mana anak-anak?"), (speaker.text, line.text));
        Assert.True(DialogController.Instance.IsDialog());
        manager.Hit();
        Engine.Step();
        Assert.False(content.activeSelf);
        Assert.False(DialogController.Instance.IsDialog());
        Assert.True(UIController.enableBackButton);
    }

    [Fact]
    public void TheOutroCanBeSkippedTheProloguesNarrationHasNoNameAndOtherScenesHaveNoDialog()
    {
        Scene("Chapter_1_Boss");
        Assert.True(DialogController.Instance.IsDialog(false));
        Engine.Step();
        Assert.Equal("This is not over.", line.text);
        Assert.Equal(new[] { "Solvorio", "Boss1", "Kids" }, portraits.Where(p => p.gameObject.activeSelf).Select(p => p.name));
        new GameObject("Skip").AddComponent<ButtonSkip>().Skip();
        Engine.Step();
        Assert.False(content.activeSelf);

        DialogController.Instance.IntroDialog();
        Engine.Step();
        Assert.False(namePlate.activeSelf);
        Assert.Equal("The city has fallen to the gangs.", line.text);
        DialogController.Instance.SkipDialog();
        Engine.Step();

        SceneManager.LoadScene("1-1");
        Assert.False(DialogController.Instance.IsDialog(true));
    }
}
