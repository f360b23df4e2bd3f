// Stand-in for Unity's post-processing package: PostProcessVolume, PostProcessProfile, PostProcessLayer and PostProcessManager (plain holders, nothing is drawn).
using System.Collections.Generic;

namespace UnityEngine.Rendering.PostProcessing
{
    public sealed class PostProcessProfile : ScriptableObject
    {
        public List<PostProcessEffectSettings> settings = new List<PostProcessEffectSettings>();

        public PostProcessEffectSettings AddSettings(PostProcessEffectSettings effect)
        {
            settings.Add(effect);
            return effect;
        }
    }

    public sealed class PostProcessVolume : MonoBehaviour
    {
        private PostProcessProfile ownProfile;

        public float priority;

        /// <summary>This volume's own profile, made empty on first read when none was set.</summary>
        public PostProcessProfile profile
        {
            get
            {
                if (ownProfile == null) ownProfile = ScriptableObject.CreateInstance<PostProcessProfile>();
                return ownProfile;
            }
            set => ownProfile = value;
        }

        public PostProcessProfile profileRef => ownProfile;
    }

    /// <summary>The camera's post-processing layer: switched on and off, draws nothing.</summary>
    public sealed class PostProcessLayer : MonoBehaviour
    {
    }

    public sealed class PostProcessManager
    {
        private static PostProcessManager instanceValue;

        private PostProcessManager() { }

        public static PostProcessManager instance => instanceValue ?? (instanceValue = new PostProcessManager());

        /// <summary>A new object "Quick Volume" on that layer with a volume of that priority whose profile holds the settings.</summary>
        public PostProcessVolume QuickVolume(int layer, float priority, params PostProcessEffectSettings[] settings)
        {
            var gameObject = new GameObject("Quick Volume") { layer = layer, hideFlags = HideFlags.HideAndDontSave };
            var volume = gameObject.AddComponent<PostProcessVolume>();
            volume.priority = priority;
            PostProcessProfile profile = volume.profile;
            foreach (PostProcessEffectSettings s in settings) profile.AddSettings(s);
            return volume;
        }
    }
}
