// Stand-in for Slate's CutsceneTrack and its action and audio tracks (Slate cutscene sequencer: small working replacement).
using System.Collections.Generic;
using UnityEngine;

namespace Slate
{
    /// <summary>A track of clips in a group.</summary>
    public abstract class CutsceneTrack : MonoBehaviour
    {
        public List<ActionClip> clips = new List<ActionClip>();

        /// <summary>The group holding this track.</summary>
        public CutsceneGroup parent { get; internal set; }

        public GameObject actor
        {
            get { return parent != null ? parent.actor : null; }
        }

        public Cutscene root
        {
            get { return parent != null ? parent.root : null; }
        }

        /// <summary>Adds a clip of type T starting at the given time, on this track's object.</summary>
        public T AddAction<T>(float time) where T : ActionClip
        {
            T clip = gameObject.AddComponent<T>();
            clip.parent = this;
            clip.startTime = time;
            clips.Add(clip);
            return clip;
        }
    }

    public class ActorActionTrack : CutsceneTrack { }

    public class DirectorActionTrack : CutsceneTrack { }

    /// <summary>A track of audio clips, with its volume and the audio source it plays through.</summary>
    public abstract class AudioTrack : CutsceneTrack
    {
        /// <summary>The settings a clip samples with: the track's volume.</summary>
        public struct SampleSettings
        {
            public float volume;
        }

        [Range(0f, 1f)]
        public float masterVolume = 1f;

        public AudioSource source { get; set; }

        public SampleSettings sampleSettings
        {
            get { return new SampleSettings { volume = masterVolume }; }
        }
    }

    public class ActorAudioTrack : AudioTrack { }

    public class DirectorAudioTrack : AudioTrack { }
}
