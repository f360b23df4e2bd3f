using System;
using System.Collections.Generic;
using FMODUnity;
using Slate;
using UnityEngine;
using UnityEngine.UI;
using static LevelsManager;

namespace Host
{
    /// <summary>
    /// Build scenes 3 to 11, one builder for every index with a small table: the scene setup (SceneMiniSetup on "Scene
    /// Managers") with its story cutscenes; in the scenes the player walks, the player, its camera, the floor and the
    /// spawn points; in the levels, items, a switch system and the level end that the switches bring up, checkpoints and
    /// hazards (LevelHazards); and the scene's own manager (overworld, yellow room, ending, credits).
    /// </summary>
    public static class LevelScene
    {
        /// <summary>What a scene holds beyond the setup.</summary>
        private sealed class Spec
        {
            /// <summary>Player, following camera, floor and spawn points.</summary>
            public bool Player = true;
            /// <summary>Story cutscene names; the first is the scene setup's initial cutscene when PlayIntro.</summary>
            public string[] Story;
            public bool PlayIntro;
            /// <summary>The scene's manager starts the fade in itself.</summary>
            public bool HoldFade;
            /// <summary>Item parts, one switch each; placing them all brings up the end that loads Next.</summary>
            public int Items;
            public SceneNames Next = SceneNames.Level00TheEndlessTree;
            /// <summary>Checkpoints: spawn points after the start one (spawn 0 at the origin).</summary>
            public Vector3[] Checkpoints = new Vector3[0];
            /// <summary>The scene's own objects and manager.</summary>
            public Action<SceneMiniSetup, Cutscene[]> Build;
        }

        private static readonly Dictionary<SceneNames, Spec> Specs = new Dictionary<SceneNames, Spec>
        {
            [SceneNames.Level01Birth] = Level(1, (Action<SceneMiniSetup, Cutscene[]>)LevelHazards.PoisonWater + LevelCamera.Build
                + LevelAudio.Build + LevelPrompts.Build + Ledge, new Vector3(0f, 0f, 2f)),
            [SceneNames.Level00TheEndlessTree] = new Spec
            {
                Story = new[] { "Overworld Intro Cutscene", "Branch Cutscene 1", "Branch Cutscene 2", "Branch Cutscene 3" },
                PlayIntro = true,
                Build = (Action<SceneMiniSetup, Cutscene[]>)Overworld + LevelScenery.Build,
            },
            [SceneNames.Level02ShapesOfAMemory] = Level(2, (Action<SceneMiniSetup, Cutscene[]>)LevelHazards.PatrollingEnemy + LevelItems.Build),
            [SceneNames.Level03DesertOfTheMind] = Level(2, LevelPlatforms.Build),
            [SceneNames.Level04StructuredThoughts] = Level(2, LevelSwitches.Build),
            [SceneNames.Level05TheLongingOfTheStones] = Level(2, LevelEnemies.Build),
            [SceneNames.LevelXTheYellowRoom] = new Spec
            {
                Story = new[] { "Intro Start Game Cutscene", "Level 02 Cutscene", "Level 03 Cutscene", "Level 04 Cutscene", "Level 05 Cutscene" },
                Build = YellowRoom,
            },
            [SceneNames.LevelXEnding] = new Spec { Story = new[] { "Ending Cutscene" }, HoldFade = true, Build = (Action<SceneMiniSetup, Cutscene[]>)Ending + LevelCamera.FinalScene },
            [SceneNames.LevelXCredits] = new Spec { Player = false, Story = new[] { "Credits Cutscene" }, HoldFade = true, Build = Credits },
        };

        /// <summary>The music the scenes hold, played from their start (the hub, the ending and the credits start their own).</summary>
        private static readonly Dictionary<SceneNames, FMODEventsManager.MusicEvent> Music = new Dictionary<SceneNames, FMODEventsManager.MusicEvent>
        {
            [SceneNames.Level01Birth] = FMODEventsManager.MusicEvent.Level01Birth,
            [SceneNames.Level02ShapesOfAMemory] = FMODEventsManager.MusicEvent.Level02ShapesOfAMemory,
            [SceneNames.Level03DesertOfTheMind] = FMODEventsManager.MusicEvent.Level03DesertOfTheMind,
            [SceneNames.Level04StructuredThoughts] = FMODEventsManager.MusicEvent.Level04StructuredThoughts,
            [SceneNames.Level05TheLongingOfTheStones] = FMODEventsManager.MusicEvent.Level05TheLongingOfTheStones,
            [SceneNames.LevelXTheYellowRoom] = FMODEventsManager.MusicEvent.LevelXTheYellowRoom,
        };

