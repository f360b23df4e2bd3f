using System.Linq;
using FMODUnity;
using Slate;
using Slate.ActionClips;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using static FMODEventsManager;

namespace Host
{
    /// <summary>
    /// A scene's music, and scene 3's sound and cutscene pieces right of the start (x 10 to 28, z -12 to 10): the intro's
    /// voice and sound clips, a voice cutscene and a lake cutscene that their starters play (story cutscenes 1 and 2), a
    /// walk into the lake, a middle-story cutscene on a trigger, the lake's ambience with a zone that changes its
    /// parameter, a cave reverb zone, a wooden floor, a puddle and reeds.
    /// </summary>
    internal static class LevelAudio
    {
        /// <summary>"Music": the scene's music emitter, which plays its event from its start until the scene is left.</summary>
        public static AMStudioEventEmitter Music(MusicEvent music)
        {
            AMStudioEventEmitter emitter = Kit.Add<AMStudioEventEmitter>("Music", null);
            emitter.musicEvent = music;
            emitter.PlayEvent = EmitterGameEvent.ObjectStart;
            return emitter;
        }

        public static void Build(SceneMiniSetup setup, Cutscene[] story)
        {
            IntroClips(story[0]);
            Transform parent = story[0].transform.parent;
            Cutscene voice = LevelRig.StoryCutscene("Birth Voice Cutscene", parent, 3f);
            Cutscene lake = LevelRig.StoryCutscene("Birth Lake Cutscene", parent, 2f);
            setup.storyCutscenes = setup.storyCutscenes.Append(voice).Append(lake).ToArray();
            VoiceCutscene(voice);
            LakeCutscene(lake);
            setup.middleStoryCutscenes = new[] { MemoryCutscene() };
            LakeAmbience();
            Grounds();
        }

        /// <summary>The intro's clips: the first voice line, a breath and the entrance's one-shot.</summary>
        private static void IntroClips(Cutscene intro)
        {
            DirectorAudioTrack track = intro.directorGroup.AddTrack<DirectorAudioTrack>();
            AMFMODPlayLocalizedVoice line = track.AddAction<AMFMODPlayLocalizedVoice>(0.2f);
            line.voiceEvent = VoiceEvent.Story01Birth01;
            line.length = 1.5f;
            AMFMODPlayAudio breath = intro.directorGroup.AddTrack<DirectorAudioTrack>().AddAction<AMFMODPlayAudio>(0.1f);
            breath.sfxEvent = SFXEvent.BirthPlayerInspire;
            intro.directorGroup.AddTrack<DirectorActionTrack>().AddAction<FMODPlayOneShotEvent>(0.5f).audioEvent = man.fmodEventsManager.birth.entrance;
        }

        /// <summary>
        /// "Voice Trigger" (x 11 to 13, z -6 to -2) turns on its children: "Voice Light", whose glow follows the voice
        /// line, and "Voice Cutscene Starter" (child 1, as its cutscene is story cutscene 1), which plays the voice
        /// cutscene: the second voice line with the light, the third through the localized audio clip, a heartbeat.
        /// </summary>
        private static void VoiceCutscene(Cutscene voice)
        {
            GameObject trigger = LevelRig.Trigger("Voice Trigger", null, new Vector3(12f, 1.5f, -4f), new Vector3(2f, 3f, 4f));
            Kit.Add<ActivateChildrenOnTriggerEnter>(trigger).onlyTriggerOnce = true;

            GameObject light = Kit.Go("Voice Light", trigger.transform, false);
            light.transform.localPosition = new Vector3(0f, 1f, 0f);
            Kit.Add<MeshRenderer>(light).sharedMaterial = LevelRig.Material("Voice Light");
            VoiceVisualsController visuals = Kit.Add<VoiceVisualsController>(light);
            Kit.Set(visuals, "voiceLight", Kit.Add<Light>(light));
            Kit.Set(visuals, "voiceRenderers", new Renderer[] { light.GetComponent<MeshRenderer>() });
            Kit.Set(visuals, "maxEmissionColor", Color.white);

            PlayCutsceneOnEnable starter = Kit.Add<PlayCutsceneOnEnable>(Kit.Go("Voice Cutscene Starter", trigger.transform, false));
            starter.cutscene = voice;
            starter.onFinish = new UnityEvent();

            DirectorAudioTrack track = voice.directorGroup.AddTrack<DirectorAudioTrack>();
            AMFMODPlayLocalizedVoice line = track.AddAction<AMFMODPlayLocalizedVoice>(0.2f);
            line.voiceEvent = VoiceEvent.Story01Birth02;
            line.applyVoiceVisuals = true;
            line.voiceVisualsController = visuals;
            track.AddAction<FMODPlayLocalizedAudio>(1.5f).audioEvent = man.fmodEventsManager.voice.story01Birth03;
            voice.directorGroup.AddTrack<DirectorAudioTrack>().AddAction<FMODPlayAudio>(0.2f).audioEvent = man.fmodEventsManager.birth.playerHeartbeat;
        }

