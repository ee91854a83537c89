/*
 * Checks that on-screen buttons, keyboard input and the touch D-pad all feed PlayerInput, and that
 * focus loss or a forced release drops held touch input. Also checks that the joystick reports a
 * normalized drag and that the HUD's go reminder follows idle time. A held touch overrides the
 * keyboard axis and hands control back to it once released.
 */
using Solvorio.Controller;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

public class InputTests : World
{
    [Fact]
    public void ButtonsKeysAndTheDPadFeedThePlayerInputUntilReleased()
    {
        var (buttons, left, right) = UnitBuilder.Controls();
        Engine.Step();
        buttons[InputActions.ATTACK].OnPointerDown(null);
        // A press reads as GetKeyDown only in its own frame; after a step it reads as GetKey, and
        // the release reads as GetKeyUp.
        Assert.True(PlayerInput.GetKeyDown(InputActions.ATTACK));
        Engine.Step();
        Assert.False(PlayerInput.GetKeyDown(InputActions.ATTACK));
        Assert.True(PlayerInput.GetKey(InputActions.ATTACK));
        buttons[InputActions.ATTACK].OnPointerUp(null);
        Assert.True(PlayerInput.GetKeyUp(InputActions.ATTACK));
        Input.SetButton("Jump", true);
        Assert.True(PlayerInput.GetKeyDown(InputActions.JUMP));

        Input.SetAxis("Horizontal", 0.5f);
        Assert.Equal(0.5f, PlayerInput.GetMovement());
        left.OnPointerDown(null);
        // A held D-pad side overrides the 0.5 keyboard axis with -1 or 1 and lights its button;
        // sliding from left to right switches the value to 1.
        Assert.Equal(-1, PlayerInput.GetMovement());
        Assert.Equal(1, left.GetComponent<CanvasGroup>().alpha);
        left.OnPointerExit(null);
        right.OnPointerEnter(null);
        Assert.Equal(1, PlayerInput.GetMovement());
        // Losing focus drops the held side, giving back the keyboard's 0.5 and dimming the button
        // to 0.3.
        Engine.SendMessageTo(right, "OnApplicationFocus", false);
        Assert.Equal(0.5f, PlayerInput.GetMovement());
        Assert.Equal(0.3f, right.GetComponent<CanvasGroup>().alpha);

        Engine.Step();
        buttons[InputActions.SHOOT].OnPointerDown(null);
        right.OnPointerDown(null);
        // ForceRelease ends the held button and D-pad side: shoot reads as released and movement
        // falls back to the axis.
        InputManager.instance.ForceRelease();
        Assert.True(PlayerInput.GetKeyUp(InputActions.SHOOT));
        Assert.False(PlayerInput.GetKey(InputActions.SHOOT));
        Assert.Equal(0.5f, PlayerInput.GetMovement());
    }

    [Fact]
    public void ToggleBtnHidesAnActionsButtonAndLogsAnUnmappedAction()
    {
        var (buttons, _, _) = UnitBuilder.Controls();
        Engine.Step();
        InputManager.ToggleBtn(InputActions.SHOOT, false);
        Assert.False(buttons[InputActions.SHOOT].gameObject.activeSelf);
        InputManager.ToggleBtn(InputActions.NONE, false);
        Assert.Contains("[Error] NONE is not found", Engine.Logs);
    }

    [Fact]
    public void TheJoyStickFollowsADragWithinItsRange()
    {
        var stick = UnitBuilder.Stick();
        var knob = stick.transform.GetChild(0);
        Engine.Step();

        stick.OnPointerDown(new PointerEventData { position = new Vector2(100, 100) });
        stick.OnDrag(new PointerEventData { position = new Vector2(130, 60) });
        // The drag is (30, -40), which is 50 long, so the axes are 0.6 and -0.8; the knob is
        // expected at (24, -32) from the press point, 40 along the same line.
        Assert.Equal(0.6f, JoyStick.GetAxis(JoystickAxis.Horizontal), 3);
        Assert.Equal(-0.8f, JoyStick.GetAxis(JoystickAxis.Vertical), 3);
        Assert.True(knob.localPosition == new Vector3(124, 68, 0));
        stick.OnPointerUp(null);
        Assert.False(knob.gameObject.activeSelf);
        Assert.Equal(0, JoyStick.GetAxis(JoystickAxis.Horizontal));
    }

    [Fact]
    public void TheHudsGoReminderShowsAfterFourIdleSecondsOffTheArenaAndHidesOnADPadTouch()
    {
        UnitBuilder.Level("1-1");
        var (buttons, left, right) = UnitBuilder.Controls();
        var hud = new GameObject("HUD").AddComponent<HUDManager>();
        Engine.Wire(hud, "intels", new IntelIcon[0]);
        var reminder = UnitBuilder.Part(hud, "goReminder", false);
        Engine.Step();
        MainCameraController.Instance.isOnBattleArena = true;
        GameplayEventsManager.OnStartEnd();
        InputManager.instance.ForceRelease();

        // Six idle seconds on the arena show nothing; off the arena the reminder appears on the
        // next step, and a D-pad touch hides it. After release, 3.9 s stays under four, and
        // OnFinish keeps the reminder hidden through the next 5 s.
        Engine.Run(6f);
        Assert.False(reminder.activeSelf);
        MainCameraController.Instance.isOnBattleArena = false;
        Engine.Step();
        Assert.True(reminder.activeSelf);
        left.OnPointerDown(null);
        Engine.Step();
        Assert.False(reminder.activeSelf);
        left.OnPointerUp(null);
        Engine.Run(3.9f);
        GameplayEventsManager.OnFinish();
        Engine.Run(5f);
        Assert.False(reminder.activeSelf);
    }
}
