using System.Collections.Generic;
using System.Linq;
using Slate;
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
    /// <summary>
    /// Scene 5's own items and switches, right of the start: the solution switches (z = -5), the older item path with its
    /// item manager (z = 0) and a moonlight switch system (z = 3.5).
    /// </summary>
    internal static class LevelItems
    {
        public static void Build(SceneMiniSetup setup, Cutscene[] story)
        {
            SolutionSwitches();
            OlderItems();
            MoonlightSystem(setup);
        }

        /// <summary>
        /// "SwitchSolution" (SwitchSolutionManager with its animator) at (9, 0, -5), which lights its three switches in
        /// turn while the player is within 3 of it; each switch has its renderer, animator, sound and, first, its light.
        /// </summary>
        private static void SolutionSwitches()
        {
            GameObject solution = Kit.Go("SwitchSolution");
            solution.transform.position = new Vector3(9f, 0f, -5f);
            Kit.Add<Animator>(solution);
            var order = new GameObject[3];
            for (int i = 0; i < order.Length; i++)
            {
                GameObject lamp = Kit.Go("Switch Solution " + (i + 1), solution.transform);
                lamp.transform.position = new Vector3(7f + 2f * i, 0f, -8f);
                Kit.Add<Light>("Switch Solution Light", lamp.transform);
                Kit.Add<MeshRenderer>(lamp).sharedMaterial = LevelRig.Material("Switch Solution");
                Kit.Add<Animator>(lamp);
                LevelRig.Sound(lamp, "Switch Solution");
                SwitchSolution element = Kit.Add<SwitchSolution>(lamp);
                element.colorOFF = Color.grey;
                element.colorON = Color.cyan;
                element.glowColor = Color.cyan;
                element.glowPower = 1f;
                element.glowTextureStrength = 1f;
                order[i] = lamp;
            }
            SwitchSolutionManager manager = Kit.Add<SwitchSolutionManager>(solution);
            manager.switchOrder = order;
            manager.distance = 3f;
        }

        /// <summary>
        /// The older item path along z = 0: two item parts (the second high, caught in a jump), two pickups that fly to
        /// the player's item slots ("Item Collect Animations") and a plain pickup; "Item Manager" shows the parts through
        /// its item camera and brings up "Shape Memory" once both are caught.
        /// </summary>
        private static void OlderItems()
        {
            var parts = new GameObject[2];
            for (int i = 0; i < parts.Length; i++)
            {
                parts[i] = Pickup("Shape Part " + (i + 1), null, new Vector3(6f + 4f * i, 1f + 2f * i, 0f));
                Kit.Go("Shape Part Glow", parts[i].transform);
                ItemPart part = Kit.Add<ItemPart>(parts[i]);
                part.itemNumber = i + 1;
                part.itemSound = LevelRig.Sound(parts[i], "Item");
                part.itemSoundBad = LevelRig.Sound(parts[i], "Item Bad");
            }

            GameObject itemsGo = Kit.Go("Item Manager");
            itemsGo.transform.position = new Vector3(26f, 0f, -10f);
            Kit.Add<ParticleSystem>("Item Particle System", itemsGo.transform);
            Camera itemCamera = Kit.Add<Camera>("Item Camera", itemsGo.transform);
            var visualizers = new GameObject[parts.Length];
            for (int i = 0; i < parts.Length; i++)
            {
                Material material = LevelRig.Material("Shape Part Visualizer");
                material.color = new Color(0.6f, 0.8f, 1f, 1f);
                visualizers[i] = Kit.Go("Shape Part " + (i + 1) + " Visualizer", itemCamera.transform);
                Kit.Add<MeshRenderer>(visualizers[i]).sharedMaterial = material;
            }
            GameObject memory = Kit.Go("Shape Memory", null, false);
            memory.transform.position = new Vector3(24f, 0f, -3f);
            Kit.Add<MeshRenderer>(memory).sharedMaterial = LevelRig.Material("Shape Memory");

            ItemManager items = Kit.Add<ItemManager>(itemsGo);
            items.itemCamera = itemCamera;
            items.itemParts = parts;
            items.visualizerItemParts = visualizers;
            items.renderTexture = Kit.Add<RawImage>("Item Camera Render Texture", Kit.Add<Canvas>("Item Canvas", null).transform);
            items.activateTargetObject = memory;

            GameObject animated = Kit.Go("Item Collect Animations");
            for (int i = 0; i < 2; i++)
            {
                GameObject pickup = Pickup("Pickup " + (i + 1), animated.transform, new Vector3(14f + 1.5f * i, 1f, 0f));
                Kit.Go("Pickup Glow", pickup.transform);
                Kit.Add<ItemCollectAnimation>(pickup);
            }
            ItemCollectAnimationManager animations = Kit.Add<ItemCollectAnimationManager>(animated);
            animations.animationType = ItemCollectAnimationManager.AnimationType.Follow;
            animations.itemPositionsGO = GameObject.Find("Player").transform.Find("Item Positions");

            GameObject shard = Pickup("Memory Shard", null, new Vector3(19f, 1f, 0f));
            Kit.Add<ItemCollect>(shard).itemSound = LevelRig.Sound(shard, "Shard");
        }

        /// <summary>
        /// "Moonlight Switch System" (SwitchManager, added to the scene setup's systems): a switch that takes an item and
        /// a moonlight switch lit by the "Moon" (a box high on the right, the light source); with both on, "Moonlight
        /// Bridge" comes up.
        /// </summary>
        private static void MoonlightSystem(SceneMiniSetup setup)
        {
            GameObject systemGo = Kit.Go("Moonlight Switch System");
            // The item switch is the first child: the moonlight switch is lit first, so the item completes the system,
            // which saves that switch and item as its activator.
            GameObject itemSwitch = LevelRig.Trigger("Moon Item Switch", systemGo.transform, new Vector3(8f, 0f, 3.5f), new Vector3(1.5f, 3f, 1.5f));
            itemSwitch.GetComponent<BoxCollider>().center = new Vector3(0f, 1.5f, 0f);
            Kit.Add<MeshRenderer>("Switch Base", itemSwitch.transform).sharedMaterial = LevelRig.Material("Switch");
            Kit.Go("Switch Item Placement Position", itemSwitch.transform).transform.localPosition = new Vector3(0f, 1f, 0f);
            SwitchElement element = Kit.Add<SwitchElement>(itemSwitch);
            element.switchItemsMan = setup.levelItemsManager;
            element.chargeDuration = 1f;
            element.chargeSpeed = 1f;

            BoxCollider moon = Kit.Add<BoxCollider>("Moon", null);
            moon.transform.position = new Vector3(26f, 12f, 3.5f);
            moon.size = new Vector3(2f, 2f, 2f);
            GameObject moonSwitch = LevelRig.Trigger("Moonlight Switch", systemGo.transform, new Vector3(12f, 0f, 3.5f), new Vector3(1.5f, 3f, 1.5f));
            Kit.Add<MeshRenderer>(moonSwitch).sharedMaterial = LevelRig.Material("Moonlight Switch");
            Kit.Add<MoonlightSwitch>(moonSwitch).lightSource = moon.transform;

            GameObject bridge = Kit.Go("Moonlight Bridge", null, false);
            bridge.transform.position = new Vector3(20f, 0f, 12f);
            Kit.Add<MeshRenderer>(bridge).sharedMaterial = LevelRig.Material("Moonlight Bridge");
            SwitchManager system = Kit.Add<SwitchManager>(systemGo);
            system.switches = new List<GameObject> { itemSwitch, moonSwitch };
            system.targets = new List<SwitchManager.Target> { new SwitchManager.Target { GO = bridge, action = SwitchManager.SwitchActionType.Activate, speed = 1f } };
            system.hasCutsceneOn = false;
            system.hasCutsceneOff = false;
            setup.levelSwitchManagers = setup.levelSwitchManagers.Append(system).ToArray();
        }

        /// <summary>A small trigger sphere with its renderer: an item the player picks up by touching it.</summary>
        private static GameObject Pickup(string name, Transform parent, Vector3 position)
        {
            GameObject item = Kit.Go(name, parent);
            item.transform.position = position;
            Kit.Add<SphereCollider>(item).isTrigger = true;
            Kit.Add<MeshRenderer>(item).sharedMaterial = LevelRig.Material(name);
            return item;
        }
    }
}
