using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The UI's window stack and back button. A window shown goes on top of the stack and leaves it when
/// closed; the back button closes the top window, or runs defaultBack when none is open. It does
/// nothing while a loading screen or a dialog holds the screen (enableBackButton false).
/// </summary>
public class UIController : MonoBehaviour
{
	public static bool enableBackButton = true;

	public static Action defaultBack;

	static readonly Dictionary<int, BaseUIDialogWindow> windows = new Dictionary<int, BaseUIDialogWindow>();
	static readonly List<BaseUIDialogWindow> stack = new List<BaseUIDialogWindow>();

	void Update()
	{
		if (enableBackButton && Input.GetKeyDown(KeyCode.Escape))
		{
			// Windows of a scene that was left are gone from the stack.
			stack.RemoveAll(window => window == null);
			if (stack.Count > 0)
				stack[stack.Count - 1].Close();
			else if (defaultBack != null)
				defaultBack();
		}
	}

	/// <summary>
	/// The window numbered windowType (a WindowType value) opens on top.
	/// </summary>
	public static void OpenWindow(int windowType)
	{
		windows[windowType].Show();
	}

	public static void CloseWindow(int windowType)
	{
		windows[windowType].Close();
	}

	/// <summary>
	/// Forgets the open windows, so that the back button no longer closes them.
	/// </summary>
	public static void ClearStack()
	{
		stack.Clear();
	}

	public static void Register(int windowType, BaseUIDialogWindow window)
	{
		windows[windowType] = window;
	}

	public static void SetShown(BaseUIDialogWindow window, bool shown)
	{
		stack.Remove(window);
		if (shown) stack.Add(window);
	}
}
