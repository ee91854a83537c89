/*
 * A touch d-pad button. While pressed, it sets DPadController's axis to its own direction and
 * raises its CanvasGroup alpha, then dims it on release or exit. With isActiveOnHold, a held
 * finger sliding onto it also selects it. Losing focus or pausing the app clears the axis so no
 * direction sticks.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Solvorio.Controller {

	public class DPadButton : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler, IPointerDownHandler, IPointerUpHandler  {

		[SerializeField] private CanvasGroup targetGraphic;
		[SerializeField] private bool isActiveOnHold;
		[SerializeField] private DPadAxis axis;
		/// <summary>
		/// Alphas for targetGraphic: active when pressed, inactive otherwise. A missing CanvasGroup
		/// only skips the dimming.
		/// </summary>
		[SerializeField] private float active = 1;
		[SerializeField] private float inactive = .3f;


		private void Awake() {
			UpdateButtonColor(inactive);
		}
		
		public void OnPointerEnter(PointerEventData eventData) {
			if (isActiveOnHold) { 
				DPadController.instance.setAxis = axis;
				UpdateButtonColor(active);
			}
		}

		public void OnPointerDown(PointerEventData eventData) {
			DPadController.instance.setAxis = axis;
			UpdateButtonColor(active);
		}


		public void OnPointerUp(PointerEventData eventData) {
			DPadController.instance.setAxis = DPadAxis.None;
			UpdateButtonColor(inactive);
		}

		/// <summary>
		/// Leaving the button clears the shared axis the same way a release does, so a finger
		/// sliding off stops movement.
		/// </summary>
		public void OnPointerExit(PointerEventData eventData) {
			DPadController.instance.setAxis = DPadAxis.None;
			UpdateButtonColor(inactive);
		}

		void UpdateButtonColor(float newAlpha) {
			if (targetGraphic != null) {
				targetGraphic.alpha = newAlpha;
			}
		}

		void OnApplicationFocus(bool hasFocus) {
            if (!hasFocus) {
                DPadController.instance.setAxis = DPadAxis.None;
				// Passing null is fine because OnPointerUp never reads eventData.
				OnPointerUp(null);
            }
        }

        void OnApplicationPause(bool pauseStatus) {
            if (pauseStatus) {
                OnPointerUp(null);
                DPadController.instance.setAxis = DPadAxis.None;
            }
        }
	}

	

}