        private static Spec Level(int items, Action<SceneMiniSetup, Cutscene[]> build = null, params Vector3[] checkpoints)
            => new Spec { Story = new[] { "Level Intro Cutscene" }, PlayIntro = true, Items = items, Build = build, Checkpoints = checkpoints };

        public static void Build(int buildIndex)
        {
            Spec spec = Specs[(SceneNames)buildIndex];
            SceneMiniSetup setup = Kit.Add<SceneMiniSetup>("Scene Managers");
            Cutscene[] story = LevelRig.StoryCutscenes(2f, spec.Story);
            setup.storyCutscenes = story;
            setup.initialCutscene = spec.PlayIntro ? story[0] : null;
            setup.holdInitialFadeToScene = spec.HoldFade;
            setup.cam = LevelRig.Camera(spec.Player);
            if (Music.TryGetValue((SceneNames)buildIndex, out FMODEventsManager.MusicEvent music))
            {
                LevelAudio.Music(music);
            }
            if (spec.Player)
            {
                LevelRig.Floor();
                LevelRig.Player(Vector3.zero);
            }
            if (spec.Items > 0)
            {
                Puzzle(setup, spec.Items, spec.Next);
                LevelRig.DoorTop(new Vector3(-6f, 1.5f, -6f), (int)spec.Next);
            }
            if (spec.Player && buildIndex != (int)SceneNames.Level00TheEndlessTree)
            {
                var spawns = new List<Vector3> { Vector3.zero };
                spawns.AddRange(spec.Checkpoints);
                LevelRig.SpawnPoints(spawns.ToArray());
            }
            spec.Build?.Invoke(setup, story);
        }

        /// <summary>
        /// "Switch Items Manager" with the item parts in a row ahead of the spawn (z = 2.5), "Switch System" with one
        /// switch a part further on (z = 5), and the level end beyond (z = 7.5), inactive until the system turns on.
        /// </summary>
        private static void Puzzle(SceneMiniSetup setup, int count, SceneNames next)
        {
            GameObject itemsGo = Kit.Go("Switch Items Manager");
            Kit.Add<ParticleSystem>("Item Particle System", itemsGo.transform);
            Transform itemsParent = Kit.Go("Items", itemsGo.transform).transform;
            Kit.Go("Items Plus", itemsGo.transform);
            var items = new GameObject[count];
            for (int i = 0; i < count; i++)
            {
                items[i] = LevelRig.ItemPart(itemsParent, i + 1, new Vector3(1.5f * i, 1f, 2.5f));
            }
            SwitchItemsManager itemsManager = Kit.Add<SwitchItemsManager>(itemsGo);
            itemsManager.itemParts = items;
            setup.levelItemsManager = itemsManager;

            GameObject end = LevelRig.Trigger("Level End", null, new Vector3(0f, 1.5f, 7.5f), new Vector3(2f, 3f, 1f));
            EndTrigger endTrigger = Kit.Add<EndTrigger>(end);
            endTrigger.nextLevel = next;
            endTrigger.fadeType = FadeType.FadeToWhite;
            end.SetActive(false);

            GameObject systemGo = Kit.Go("Switch System");
            var switches = new List<GameObject>();
            for (int i = 0; i < count; i++)
            {
                GameObject sw = LevelRig.Trigger("Switch " + (i + 1), systemGo.transform, new Vector3(1.5f * i, 0f, 5f), new Vector3(1.5f, 3f, 1.5f));
                sw.GetComponent<BoxCollider>().center = new Vector3(0f, 1.5f, 0f);
                Kit.Add<MeshRenderer>("Switch Base", sw.transform).sharedMaterial = LevelRig.Material("Switch");
                Kit.Go("Switch Item Placement Position", sw.transform).transform.localPosition = new Vector3(0f, 1f, 0f);
                SwitchElement element = Kit.Add<SwitchElement>(sw);
                element.switchItemsMan = itemsManager;
                element.chargeDuration = 1f;
                element.chargeSpeed = 1f;
                switches.Add(sw);
            }
            SwitchManager system = Kit.Add<SwitchManager>(systemGo);
            system.switches = switches;
            system.targets = new List<SwitchManager.Target> { new SwitchManager.Target { GO = end, action = SwitchManager.SwitchActionType.Activate, speed = 1f } };
            system.hasCutsceneOn = false;
            system.hasCutsceneOff = false;
            setup.levelSwitchManagers = new[] { system };
        }

