// Stand-in for Unity's built-in components that src uses: Animator, audio, Camera, renderers,
// ParticleSystem, Canvas, CanvasGroup and the canvas raycast helpers. Nothing renders, plays or animates.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        private readonly Dictionary<string, object> parameters = new Dictionary<string, object>();
        private readonly Dictionary<int, AnimatorStateInfo> states = new Dictionary<int, AnimatorStateInfo>();

        public void SetBool(string name, bool value) => parameters[name] = value;

        public bool GetBool(string name) => parameters.TryGetValue(name, out object v) && v is bool b && b;

        public void SetFloat(string name, float value) => parameters[name] = value;

        public float GetFloat(string name) => parameters.TryGetValue(name, out object v) && v is float f ? f : 0f;

        // A trigger reads as a bool that stays set until reset.
        public void SetTrigger(string name) => parameters[name] = true;

        public void ResetTrigger(string name) => parameters[name] = false;

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
            => states.TryGetValue(layerIndex, out AnimatorStateInfo s) ? s : new AnimatorStateInfo(null, null);

        // Host-only: the state that the host's animation playback is in on a layer.
        public void SetState(int layerIndex, string stateName, string tag = null) => states[layerIndex] = new AnimatorStateInfo(stateName, tag);
    }

    public struct AnimatorStateInfo
    {
        private readonly string stateName, stateTag;

        internal AnimatorStateInfo(string name, string tag)
        {
            stateName = name;
            stateTag = tag;
        }

        public bool IsName(string name) => stateName == name;

        public bool IsTag(string tag) => stateTag == tag;
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        public bool loop;
        public bool playOnAwake = true;
        public float spatialBlend;
        public float minDistance = 1f;
        public float maxDistance = 500f;

        // Host-visible: every clip started on this source, in order.
        public readonly List<AudioClip> played = new List<AudioClip>();

        private bool playing;
        private float endsAt;

        // A looping source plays until stopped or paused; another stops once its clip has played through.
        public bool isPlaying => playing && (loop || Time.time < endsAt);

        public void Play()
        {
            playing = clip != null;
            if (clip == null) return;
            played.Add(clip);
            endsAt = Time.time + clip.length;
        }

        public void Stop() => playing = false;

        public void Pause() => playing = false;

        public void PlayOneShot(AudioClip oneShot)
        {
            if (oneShot != null) played.Add(oneShot);
        }
    }

    public class AudioListener : Behaviour
    {
    }

    public class Camera : Behaviour
    {
        public Rect rect = new Rect(0f, 0f, 1f, 1f);
        public float fieldOfView = 60f;

        // A ray from the camera through that pixel of its viewport (the screen times rect).
        public Ray ScreenPointToRay(Vector3 pos)
        {
            float w = rect.width * Screen.width, h = rect.height * Screen.height;
            float nx = (pos.x - rect.x * Screen.width) / w * 2f - 1f, ny = (pos.y - rect.y * Screen.height) / h * 2f - 1f;
            float tan = Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
            return new Ray(transform.position, transform.rotation * new Vector3(nx * tan * w / h, ny * tan, 1f));
        }
    }

    public class Renderer : Component
    {
        public bool enabled = true;
    }

    public class MeshRenderer : Renderer
    {
    }

    public class SkinnedMeshRenderer : Renderer
    {
    }

    public class ParticleSystem : Component
    {
    }

    [RequireComponent(typeof(RectTransform))]
    public class Canvas : Behaviour
    {
    }

    public class CanvasGroup : Behaviour
    {
        public float alpha = 1f;
        public bool blocksRaycasts = true;
    }

    public interface ICanvasRaycastFilter
    {
        bool IsRaycastLocationValid(Vector2 sp, Camera eventCamera);
    }

    public static class RectTransformUtility
    {
        // An overlay canvas (null camera): the point relative to the rect's position.
        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
        {
            localPoint = screenPoint - (Vector2)rect.position;
            return true;
        }
    }
}
