using Slate;
using UnityEngine;

namespace Host
{
    /// <summary>
    /// Scene 6, right of the start: three moving platforms that carry the player standing on them (MovingPlatformStay),
    /// each on its own lane behind the start line (MovingPlatform at z = -2.5 and MovingPlatformV at z = -7, both from
    /// x = 8 to 16; the loop of MovingPlatformH from x = 20, z = -10.5); ahead, a falling floor at the top of three steps
    /// (x = 8, z = 4 to 10) and a door (x = 14, z = 6) that takes the player far ahead.
    /// </summary>
    internal static class LevelPlatforms
    {
        public static void Build(SceneMiniSetup setup, Cutscene[] story)
        {
            MovingPlatform shuttle = Kit.Add<MovingPlatform>("Moving Platform", null);
            shuttle.positions = Points(shuttle.transform, new Vector3(8f, 0.3f, -2.5f), new Vector3(16f, 0.3f, -2.5f));
            shuttle.platform = Platform(shuttle.transform, shuttle.positions[0].position, false);
            shuttle.movementType = MovingPlatform.MovementType.constantSpeed;
            shuttle.velocity = 2f;

            MovingPlatformV straight = Kit.Add<MovingPlatformV>("Moving Platform V", null);
            Transform[] line = Points(straight.transform, new Vector3(8f, 0.3f, -7f), new Vector3(16f, 0.3f, -7f));
            straight.TransformOne = line[0];
            straight.TransformTwo = line[1];
            straight.platform = Platform(straight.transform, line[0].position, true);
            straight.platformSpeed = 2f;

            MovingPlatformH loop = Kit.Add<MovingPlatformH>("Moving Platform H", null);
            Transform[] corners = Points(loop.transform, new Vector3(20f, 0.3f, -10.5f), new Vector3(28f, 0.3f, -10.5f),
                new Vector3(28f, 0.3f, -3f), new Vector3(20f, 0.3f, -3f));
            loop.TransformOne = corners[0];
            loop.TransformTwo = corners[1];
            loop.TransformThree = corners[2];
            loop.TransformFour = corners[3];
            loop.platform = Platform(loop.transform, corners[0].position, true);
            loop.platformSpeed = 2f;

            FallingFloor();

            GameObject door = LevelRig.Trigger("Door", null, new Vector3(14f, 1.5f, 6f), new Vector3(2f, 3f, 1f));
            Kit.Add<MeshRenderer>(door).sharedMaterial = LevelRig.Material("Door");
            Transform target = Kit.Go("Door Target").transform;
            target.position = new Vector3(24f, 0f, 20f);
            target.rotation = Quaternion.Euler(0f, 90f, 0f);
            Kit.Add<Door>(door).target = target;
        }

        /// <summary>"Position i": the points a platform goes through, beside it under its mover.</summary>
        private static Transform[] Points(Transform parent, params Vector3[] positions)
        {
            var points = new Transform[positions.Length];
            for (int i = 0; i < positions.Length; i++)
            {
                points[i] = Kit.Go("Position " + i, parent).transform;
                points[i].position = positions[i];
            }
            return points;
        }

        /// <summary>
        /// "Platform": a slab (2.5 by 2.5, its top 0.25 above its position, a little over the floor) with a trigger over it,
        /// narrower by the player's radius so that only a player standing on the slab is in it, and MovingPlatformStay, which
        /// takes the player that has touched the slab and stands in the trigger as its child; moved through its rigidbody
        /// (kinematic) when the mover asks for one.
        /// </summary>
        private static Transform Platform(Transform parent, Vector3 position, bool body)
        {
            GameObject slab = Kit.Go("Platform", parent);
            slab.transform.position = position;
            if (body)
            {
                Kit.Add<Rigidbody>(slab).isKinematic = true;
            }
            Slab(slab, 2.5f, 1.5f, "Moving Platform");
            Kit.Add<MovingPlatformStay>(slab).playerPlatformParent = slab.transform;
            return slab.transform;
        }

        /// <summary>
        /// Three steps (0.5 high each) up to "Falling Floor" (3 by 3, its top at y = 2), with a trigger over it: touched by
        /// the player, it drops (FallingFloorScript) and is put back once it has fallen 5 units.
        /// </summary>
        private static void FallingFloor()
        {
            for (int i = 0; i < 3; i++)
            {
                BoxCollider step = Kit.Add<BoxCollider>("Falling Floor Step " + i, null);
                step.transform.position = new Vector3(8f, 0.25f * (i + 1), 4.5f + i);
                step.size = new Vector3(3f, 0.5f * (i + 1), 1f);
                step.gameObject.AddComponent<MeshRenderer>().sharedMaterial = LevelRig.Material("Floor");
            }
            GameObject floor = Kit.Go("Falling Floor");
            floor.transform.position = new Vector3(8f, 1.75f, 8.5f);
            Slab(floor, 3f, 3f, "Falling Floor");
            // Added last: its Awake keeps the position and the renderer.
            Kit.Add<FallingFloorScript>(floor);
        }

        /// <summary>A square slab, 0.5 thick, with its renderer and a trigger 1 high over its top.</summary>
        private static void Slab(GameObject go, float width, float triggerWidth, string material)
        {
            Kit.Add<BoxCollider>(go).size = new Vector3(width, 0.5f, width);
            BoxCollider over = Kit.Add<BoxCollider>(go);
            over.center = new Vector3(0f, 0.75f, 0f);
            over.size = new Vector3(triggerWidth, 1f, triggerWidth);
            over.isTrigger = true;
            Kit.Add<MeshRenderer>(go).sharedMaterial = LevelRig.Material(material);
        }
    }
}