        /// <summary>
        /// Scene 3, behind the start on the left (z -12 to -9): a ramp rising at 35 degrees from x = -29 to a ledge 16 above the
        /// floor (x -6 to -2); walking on off the ledge falls onto the floor, a high fall that lands.
        /// </summary>
        private static void Ledge(SceneMiniSetup setup, Cutscene[] story)
        {
            const float height = 16f, angle = 35f, edge = -6f, z = -10.5f, width = 3f;
            BoxCollider ledge = Kit.Add<BoxCollider>("Ledge", null);
            ledge.transform.position = new Vector3(edge + 2f, height / 2f, z);
            ledge.size = new Vector3(4f, height, width);
            ledge.gameObject.AddComponent<MeshRenderer>().sharedMaterial = LevelRig.Material("Floor");

            // The ramp's top face runs from the floor up to the ledge's edge; its foot goes on under the floor.
            float length = height / Mathf.Sin(angle * Mathf.Deg2Rad) + 1f;
            Quaternion tilt = Quaternion.Euler(0f, 0f, angle);
            BoxCollider ramp = Kit.Add<BoxCollider>("Ramp", ledge.transform);
            ramp.transform.rotation = tilt;
            ramp.transform.position = new Vector3(edge, height, z) + tilt * new Vector3(-length / 2f, -0.25f, 0f);
            ramp.size = new Vector3(length, 0.5f, width);
            ramp.gameObject.AddComponent<MeshRenderer>().sharedMaterial = LevelRig.Material("Floor");
        }

        /// <summary>
        /// Scene 4: a portal (level end, entered through its portal animation) a branch level in a row ahead (z = 4), a
        /// spawn point before each (z = 2) after the start one, a blocker round each portal of the roads that open after
        /// levels 02 to 04 (each branch cutscene takes its blocker away), the cave door, the music emitter with the ambience
        /// that follows the player's height, and TheEndlessTreeManager.
        /// </summary>
        private static void Overworld(SceneMiniSetup setup, Cutscene[] story)
        {
            float[] x = { 0f, -4f, 4f, 8f };
            var points = new Vector3[x.Length + 1];
            for (int i = 0; i < x.Length; i++)
            {
                SceneNames level = SceneNames.Level02ShapesOfAMemory + i;
                GameObject portal = LevelRig.Trigger("Portal " + level, null, new Vector3(x[i], 1.5f, 4f), new Vector3(1f, 3f, 1f));
                EndTrigger trigger = Kit.Add<EndTrigger>(portal);
                trigger.nextLevel = level;
                trigger.fadeType = FadeType.FadeToWhite;
                trigger.triggerEnterPortalAnimation = true;
                EnteringPortalTrigger entering = Kit.Add<EnteringPortalTrigger>(portal);
                Kit.Set(entering, "endTrigger", trigger);
                entering.triggerCutsceneMode = true;
                entering.exteriorParticleAttractor = Kit.Add<ParticleAttractor>("Exterior Particle Attractor", portal.transform);
                entering.interiorParticleAttractor = Kit.Add<ParticleAttractor>("Interior Particle Attractor", portal.transform);
                Kit.Set(trigger, "enteringPortalAnimation", entering);
                points[i + 1] = new Vector3(x[i], 0f, 2f);
            }
            SpawnPointManager[] spawns = LevelRig.SpawnPoints(points);

            var branches = new LevelBranches[3];
            for (int i = 0; i < branches.Length; i++)
            {
                BoxCollider blocker = Kit.Add<BoxCollider>("Branch Blocker " + (i + 1), null);
                // The blocker closes its portal on every side and above it (the player jumps onto it, not into the portal).
                blocker.transform.position = new Vector3(x[i + 1], 2f, 4f);
                blocker.size = new Vector3(2f, 4f, 2f);
                branches[i] = new LevelBranches { branchGO = blocker.gameObject, unlocksAfterLevel = SceneNames.Level02ShapesOfAMemory + i, cutscene = story[i + 1] };
                // The branch's cutscene takes its blocker away.
                LevelRig.ClipAtEnd<Slate.ActionClips.SetActive>(story[i + 1], blocker.gameObject).active = false;
            }
            BoxCollider caveDoor = Kit.Add<BoxCollider>("Cave Door", null);
            caveDoor.transform.position = new Vector3(0f, 1.5f, -8f);
            caveDoor.isTrigger = true;

            TheEndlessTreeManager tree = Kit.Add<TheEndlessTreeManager>("The Endless Tree Manager", null);
            AMStudioEventEmitter music = Kit.Add<AMStudioEventEmitter>("Overworld Music", null);
            Kit.Set(tree, "musicEmitter", music);
            Kit.Set(Kit.Add<EndlessTreeAmbientVolumeController>(music.gameObject), "emitter", music);
            Kit.Set(tree, "initialCutscene", story[0]);
            Kit.Set(tree, "caveDoor", caveDoor);
            Kit.Set(tree, "branches", branches);
            tree.level02SpawnPoint = spawns[1];
            tree.level03SpawnPoint = spawns[2];
            tree.level04SpawnPoint = spawns[3];
            tree.level05SpawnPoint = spawns[4];
        }

