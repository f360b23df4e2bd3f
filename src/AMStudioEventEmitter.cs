using UnityEngine;

namespace FMODUnity
{
    /// <summary>
    /// Plays a music event from this object, as FMOD's StudioEventEmitter does, with the event
    /// chosen as a FMODEventsManager.MusicEvent whose path FMODEventsManager gives.
    /// </summary>
    public class AMStudioEventEmitter : MonoBehaviour
    {
        public FMODEventsManager.MusicEvent musicEvent;

        /// <summary>
        /// The object event that starts the event by itself, as on FMOD's emitter: ObjectStart plays it when the
        /// object starts; None leaves it to a caller's Play.
        /// </summary>
        public EmitterGameEvent PlayEvent = EmitterGameEvent.None;

        private FMOD.Studio.EventInstance instance = new FMOD.Studio.EventInstance();

        /// <summary>
        /// The instance of the current event. It is not valid before ChangeMusicEvent or Play has
        /// created it, nor for an event without a path.
        /// </summary>
        public FMOD.Studio.EventInstance EventInstance
        {
            get { return instance; }
        }

        /// <summary>
        /// Stops and releases the current instance and creates one for the new event, ready for
        /// Play.
        /// </summary>
        public void ChangeMusicEvent(FMODEventsManager.MusicEvent newEvent)
        {
            ReleaseInstance();
            musicEvent = newEvent;
            CreateInstance();
        }

        /// <summary>
        /// Starts the current event, creating its instance first when there is none. An event
        /// without a path (such as None) plays nothing.
        /// </summary>
        public void Play()
        {
            if (!instance.isValid())
            {
                CreateInstance();
            }

            if (instance.isValid())
            {
                instance.start();
            }
        }

        void Start()
        {
            if (PlayEvent == EmitterGameEvent.ObjectStart)
            {
                Play();
            }
        }

        void OnDestroy()
        {
            ReleaseInstance();
        }

        private void CreateInstance()
        {
            string path = man.fmodEventsManager.GetFMODEventStringFromEnum(musicEvent);

            if (!string.IsNullOrEmpty(path))
            {
                instance = RuntimeManager.CreateInstance(path);
            }
        }

        private void ReleaseInstance()
        {
            if (instance.isValid())
            {
                instance.stop(FMOD.Studio.STOP_MODE.ALLOWFADEOUT);
                instance.release();
                instance = new FMOD.Studio.EventInstance();
            }
        }
    }
}
