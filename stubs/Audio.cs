// Stand-in for UnityEngine's AudioClip, AudioSource, AudioListener and MeshRenderer, and for the
// Animator pieces that src/'s state behaviours compile against: nothing is heard or drawn. An
// AudioSource remembers what it last played so the host can show it.
using System;

namespace UnityEngine
{
    public sealed class AudioClip : Object
    {
        public float length { get; private set; }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            return new AudioClip { name = name, length = (float)lengthSamples / frequency };
        }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop;

        /// <summary>Stand-in only: the clip of the last Play and the last one-shot.</summary>
        [NonSerialized] public AudioClip lastPlayed;
        [NonSerialized] public AudioClip lastOneShot;

        public void Play() { lastPlayed = clip; }
        public void PlayOneShot(AudioClip oneShot) { lastOneShot = oneShot; }
    }

    public static class AudioListener
    {
        public static float volume = 1f;
    }

    public class Renderer : Component
    {
        public bool enabled = true;
    }

    public class MeshRenderer : Renderer { }

    public class Animator : Behaviour
    {
        public void Play(string stateName) { }
    }

    public struct AnimatorStateInfo { }

    public abstract class StateMachineBehaviour : ScriptableObject
    {
        public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
    }

    /// <summary>Unity's own component type, looked up by the cache-only state behaviours.</summary>
    public class CharacterController : Component { }
}
