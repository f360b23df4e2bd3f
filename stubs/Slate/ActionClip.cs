// Stand-in for Slate's ActionClip, DirectorActionClip and ISubClipContainable (Slate cutscene sequencer: small working replacement).
using System.Reflection;
using UnityEngine;

namespace Slate
{
    /// <summary>
    /// A clip on a track: from startTime for its length. The cutscene calls OnEnter when its time reaches startTime,
    /// OnUpdate(time, previousTime) each frame while inside (times local to the clip, 0..length) and OnExit when
    /// its time passes endTime or the cutscene stops.
    /// </summary>
    public abstract class ActionClip : MonoBehaviour
    {
        [SerializeField]
        private float _startTime;
        [SerializeField]
        private float _length;
        [SerializeField]
        private float _blendIn;
        [SerializeField]
        private float _blendOut;

        public float startTime
        {
            get { return _startTime; }
            set { _startTime = Mathf.Max(value, 0f); }
        }

        public float endTime
        {
            get { return startTime + length; }
        }

        public virtual float length
        {
            get { return _length; }
            set { _length = value; }
        }

        public virtual float blendIn
        {
            get { return _blendIn; }
            set { _blendIn = value; }
        }

        public virtual float blendOut
        {
            get { return _blendOut; }
            set { _blendOut = value; }
        }

        public virtual bool isValid
        {
            get { return true; }
        }

        /// <summary>The clip's [Name], or its type name.</summary>
        public virtual string info
        {
            get
            {
                NameAttribute nameAttribute = GetType().GetCustomAttribute<NameAttribute>();
                return nameAttribute != null ? nameAttribute.name : GetType().Name;
            }
        }

        /// <summary>The track holding this clip.</summary>
        public CutsceneTrack parent { get; internal set; }

        /// <summary>The actor of the clip's group.</summary>
        public GameObject actor
        {
            get { return parent != null ? parent.actor : null; }
        }

        public Cutscene root
        {
            get { return parent != null ? parent.root : null; }
        }

        /// <summary>Weight 0..1 at a clip-local time: rises over blendIn, 1 in the middle, falls over blendOut.</summary>
        public float GetClipWeight(float time)
        {
            if (time < 0f || time > length)
            {
                return 0f;
            }
            if (blendIn > 0f && time < blendIn)
            {
                return time / blendIn;
            }
            if (blendOut > 0f && time > length - blendOut)
            {
                return (length - time) / blendOut;
            }
            return 1f;
        }

        internal void Validate()
        {
            OnAfterValidate();
        }

        internal void RootEnabled()
        {
            OnRootEnabled();
        }

        internal void RootDestroyed()
        {
            OnRootDestroyed();
        }

        internal void Enter()
        {
            OnEnter();
        }

        internal void UpdateClip(float time, float previousTime)
        {
            OnUpdate(Mathf.Clamp(time, 0f, length), Mathf.Clamp(previousTime, 0f, length));
        }

        internal void Exit()
        {
            OnExit();
        }

        protected virtual void OnAfterValidate() { }
        protected virtual void OnRootEnabled() { }
        protected virtual void OnRootDestroyed() { }
        protected virtual void OnEnter() { }
        protected virtual void OnUpdate(float time, float previousTime) { }
        protected virtual void OnExit() { }
    }

    /// <summary>A clip for the director's tracks.</summary>
    public abstract class DirectorActionClip : ActionClip { }

    /// <summary>A clip that plays a part of a longer source, from an offset.</summary>
    public interface ISubClipContainable
    {
        float subClipOffset { get; set; }
        float subClipLength { get; }
    }
}
