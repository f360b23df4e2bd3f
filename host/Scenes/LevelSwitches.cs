using System.Collections.Generic;
using Slate;
using UnityEngine;

namespace Host
{
    /// <summary>
    /// Scene 7's other switch kinds in a row right of the start (z = 0, x = 6 to 26), each the one switch of its own switch
    /// system, whose target ahead of it (z = 4) the system acts on: Switch (charged by standing on it) shows a platform,
    /// SwitchBasic (the same) takes a gate away, SwitchGlow (the same, glowing) raises a lift; SwitchWithItems and
    /// SwitchGlowWithItems turn on with an item part placed on them (E), one lying on the row before each (items 3 and 4
    /// of the level's items manager). The systems stay out of SceneMiniSetup.levelSwitchManagers: the saved switch states
    /// are brought back onto SwitchElement switches only, and a saved slot of another kind stops the level's loading.
    /// </summary>
    internal static class LevelSwitches
    {
        public static void Build(SceneMiniSetup setup, Cutscene[] story)
        {
            GameObject charge = Pad("Charge Switch", 6f, Activate(Target("Charge Platform", 6f, Slab, false)), true, false);
            Kit.Add<Animator>(charge);
            Switch chargeSwitch = Kit.Add<Switch>(charge);
            chargeSwitch.chargeTime = 1f;
            chargeSwitch.chargeSpeed = 1f;
            chargeSwitch.colorOFF = Color.black;
            chargeSwitch.colorON = Color.white;
            chargeSwitch.glowColor = Color.white;
            chargeSwitch.glowTextureStrength = 0.15f;
            chargeSwitch.targets = new List<SwitchManager.Target>();

            GameObject gate = Target("Basic Gate", 10f, new Vector3(2f, 3f, 0.5f), true);
            Charged(Kit.Add<SwitchBasic>(Pad("Basic Switch", 10f, Deactivate(gate), false, false)));

            Charged(Kit.Add<SwitchGlow>(Pad("Glow Switch", 14f, Raise(Target("Glow Lift", 14f, Slab, true)), true, false)));

            SwitchItemsManager items = setup.levelItemsManager;
            ItemPart(items, 17f);
            GameObject withItems = Pad("Item Switch", 20f, Activate(Target("Item Platform", 20f, Slab, false)), false, true);
            Charged(Kit.Add<SwitchWithItems>(withItems)).switchItemsMan = items;

            ItemPart(items, 23f);
            GameObject glowWithItems = Pad("Glow Item Switch", 26f, Raise(Target("Glow Item Lift", 26f, Slab, true)), true, true);
            Charged(Kit.Add<SwitchGlowWithItems>(glowWithItems)).switchItemsMan = items;
        }

        /// <summary>
        /// A switch on the row at x: a trigger box (1.5 wide, 3 high) standing on the floor with its renderer, its light
        /// (child 0) if it glows and its "Item Placement Position" if it takes items; the one switch of a new switch system
        /// (SwitchManager on its parent "[name] System") with the given target. The system's activator item is none (-1):
        /// no SwitchElement places one, and the item saved as placed when the system turns on (caught when it turns off)
        /// would otherwise be the level's item 1.
        /// </summary>
        private static GameObject Pad(string name, float x, SwitchManager.Target target, bool light, bool items)
        {
            GameObject systemGo = Kit.Go(name + " System");
            GameObject pad = LevelRig.Trigger(name, systemGo.transform, new Vector3(x, 0f, 0f), new Vector3(1.5f, 3f, 1.5f));
            pad.GetComponent<BoxCollider>().center = new Vector3(0f, 1.5f, 0f);
            Kit.Add<MeshRenderer>(pad).sharedMaterial = LevelRig.Material("Switch");
            if (light)
            {
                Kit.Add<Light>("Switch Light", pad.transform);
            }
            if (items)
            {
                Kit.Go("Item Placement Position", pad.transform).transform.localPosition = new Vector3(0f, 1f, 0f);
            }

            SwitchManager system = Kit.Add<SwitchManager>(systemGo);
            system.switches = new List<GameObject> { pad };
            system.targets = new List<SwitchManager.Target> { target };
            system.hasCutsceneOn = false;
            system.hasCutsceneOff = false;
            system.systemActivatorItem = -1;
            return pad;
        }

        /// <summary>A switch of the SwitchBasic kinds: a second's charge (only the glow's, on the item kinds), black when off, white when on.</summary>
        private static T Charged<T>(T basic) where T : SwitchBasic
        {
            basic.chargeDuration = 1f;
            basic.chargeSpeed = 1f;
            basic.targets = new List<SwitchManager.Target>();
            return basic;
        }

        /// <summary>The size of a platform or lift: a slab whose top is the floor's.</summary>
        private static readonly Vector3 Slab = new Vector3(2f, 0.5f, 2f);

        /// <summary>A solid box of the given size on the floor (sunk 0.5 into it) ahead of the switch at x, which a system's target acts on.</summary>
        private static GameObject Target(string name, float x, Vector3 size, bool active)
        {
            BoxCollider box = Kit.Add<BoxCollider>(name, null);
            box.transform.position = new Vector3(x, size.y / 2f - 0.5f, 4f);
            box.size = size;
            Kit.Add<MeshRenderer>(box.gameObject).sharedMaterial = LevelRig.Material(name);
            box.gameObject.SetActive(active);
            return box.gameObject;
        }

        private static SwitchManager.Target Activate(GameObject go)
            => new SwitchManager.Target { GO = go, action = SwitchManager.SwitchActionType.Activate, speed = 1f };

        private static SwitchManager.Target Deactivate(GameObject go)
            => new SwitchManager.Target { GO = go, action = SwitchManager.SwitchActionType.Deactivate, speed = 1f };

        /// <summary>Moves the target up 2 in a second.</summary>
        private static SwitchManager.Target Raise(GameObject go)
            => new SwitchManager.Target { GO = go, action = SwitchManager.SwitchActionType.Translate, speed = 1f, offset = new Vector3(0f, 2f, 0f) };

        /// <summary>An item part added to the level's items manager, next in number after its parts, on the row at x.</summary>
        private static void ItemPart(SwitchItemsManager items, float x)
        {
            GameObject item = LevelRig.ItemPart(items.transform.Find("Items"), items.itemParts.Length + 1, new Vector3(x, 1f, 0f));
            items.itemParts = new List<GameObject>(items.itemParts) { item }.ToArray();
        }
    }
}
