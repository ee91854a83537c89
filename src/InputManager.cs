/*
 * Maps each InputActions value to an on-screen ActionButton and offers static queries through a
 * singleton that is found lazily. Update keeps a running count of pressed buttons. After the start
 * event, NoInputCheck waits for more than four seconds with no button and no movement, then hands
 * over to InputCheck. InputCheck waits until the camera leaves the battle arena, shows the go
 * reminder until input arrives, hides it and restarts NoInputCheck. The finish event stops
 * whichever coroutine is current.
 */
using System;
using System.Collections.Generic;
using Solvorio.Controller;
using MovementEffects;
using UnityEngine;

/// <summary>
/// One inspector entry that pairs an action with its button.
/// </summary>
[System.Serializable]
public class ButtonCode {
    public InputActions inputCode;
    public ActionButton button;
}

public class InputManager : MonoBehaviour {

    private static InputManager _instance;

    [SerializeField] private ButtonCode[] buttons;
    private Dictionary<InputActions, ActionButton> inputs;

    private CoroutineHandle currentCoroutine;
    private int activeButton;

    /// <summary>
    /// Reused by the loops below; Dictionary's enumerator is a struct, so iterating this way does
    /// not allocate.
    /// </summary>
    Dictionary<InputActions, ActionButton>.Enumerator inputIterator = default(Dictionary<InputActions, ActionButton>.Enumerator);

    /// <summary>
    /// Returns the instance set in Awake, or searches the scene if Awake has not run yet.
    /// </summary>
    public static InputManager instance {
        get {
            if (_instance == null) {
                _instance = FindObjectOfType<InputManager>();
            }
            return _instance;
        }
    }
    
    void Awake() {
        _instance = this;
        inputs = new Dictionary<InputActions, ActionButton>();
        for (int i = 0; i < buttons.Length; i++) {
            // Dictionary.Add throws on a repeated inputCode, so each action may appear only once
            // in buttons.
            inputs.Add(buttons[i].inputCode, buttons[i].button);
        }
    }

    public void ForceRelease() {
        inputIterator = inputs.GetEnumerator();
        while(inputIterator.MoveNext()) {
           inputIterator.Current.Value.ForceRelease();
        }

        // Also clears the d-pad, so no direction stays held after the buttons are released.
        DPadController.instance.setAxis = DPadAxis.None;
    }

    private void OnEnable() {
        GameplayEventsManager.OnStartEndE += OnStartEnd;
        GameplayEventsManager.OnFinishE += OnFinish;
    }

    private void OnDisable() {
        GameplayEventsManager.OnStartEndE -= OnStartEnd;
        GameplayEventsManager.OnFinishE -= OnFinish;
    }

    private void OnStartEnd() {
        currentCoroutine = Timing.RunCoroutine(NoInputCheck());
    }

    private void OnFinish() {
        // Each coroutine stores its successor in currentCoroutine, so killing the latest handle
        // stops the chain.
        Timing.KillCoroutines(currentCoroutine);
    }

    IEnumerator<float> InputCheck() {
        // Waits while the camera reports being on the battle arena. If the camera controller is
        // missing, it ends without showing the reminder.
        while (MainCameraController.Instance == null || MainCameraController.Instance.isOnBattleArena) {
            if (MainCameraController.Instance == null) {
                yield break;
            }

            yield return Timing.DeltaTime;
        }

        GameplayEventsManager.OnShowGoReminder();
        while (activeButton == 0 && PlayerInput.GetMovement() == 0) {
            yield return Timing.DeltaTime;
        }
        GameplayEventsManager.OnHideGoReminder();
        currentCoroutine = Timing.RunCoroutine(NoInputCheck());
    }

    IEnumerator<float> NoInputCheck() {
        float currentTime = 0;
        while (activeButton == 0 && PlayerInput.GetMovement() == 0) {
            currentTime += Time.deltaTime;
    
            // Frame time accumulates only while there is no input; any input leaves the loop, and
            // the restart below begins again from zero.
            if (currentTime > 4f) {
                currentCoroutine = Timing.RunCoroutine(InputCheck());
                yield break;
            } else {
                yield return Timing.DeltaTime;
            }
        }
        
        // After input, the idle check restarts one frame later with a fresh timer.
        yield return Timing.DeltaTime;
        currentCoroutine = Timing.RunCoroutine(NoInputCheck());
    }


    private void Update() {
        inputIterator = inputs.GetEnumerator();
        while(inputIterator.MoveNext()) {
                var item = inputIterator.Current;
                // Each press adds one and each release removes one, so activeButton stays nonzero
                // while any button is held.
                if (item.Value.IsDown) {
                    activeButton++;
                } else if (inputIterator.Current.Value.IsUp) {
                    activeButton--;
                }
        }
    }


    #region STATIC METHOD

    /// <summary>
    /// These index the dictionary directly, so an action with no button throws
    /// KeyNotFoundException; only ToggleBtn catches this.
    /// </summary>
    public static bool IsDown(InputActions action) {
        return instance.inputs[action].IsDown;
    }

    public static bool IsHold(InputActions action) {
        return instance.inputs[action].IsHold;
    }

    public static bool IsUp(InputActions action) {
        return instance.inputs[action].IsUp;
    }

    public static void ToggleBtn(InputActions action, bool isActive) {
        try {
            instance.inputs[action].gameObject.SetActive(isActive);
        } catch (Exception) {
            Debug.LogError(action.ToString() + " is not found");
        }
    }
    #endregion
}
