// Stand-in for Slate's Cutscene (Slate cutscene sequencer: small working replacement that plays its clips over the engine's frames).
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Slate
{
    /// <summary>
    /// A cutscene: groups of tracks of clips over a length of time. Play runs it from 0 over the frames (in Update);
    /// each clip gets OnEnter when the time reaches its start, OnUpdate each frame while inside, OnExit when the
    /// time passes its end. At the end (or on Stop, which skips to the end) it stops: clips still active exit,
    /// OnCutsceneStopped is raised, then the callback given to Play runs. Starting and stopping also send the global
    /// messages "OnCutsceneStarted" and "OnCutsceneStopped" (with this cutscene as value) to OnGlobalMessageSend.
    /// </summary>
    public class Cutscene : MonoBehaviour
    {
        public static event Action<Cutscene> OnCutsceneStarted;
        public static event Action<Cutscene> OnCutsceneStopped;

        /// <summary>Raised by SendGlobalMessage with the message and its value.</summary>
        public event Action<string, object> OnGlobalMessageSend;

        [SerializeField]
        private float _length = 20f;
        public List<CutsceneGroup> groups = new List<CutsceneGroup>();
        /// <summary>Section start times: SkipCurrentSection jumps to the first one after the current time.</summary>
        public List<float> sections = new List<float>();

        private Action onStop;
        private int playCount;
        private readonly HashSet<ActionClip> entered = new HashSet<ActionClip>();
        private readonly HashSet<ActionClip> active = new HashSet<ActionClip>();

        public float length
        {
            get { return _length; }
            set { _length = Mathf.Max(value, 0f); }
        }

        public float currentTime { get; private set; }
        public bool isActive { get; private set; }
        public bool isPaused { get; private set; }

        /// <summary>The director group (its actor is this cutscene's object); made on first use.</summary>
        public DirectorGroup directorGroup
        {
            get
            {
                DirectorGroup group = groups.OfType<DirectorGroup>().FirstOrDefault();
                return group != null ? group : AddGroup<DirectorGroup>(gameObject);
            }
        }

        /// <summary>Adds a group of type T, on a child object, for the given actor.</summary>
        public T AddGroup<T>(GameObject actor) where T : CutsceneGroup
        {
            var go = new GameObject(typeof(T).Name);
            go.transform.SetParent(transform, false);
            T group = go.AddComponent<T>();
            group.root = this;
            group.actor = actor;
            groups.Add(group);
            return group;
        }

        public void Play()
        {
            Play(null);
        }

        public void Play(Action callback)
        {
            if (isActive)
            {
                Debug.LogWarning("Cutscene '" + name + "' is already playing");
                return;
            }
            if (!gameObject.activeInHierarchy)
            {
                Debug.LogWarning("Cutscene '" + name + "' can't play: its object is inactive");
                return;
            }
            onStop = callback;
            playCount++;
            currentTime = 0f;
            isPaused = false;
            isActive = true;
            entered.Clear();
            active.Clear();
            foreach (ActionClip clip in Clips())
            {
                clip.Validate();
            }
            foreach (ActionClip clip in Clips())
            {
                clip.RootEnabled();
            }
            OnCutsceneStarted?.Invoke(this);
            SendGlobalMessage("OnCutsceneStarted", this);
            MoveTo(0f);
        }

        /// <summary>
        /// Stops in Slate's default stop mode, Skip: the time first moves on to the end, so the clips still to come enter
        /// and exit and do their part (a Send Message clip still hands on); then active clips exit, OnCutsceneStopped is
        /// raised and Play's callback runs.
        /// </summary>
        public void Stop()
        {
            if (!isActive)
            {
                return;
            }
            if (currentTime < length)
            {
                // MoveTo stops the cutscene once it reaches the end.
                MoveTo(length);
                return;
            }
            foreach (ActionClip clip in Clips().Where(c => active.Contains(c)))
            {
                clip.Exit();
            }
            active.Clear();
            entered.Clear();
            isActive = false;
            isPaused = false;
            Action callback = onStop;
            onStop = null;
            OnCutsceneStopped?.Invoke(this);
            SendGlobalMessage("OnCutsceneStopped", this);
            callback?.Invoke();
        }

        public void SendGlobalMessage(string message, object value)
        {
            OnGlobalMessageSend?.Invoke(message, value);
        }

        public void Pause()
        {
            if (isActive)
            {
                isPaused = true;
            }
        }

        public void Resume()
        {
            isPaused = false;
        }

        /// <summary>Jumps to the next section time after the current time, or to the end when there is none.</summary>
        public void SkipCurrentSection()
        {
            if (!isActive)
            {
                return;
            }
            float next = length;
            foreach (float section in sections)
            {
                if (section > currentTime && section < next)
                {
                    next = section;
                }
            }
            MoveTo(next);
        }

        void Update()
        {
            if (!isActive || isPaused)
            {
                return;
            }
            MoveTo(currentTime + Time.deltaTime);
        }

        void OnDestroy()
        {
            foreach (ActionClip clip in Clips())
            {
                clip.RootDestroyed();
            }
        }

        /// <summary>Moves the time forward to the given time (at most the length), entering, updating and exiting the
        /// clips it reaches and passes, in order of their start; stops when the end is reached.</summary>
        private void MoveTo(float time)
        {
            int play = playCount;
            float previous = currentTime;
            currentTime = Mathf.Min(Mathf.Max(time, previous), length);
            foreach (ActionClip clip in Clips())
            {
                if (!isActive || play != playCount)
                {
                    return;
                }
                if (!entered.Contains(clip) && currentTime >= clip.startTime)
                {
                    entered.Add(clip);
                    active.Add(clip);
                    clip.Enter();
                }
                if (active.Contains(clip))
                {
                    clip.UpdateClip(currentTime - clip.startTime, previous - clip.startTime);
                    if (currentTime >= clip.endTime)
                    {
                        active.Remove(clip);
                        clip.Exit();
                    }
                }
            }
            if (isActive && play == playCount && currentTime >= length)
            {
                Stop();
            }
        }

        private List<ActionClip> Clips()
        {
            return groups.Where(g => g != null)
                .SelectMany(g => g.tracks).Where(t => t != null)
                .SelectMany(t => t.clips).Where(c => c != null)
                .OrderBy(c => c.startTime).ToList();
        }
    }
}
