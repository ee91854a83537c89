using UnityEngine.UI;

/// <summary>
/// Shows the value stored under key on the Text beside it.
/// </summary>
public class TextBinder : UIBinder
{
    public override void Bind()
    {
        GetComponent<Text>().text = UIContext.Get<object>(key).ToString();
    }
}
