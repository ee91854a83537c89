using UnityEngine;
using UnityEngine.EventSystems;

namespace Solvorio.Controller {

	/// <summary>
	/// An on-screen action button that InputManager maps to an input action. A press or a release
	/// is seen for one frame (IsDown / IsUp); IsHold lasts from the press to the release.
	/// </summary>
	public class ActionButton : MonoBehaviour, IPointerDownHandler, IPointerUpHandler {

		public bool IsDown { get; private set; }
		public bool IsHold { get; private set; }
		public bool IsUp { get; private set; }

		public void OnPointerDown(PointerEventData eventData) {
			IsDown = IsHold = true;
		}

		public void OnPointerUp(PointerEventData eventData) {
			ForceRelease();
		}

		/// <summary>
		/// A held button ends with a release frame, so InputManager counts it as let go.
		/// </summary>
		public void ForceRelease() {
			if (IsHold) {
				IsHold = false;
				IsUp = true;
			}
		}

		void LateUpdate() {
			IsDown = IsUp = false;
		}
	}
}