        /// <summary>
        /// "Walk To Lake" (x 14.5 to 15.5, z -10 to -8) takes the player into cutscene mode and walks it on to "Lake Trigger"
        /// (x 18), whose children turn on: a light, the mist and "Lake Cutscene Starter" (child 2: story cutscene 2), which
        /// plays the lake cutscene, an exhale, at whose end the walk's zone goes off and the player is let go (by the starter's
        /// onFinish too, for a player that came to the trigger another way).
        /// </summary>
        private static void LakeCutscene(Cutscene lake)
        {
            GameObject walkZone = LevelRig.Trigger("Walk To Lake", null, new Vector3(15f, 1.5f, -9f), new Vector3(1f, 3f, 2f));
            EnterCutsceneModeWalking walk = Kit.Add<EnterCutsceneModeWalking>(walkZone);
            walk.triggerPlayerMovement = true;
            walk.movementDirection = EtherbornUtils.Direction.X_Positive;
            walk.triggerCutsceneMode = true;
            walk.inputParameter = 0.5f;
            walk.runSprintParameter = 0f;

            GameObject trigger = LevelRig.Trigger("Lake Trigger", null, new Vector3(18f, 1.5f, -9f), new Vector3(1f, 3f, 2f));
            Kit.Add<ActivateChildrenOnTriggerEnter>(trigger).onlyTriggerOnce = true;
            Kit.Add<Light>(Kit.Go("Lake Light", trigger.transform, false));
            Kit.Add<ParticleSystem>(Kit.Go("Lake Mist", trigger.transform, false));
            PlayCutsceneOnStartEdited starter = Kit.Add<PlayCutsceneOnStartEdited>(Kit.Go("Lake Cutscene Starter", trigger.transform, false));
            starter.cutscene = lake;
            starter.onFinish = new UnityEvent();
            starter.onFinish.AddListener(() => man.playerManager.SetIsInCutscene(false, true));

            lake.directorGroup.AddTrack<DirectorAudioTrack>().AddAction<AMFMODPlayAudio>(0.2f).sfxEvent = SFXEvent.BirthPlayerExhale;
            LevelRig.ClipAtEnd<SetActive>(lake, walkZone).active = false;
        }

