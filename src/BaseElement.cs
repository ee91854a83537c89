using UnityEngine;

/// <summary>
/// One row of a list that ListGenerator fills: it shows the data it is given.
/// </summary>
public abstract class BaseElement : MonoBehaviour {
  public abstract void Init<T>(T data);
}
