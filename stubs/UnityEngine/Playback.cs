// A stand-in for the Unity engine (not Unity itself): sound, animation and particle components.
// They keep state only, so that runs can read what the scripts asked for.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Audio, legacy animation, animator, particle, mixer and video components only record what
    /// scripts ask for, and their timing comes from Time. AudioSource and Animation work out
    /// isPlaying from clip lengths and start times, and Animation starts a queued clip in Advance
    /// once nothing is running. Animator behaviours and VideoPlayer events run only when the host
    /// calls Tick or EnterStateMachine.
    /// </summary>
    public enum WrapMode { Default = 0, Once = 1, Loop = 2, PingPong = 4, ClampForever = 8 }

    public enum QueueMode { CompleteOthers = 0, PlayNow = 4 }

    public enum PlayMode { StopSameLayer = 0, StopAll = 4 }

    public class AudioClip : Object
    {
        internal float clipLength = 1f;
        public float length { get { return clipLength; } }
    }

    public static class AudioListener
    {
        public static float volume { get; set; } = 1;
    }

    public class AudioSource : Behaviour
    {
        float playingUntil = -1;

        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1;
        public float pitch { get; set; } = 1;
        public bool mute { get; set; }
        public bool loop { get; set; }
        public float spatialBlend { get; set; }
        public bool ignoreListenerVolume { get; set; }
        /// <summary>How many times Play or PlayOneShot was called, and the last clip played.</summary>
        public int playCount { get; private set; }
        public AudioClip lastPlayed { get; private set; }

        public bool isPlaying
        {
            // Playing time is the clip length whatever the pitch, unlike Unity, where pitch
            // changes playback speed.
            get { return playingUntil >= 0 && (loop || Time.unscaledTime < playingUntil); }
        }

        public void Play()
        {
            playCount++;
            lastPlayed = clip;
            playingUntil = Time.unscaledTime + (clip != null ? clip.length : 0);
        }

        /// <summary>
        /// The delay is ignored and the clip starts at once, unlike Unity.
        /// </summary>
        public void Play(ulong delay) { Play(); }

        public void PlayOneShot(AudioClip oneShot) { PlayOneShot(oneShot, 1); }

        public void PlayOneShot(AudioClip oneShot, float volumeScale)
        {
            playCount++;
            lastPlayed = oneShot;
            float until = Time.unscaledTime + (oneShot != null ? oneShot.length : 0);
            if (!isPlaying || until > playingUntil) playingUntil = until;
        }

        public void Stop() { playingUntil = -1; }
    }

    public class AnimationClip : Object
    {
        internal float clipLength = 1f;
        public float length { get { return clipLength; } }
        public WrapMode wrapMode { get; set; }
    }

    public class AnimationState
    {
        internal AnimationClip clip;
        internal float startedAt = -1;
        public string name { get; internal set; }
        public float length { get { return clip != null ? clip.length : 0; } }
        public float speed { get; set; } = 1;
        public float time { get; set; }
    }

    public class Animation : Behaviour
    {
        readonly List<AnimationState> states = new List<AnimationState>();
        AnimationClip defaultClip;
        readonly Queue<string> queued = new Queue<string>();

        public AnimationClip clip { get { return defaultClip; } set { defaultClip = value; if (value != null && this[value.name] == null) AddClip(value, value.name); } }
        public WrapMode wrapMode { get; set; }
        /// <summary>The name of the clip last played.</summary>
        public string lastPlayed { get; private set; }

        public AnimationState this[string name] { get { return states.FirstOrDefault(s => s.name == name); } }

        public void AddClip(AnimationClip newClip, string newName)
        {
            AnimationState existing = this[newName];
            if (existing != null) { existing.clip = newClip; return; }
            states.Add(new AnimationState { clip = newClip, name = newName });
        }

        public int GetClipCount() { return states.Count; }

        static float Duration(AnimationState s) { return s.speed == 0 ? float.PositiveInfinity : s.clip.length / System.Math.Abs(s.speed); }

        bool Running(AnimationState s) { return s.startedAt >= 0 && Time.time - s.startedAt < Duration(s); }

        public bool isPlaying
        {
            get
            {
                if (!enabled) return false;
                Advance();
                return states.Any(Running);
            }
        }

        public bool IsPlaying(string name)
        {
            Advance();
            AnimationState s = this[name];
            return s != null && Running(s);
        }

        void Advance()
        {
            while (queued.Count > 0 && !states.Any(Running)) Start(this[queued.Dequeue()]);
        }

        void Start(AnimationState s)
        {
            if (s == null) return;
            // Starting any state stops all others, so Blend and Play with StopSameLayer also stop
            // other clips, unlike Unity, where Blend leaves them playing.
            foreach (AnimationState other in states) other.startedAt = -1;
            s.startedAt = Time.time - s.time;
            s.time = 0;
            lastPlayed = s.name;
        }

        public bool Play()
        {
            if (defaultClip == null) return false;
            Start(this[defaultClip.name]);
            return true;
        }

        public bool Play(string animation)
        {
            AnimationState s = this[animation];
            if (s == null) { Debug.LogWarning("The animation state " + animation + " could not be played because it couldn't be found!"); return false; }
            queued.Clear();
            Start(s);
            return true;
        }

        public bool Play(PlayMode mode) { return Play(); }

        public bool Play(string animation, PlayMode mode) { return Play(animation); }

        public AnimationState PlayQueued(string animation) { return PlayQueued(animation, QueueMode.CompleteOthers); }

        public AnimationState PlayQueued(string animation, QueueMode queue)
        {
            if (queue == QueueMode.PlayNow || !states.Any(Running)) Start(this[animation]);
            else queued.Enqueue(animation);
            return this[animation];
        }

        public void Blend(string animation) { if (!IsPlaying(animation)) Start(this[animation]); }

        public void Blend(string animation, float targetWeight) { Blend(animation); }

        public void Blend(string animation, float targetWeight, float fadeLength) { Blend(animation); }

        public void Stop() { queued.Clear(); foreach (AnimationState s in states) s.startedAt = -1; }

        public void Stop(string name) { AnimationState s = this[name]; if (s != null) s.startedAt = -1; }
    }

    public struct AnimatorStateInfo
    {
        internal string state;
        public bool IsName(string name) { return state == name || (state != null && state.EndsWith("." + name)); }
    }

    public class Animator : Behaviour
    {
        readonly Dictionary<string, object> parameters = new Dictionary<string, object>();
        string currentState = "";

        /// <summary>True while playback mode is on (StartPlayback).</summary>
        public bool inPlayback { get; private set; }

        public void SetBool(string name, bool value) { parameters[name] = value; }
        public void SetInteger(string name, int value) { parameters[name] = value; }
        /// <summary>
        /// A trigger stays set until ResetTrigger, because no transition ever consumes it, unlike
        /// Unity.
        /// </summary>
        public void SetTrigger(string name) { parameters[name] = true; }
        public void ResetTrigger(string name) { parameters[name] = false; }
        public bool GetBool(string name) { return parameters.TryGetValue(name, out object v) && v is bool b && b; }
        public int GetInteger(string name) { return parameters.TryGetValue(name, out object v) && v is int i ? i : 0; }

        readonly List<StateMachineBehaviour> behaviours = new List<StateMachineBehaviour>();

        /// <summary>Host: attaches a state machine behaviour, as the controller asset does in Unity.</summary>
        public T AddBehaviour<T>() where T : StateMachineBehaviour, new()
        {
            var b = new T();
            behaviours.Add(b);
            return b;
        }

        public void Play(string stateName) { Play(stateName, 0); }
        public void Play(string stateName, int layer) { Play(stateName, layer, 0); }

        public void Play(string stateName, int layer, float normalizedTime)
        {
            currentState = stateName;
            foreach (StateMachineBehaviour b in behaviours.ToArray()) b.OnStateEnter(this, GetCurrentAnimatorStateInfo(0), 0);
        }

        internal void Tick() { foreach (StateMachineBehaviour b in behaviours.ToArray()) b.OnStateUpdate(this, GetCurrentAnimatorStateInfo(0), 0); }

        /// <summary>Host: enters a sub-state machine; calls each behaviour's OnStateMachineEnter override.</summary>
        public void EnterStateMachine(int stateMachinePathHash)
        {
            foreach (StateMachineBehaviour b in behaviours.ToArray()) b.OnStateMachineEnter(this, stateMachinePathHash);
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) { return new AnimatorStateInfo { state = currentState }; }

        public void StartPlayback() { inPlayback = true; }
        public void StopPlayback() { inPlayback = false; }
    }

    public class ParticleSystem : Component
    {
        bool playing;

        public bool isPlaying { get { return playing; } }
        public int particleCount { get; private set; }
        public float emissionRate { get; set; } = 10;
        public bool enableEmission { get; set; } = true;
        public bool loop { get; set; } = true;
        public float startLifetime { get; set; } = 5;
        public float startSize { get; set; } = 1;
        public float startSpeed { get; set; } = 5;

        public void Play() { playing = true; }
        public void Play(bool withChildren) { playing = true; }
        public void Stop() { playing = false; }
        public void Stop(bool withChildren) { playing = false; }
        public void Clear() { particleCount = 0; }
        public void Clear(bool withChildren) { particleCount = 0; }
        public void Emit(int count) { particleCount += count; }
        /// <summary>
        /// Particles never expire and Play emits none, so after Emit IsAlive stays true until
        /// Clear, unlike Unity, where particles die after their lifetime.
        /// </summary>
        public bool IsAlive() { return playing || particleCount > 0; }
        public bool IsAlive(bool withChildren) { return IsAlive(); }
    }
}

