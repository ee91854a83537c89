/*
 * Turns pointer input on a UI panel into a floating on-screen stick and reports its offset as axis
 * values. A press moves the knob and its ring to the touch point, drags move the knob up to
 * movementRange from there, and release hides both and zeroes the offset. Each enabled instance
 * registers its reader on a shared static delegate, which GetAxis invokes.
 */
using System.Diagnostics;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Solvorio.Controller
{
    public class JoyStick : MonoBehaviour, IPointerDownHandler, IDragHandler, IPointerUpHandler
    {
        [SerializeField] RectTransform touchPanel;
        [SerializeField] RectTransform analog;
        [SerializeField] RectTransform analogCircle;

        delegate float JoyStickAxis(JoystickAxis key);
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        static JoyStickAxis axisHandlers;
        static event JoyStickAxis axisValue { add { axisHandlers += value; } remove { axisHandlers -= value; } }

        [SerializeField] float movementRange = 40f;

        [SerializeField] Vector2 startPos;
        [SerializeField] Vector2 newPos;


        void OnEnable()
        {
            axisValue += new JoyStickAxis(JoyStick_axisValue);
        }
        void OnDisable()
        {
            // Removing a fresh delegate works because delegates compare equal by target and
            // method.
            axisValue -= new JoyStickAxis(JoyStick_axisValue);
        }

        float JoyStick_axisValue(JoystickAxis key)
        {
            switch (key)
            {
                case JoystickAxis.Horizontal:
                    // The offset is clamped, so results lie in -1..1; with range 40, an x offset
                    // of 20 gives 0.5.
                    return newPos.x / movementRange;
                case JoystickAxis.Vertical:
                    return newPos.y / movementRange;
            }
            return 0;
        }


        public void OnPointerDown(PointerEventData data)
        {
            // Moving the panel to last sibling draws it above its siblings.
            touchPanel.SetAsLastSibling();
            RectTransformUtility.ScreenPointToLocalPointInRectangle(touchPanel, data.position, data.pressEventCamera, out startPos);
            analog.localPosition = startPos;
            analogCircle.localPosition = startPos;

            analog.gameObject.SetActive(true);
            analogCircle.gameObject.SetActive(true);

        }
        public void OnDrag(PointerEventData data)
        {
            Vector2 pos = Vector2.zero;

            // If the point cannot be mapped, the previous offset is kept.
            if (RectTransformUtility.ScreenPointToLocalPointInRectangle(touchPanel, data.position, data.pressEventCamera, out pos))
            {
                newPos = pos - startPos;  
                // A drag of (60, 80) has length 100 and is scaled to (24, 32).
                newPos = Vector2.ClampMagnitude(newPos, movementRange);
                analog.localPosition = startPos + newPos;
            }
        }

        public void OnPointerUp(PointerEventData data)
        {
            analog.gameObject.SetActive(false);
            analogCircle.gameObject.SetActive(false);
            newPos = Vector2.zero;
        }

        public static float GetAxis(JoystickAxis key)
        {
            // With several enabled instances, the multicast call returns the value of the last one
            // registered.
            if (axisHandlers != null)
                return axisHandlers(key);
            return 0;
        }
    }
}
