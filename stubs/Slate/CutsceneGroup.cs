// Stand-in for Slate's CutsceneGroup, DirectorGroup and ActorGroup (Slate cutscene sequencer: small working replacement).
using System.Collections.Generic;
using UnityEngine;

namespace Slate
{
    /// <summary>A group of tracks in a cutscene, acting on one actor.</summary>
    public abstract class CutsceneGroup : MonoBehaviour
    {
        public GameObject actor;
        public List<CutsceneTrack> tracks = new List<CutsceneTrack>();

        public Cutscene root { get; internal set; }

        /// <summary>Adds a track of type T, on a child object.</summary>
        public T AddTrack<T>(string name = null) where T : CutsceneTrack
        {
            var go = new GameObject(name ?? typeof(T).Name);
            go.transform.SetParent(transform, false);
            T track = go.AddComponent<T>();
            track.parent = this;
            tracks.Add(track);
            return track;
        }
    }

    /// <summary>The cutscene's own group: its actor is the cutscene's object.</summary>
    public class DirectorGroup : CutsceneGroup { }

    /// <summary>A group acting on an actor of the scene.</summary>
    public class ActorGroup : CutsceneGroup { }
}