namespace UnityEngine.Audio
{
    public class AudioMixerSnapshot : Object
    {
        /// <summary>The snapshot last transitioned to.</summary>
        public static AudioMixerSnapshot current { get; private set; }

        /// <summary>
        /// The change is instant and timeToReach is ignored, unlike Unity's timed transition.
        /// </summary>
        public void TransitionTo(float timeToReach) { current = this; }
    }
}

namespace UnityEngine.Video
{
    public enum VideoAudioOutputMode { None, AudioSource }

    public enum VideoSource { VideoClip, Url }

    public class VideoClip : Object
    {
        internal float clipLength = 1f;
        public double length { get { return clipLength; } }
    }

    public class VideoPlayer : Behaviour
    {
        public delegate void EventHandler(VideoPlayer source);

        public event EventHandler loopPointReached;

        public VideoClip clip { get; set; }
        public VideoSource source { get; set; }
        public VideoAudioOutputMode audioOutputMode { get; set; }
        public bool isPrepared { get; private set; }
        public bool isPlaying { get; private set; }
        public AudioSource targetAudioSource { get; private set; }

        /// <summary>
        /// Preparation finishes at once, unlike Unity, where it completes asynchronously.
        /// </summary>
        public void Prepare() { isPrepared = true; }
        public void EnableAudioTrack(ushort trackIndex, bool enabled) { }
        public void SetTargetAudioSource(ushort trackIndex, AudioSource source) { targetAudioSource = source; }

        float endAt;

        public void Play()
        {
            isPrepared = true;
            isPlaying = true;
            endAt = Time.time + (clip != null ? (float)clip.length : 0);
        }

        internal void Tick()
        {
            if (!isPlaying || Time.time < endAt) return;
            isPlaying = false;
            if (loopPointReached != null) loopPointReached(this);
        }

        public void Stop() { isPlaying = false; isPrepared = false; }
    }
}