        /// <summary>
        /// "Memory Trigger" (x 26 to 28, z 0 to 2) plays the middle-story memory cutscene, the bridge's one-shot, which Jump
        /// held for a second skips (SkipCutscene, with its own "Memory Skip Panel": a fill circle whose first child is its
        /// text).
        /// </summary>
        private static PlayCutsceneOnTrigger MemoryCutscene()
        {
            Cutscene memory = Kit.Add<Cutscene>("Birth Memory Cutscene", Kit.Go("Middle Story Cutscenes").transform);
            memory.length = 2f;
            SkipCutscene skip = Kit.Add<SkipCutscene>(memory.gameObject);
            skip.skipType = SkipCutscene.SkipType.longPress;
            skip.skipPanel = Kit.Add<Image>("Memory Skip Panel", Kit.Add<Canvas>("Memory Skip Canvas").transform).gameObject;
            Kit.Label("Skip Text", skip.skipPanel.transform);
            memory.directorGroup.AddTrack<DirectorActionTrack>().AddAction<FMODPlayOneShotEvent>(0.5f).audioEvent = man.fmodEventsManager.birth.bridge;
            // Its object waits switched off until CutsceneManager plays it, so that its skip listens from then on.
            memory.gameObject.SetActive(false);
            GameObject trigger = LevelRig.Trigger("Memory Trigger", null, new Vector3(27f, 1.5f, 1f), new Vector3(2f, 3f, 2f));
            PlayCutsceneOnTrigger onTrigger = Kit.Add<PlayCutsceneOnTrigger>(trigger);
            onTrigger.cutscene = memory;
            return onTrigger;
        }

        /// <summary>
        /// "Lake Ambience", an FMOD emitter playing the lake's event (whose bank gives it one parameter, "Closeness"), and
        /// "Lake Shore" (x 19 to 23, z -11 to -7), which raises that parameter while the player is on it; "Grotto" (x 22 to
        /// 28, z -5 to -1) runs the cave reverb while the player is inside.
        /// </summary>
        private static void LakeAmbience()
        {
            string lakeEvent = man.fmodEventsManager.birth.lake;
            RuntimeManager.DeclareParameters(lakeEvent, "Closeness");
            StudioEventEmitter ambience = Kit.Add<StudioEventEmitter>("Lake Ambience", null);
            ambience.transform.position = new Vector3(22f, 0f, -9f);
            ambience.Event = lakeEvent;
            ambience.PlayEvent = EmitterGameEvent.ObjectStart;
            ambience.StopEvent = EmitterGameEvent.ObjectDestroy;

            FMODEventModifier shore = Kit.Add<FMODEventModifier>(LevelRig.Trigger("Lake Shore", null, new Vector3(21f, 1.5f, -9f), new Vector3(4f, 3f, 4f)));
            shore.modifierType = "Lake";
            shore.emitter = ambience;
            shore.parameters = new[]
            {
                new FMODEventModifier.paramTarget { eventType = FMODEventModifier.EventType.OnTriggerEnterAndExit, speed = 2f, enterValue = 1f, exitValue = 0f },
            };

            GameObject grotto = LevelRig.Trigger("Grotto", null, new Vector3(25f, 2f, -3f), new Vector3(6f, 4f, 4f));
            Kit.Add<ReverbBusVolume>(grotto).busType = ReverbBusVolume.BusType.CaveReverb;
        }

        /// <summary>
        /// "Wooden Floor" (x 12 to 16, z 3 to 9), a solid slab level with the ground whose steps sound of wood; "Puddle"
        /// (x 18 to 21) gives the steps on it water; "Reeds" (x 22 to 26) rustle while the player moves through them.
        /// </summary>
        private static void Grounds()
        {
            BoxCollider wood = Kit.Add<BoxCollider>("Wooden Floor", null);
            wood.transform.position = new Vector3(14f, -0.25f, 6f);
            wood.size = new Vector3(4f, 0.5f, 6f);
            Kit.Add<MeshRenderer>(wood.gameObject).sharedMaterial = LevelRig.Material("Wood");
            Kit.Add<FloorSound>(wood.gameObject).typeOfFloor = FloorSound.FloorType.Wood;

            GameObject puddle = LevelRig.Trigger("Puddle", null, new Vector3(19.5f, 0.25f, 6f), new Vector3(3f, 0.5f, 6f));
            Kit.Add<FloorSoundModifier>(puddle).typeOfModifier = FloorSoundModifier.FloorModifierType.Water;

            GameObject reeds = LevelRig.Trigger("Reeds", null, new Vector3(24f, 1f, 6f), new Vector3(4f, 2f, 6f));
            Kit.Add<MovementSound>(reeds).movementSound = MovementSound.MovementSoundType.Bush;
        }
    }
}
