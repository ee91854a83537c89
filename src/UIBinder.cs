/*
 * Base for views bound to one UIContext key. Enabling registers for changes and binds at once, and
 * each change calls Bind again until disabled. Subclasses supply Bind.
 */
using UnityEngine;

public abstract class UIBinder : MonoBehaviour
{
    [SerializeField]
    protected string key;

    void OnEnable()
    {
        UIContext.Register(key, OnChange);
        Bind();
    }

    void OnDisable()
    {
        UIContext.UnRegister(key, OnChange);
    }

    protected void OnChange(object value)
    {
        Bind();
    }

    public abstract void Bind();
}
