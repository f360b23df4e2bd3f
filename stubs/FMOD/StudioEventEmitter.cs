// Stand-in for FMODUnity's StudioEventEmitter (a component that plays one FMOD event; plain stand-in, nothing is heard).
using UnityEngine;

namespace FMODUnity
{
    /// <summary>The object events an emitter can play or stop on.</summary>
    public enum EmitterGameEvent
    {
        None,
        ObjectStart,
        ObjectDestroy,
        ObjectEnable,
        ObjectDisable,
    }

    public class StudioEventEmitter : MonoBehaviour
    {
        [EventRef]
        public string Event = "";
        public EmitterGameEvent PlayEvent = EmitterGameEvent.None;
        public EmitterGameEvent StopEvent = EmitterGameEvent.None;

        protected FMOD.Studio.EventInstance instance;

        public FMOD.Studio.EventInstance EventInstance
        {
            get { return instance; }
        }

        protected virtual void Start()
        {
            HandleGameEvent(EmitterGameEvent.ObjectStart);
        }

        protected virtual void OnEnable()
        {
            HandleGameEvent(EmitterGameEvent.ObjectEnable);
        }

        protected virtual void OnDisable()
        {
            HandleGameEvent(EmitterGameEvent.ObjectDisable);
        }

        protected virtual void OnDestroy()
        {
            HandleGameEvent(EmitterGameEvent.ObjectDestroy);
        }

        protected void HandleGameEvent(EmitterGameEvent gameEvent)
        {
            if (PlayEvent == gameEvent)
            {
                Play();
            }
            if (StopEvent == gameEvent)
            {
                Stop();
            }
        }

        /// <summary>Creates the instance if there is none, places it at this object and starts (or restarts) it.</summary>
        public void Play()
        {
            if (string.IsNullOrEmpty(Event))
            {
                return;
            }
            if (!instance.isValid())
            {
                instance = RuntimeManager.CreateInstance(Event);
            }
            instance.set3DAttributes(RuntimeUtils.To3DAttributes(transform.position));
            instance.start();
        }

        /// <summary>Stops and releases the instance (with a fade-out) and lets go of it.</summary>
        public void Stop()
        {
            if (instance.isValid())
            {
                instance.stop(FMOD.Studio.STOP_MODE.ALLOWFADEOUT);
                instance.release();
            }
            instance = default(FMOD.Studio.EventInstance);
        }

    }
}
