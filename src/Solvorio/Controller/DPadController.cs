/*
 * Holds the d-pad direction set by the buttons and turns it into an axis value of -1, 0 or 1. The
 * enabled instance adds its reader to a static event, so GetAxis returns 0 while no instance is
 * enabled.
 */
using UnityEngine;

namespace Solvorio.Controller {
	public class DPadController : MonoBehaviour {

		private delegate float DPadAxisD();

		private static DPadController _instance;
		[SerializeField] private DPadAxis curAxis = DPadAxis.None;
		
		public static DPadController instance {
			get {
				// Only logs when the instance is missing; callers still get null back.
				if (_instance == null)
					Debug.LogError("Create DPadController");

				return _instance;
			}
		}

		/// <summary>
		/// Write-only; the value is read back only through GetAxis.
		/// </summary>
		public DPadAxis setAxis {
			set {
				curAxis = value;
			}
		}

		void Awake() {
			_instance = this;
		}

		private static event DPadAxisD axisDPadE;
		private void OnEnable() {
			axisDPadE += DPadAxisValue;
		}
		private void OnDisable() {
			axisDPadE -= DPadAxisValue;
		}

		float DPadAxisValue() {
			switch(curAxis) {
				case DPadAxis.Left: return -1;
				case DPadAxis.Right: return 1;
				// Any direction other than Left or Right reads as 0.
				default: return 0;
			}
		}

		public static float GetAxis() {
			if (axisDPadE != null) {
				return axisDPadE();
			}

			return 0f;
		}
	}
}