        /// <summary>Scene 9: YellowRoomManager with its five story cutscenes, the scene camera and the ending music safeguard.</summary>
        private static void YellowRoom(SceneMiniSetup setup, Cutscene[] story)
        {
            GameObject secure = Kit.Go("Secure Ending Music");
            EndingMusicController music = Kit.Add<EndingMusicController>(secure);
            music.triggerType = EndingMusicController.TriggerType.OnStart;
            music.musicAction = EndingMusicController.MusicAction.Play;
            secure.SetActive(false);

            YellowRoomManager room = Kit.Add<YellowRoomManager>("Yellow Room Manager", null);
            room.IntroStartGameCutscene = story[0];
            room.Level02ShapesOfAMemoryCutscene = story[1];
            room.Level03DesertOfTheMindCutscene = story[2];
            room.Level04StructuredThoughtsCutscene = story[3];
            room.Level05TheLongingOfTheStonesCutscene = story[4];
            room.sceneCameraComp = setup.cam.GetComponent<Camera>();
            room.secureEndingController = music;
            LevelRig.MessageAtEnd(story[4], room.gameObject, nameof(YellowRoomManager.TriggerEndingScene));
        }

        /// <summary>
        /// Scene 10: EndingManager plays the ending cutscene, then starts the ending music through its controller; the
        /// cutscene's end fades the ending music out and hands on to the credits.
        /// </summary>
        private static void Ending(SceneMiniSetup setup, Cutscene[] story)
        {
            GameObject go = Kit.Go("Ending Manager");
            EndingMusicController music = Kit.Add<EndingMusicController>(go);
            music.musicAction = EndingMusicController.MusicAction.Play;
            EndingManager ending = Kit.Add<EndingManager>(go);
            Kit.Set(ending, "cutscene", story[0]);
            Kit.Set(ending, "endingMusicController", music);
            ending.initialWaitTime = 0.5f;
            ending.musicEventWaitTime = 1f;
            ending.toCreditsFadeType = FadeType.FadeToBlack;
            LevelRig.MessageAtEnd(story[0], go, nameof(EndingManager.FinishFMODEndingSequence));
            LevelRig.MessageAtEnd(story[0], go, nameof(EndingManager.TriggerCredits));
        }

        /// <summary>Scene 11: "Credits Canvas" and CreditsManager, which plays the credits cutscene and the credits music.</summary>
        private static void Credits(SceneMiniSetup setup, Cutscene[] story)
        {
            setup.initialCutscene = story[0];
            setup.playInitialCutscene = false;
            Transform canvas = Kit.Add<Canvas>("Credits Canvas", null).transform;
            Kit.LocalizedLabel("Credits Text", canvas, "credits_thanks");
            CreditsManager credits = Kit.Add<CreditsManager>("Credits Manager", null);
            credits.creditsCanvas = canvas.gameObject;
            credits.initialWaitTime = 0.5f;
            credits.musicWaitTime = 1f;
            LevelRig.MessageAtEnd(story[0], credits.gameObject, nameof(CreditsManager.LaunchEndOfCredits));
        }
    }
}
