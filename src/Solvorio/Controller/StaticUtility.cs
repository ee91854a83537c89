/*
 * Gives gameplay one place to ask for input by merging InputManager's action state with Unity's
 * legacy Input buttons and axes. Each button query returns true when either source reports the
 * action. Movement reads the DPadController axis first and falls back to the Horizontal axis.
 * Gameplay layer numbers also live here.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

namespace Solvorio.Controller
{
	public class PlayerInput
	{
		/// <summary>
		/// Legacy Input button names per action; an action missing here throws when InputManager
		/// does not already report it.
		/// </summary>
		private static Dictionary<InputActions, string> keyboardInputs = new Dictionary<InputActions, string>()
		{
			{ InputActions.JUMP, "Jump" },
			{ InputActions.ATTACK, "Attack" },
			{ InputActions.SHOOT, "Shoot" },
            { InputActions.SWITCH, "Switch" },
		};

		private const string movementKey = "Horizontal";

		public static bool GetKeyDown(InputActions input)
		{
			if (InputManager.IsDown(input) ||
				Input.GetButtonDown(keyboardInputs[input]))
				return true;
			return false;
		}

		public static bool GetKey(InputActions input)
		{
			if (InputManager.IsHold(input) ||
				Input.GetButton(keyboardInputs[input]))

				return true;
			return false;
		}
		public static bool GetKeyUp(InputActions input)
		{
			if (InputManager.IsUp(input) ||
				Input.GetButtonUp(keyboardInputs[input]))

				return true;
			return false;
		}

		public static float GetMovement()
		{
			if (DPadController.GetAxis() != 0)
			{
				return DPadController.GetAxis();
			}
			if (Input.GetAxis(movementKey) != 0)
			{
				return Input.GetAxis(movementKey);
			}
			return 0;
		}
	}
}

namespace Solvorio.Gameplay
{
	public class LayerList
	{
		public const int Environment = 10;
		public const int Passthrough = 13;
		public const int GlobalAttack = 18;
	}
}
