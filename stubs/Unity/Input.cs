// Stand-in for the Input System package (UnityEngine.InputSystem and its UI namespace): the
// callback context and value that actions hand to scripts, and the mouse position.
namespace UnityEngine.InputSystem
{
    public enum InputActionPhase
    {
        Disabled,
        Waiting,
        Started,
        Performed,
        Canceled,
    }

    public class InputAction
    {
        public struct CallbackContext
        {
            private readonly object value;

            // Host-made: the action's value and phase.
            public CallbackContext(object value, InputActionPhase phase)
            {
                this.value = value;
                this.phase = phase;
            }

            public InputActionPhase phase { get; }

            public bool started => phase == InputActionPhase.Started;

            public bool performed => phase == InputActionPhase.Performed;

            public bool canceled => phase == InputActionPhase.Canceled;

            public TValue ReadValue<TValue>() where TValue : struct => value is TValue v ? v : default;
        }
    }

    public class InputValue
    {
        private readonly object value;

        // Host-made: the value that PlayerInput sends with an action message.
        public InputValue(object value)
        {
            this.value = value;
        }

        public TValue Get<TValue>() where TValue : struct => value is TValue v ? v : default;
    }

    public class Vector2Control
    {
        internal Vector2 value;

        public Vector2 ReadValue() => value;
    }

    public class Mouse
    {
        public static Mouse current { get; internal set; } = new Mouse();

        public Vector2Control position { get; } = new Vector2Control();

        // Host-only: moves the pointer.
        public void SetPosition(Vector2 pointer) => position.value = pointer;
    }
}

namespace UnityEngine.InputSystem.UI
{
    // The UI input module; ItemData imports this namespace and calls nothing in it.
    public class InputSystemUIInputModule : Behaviour
    {
    }
}
