using Slate;
using UnityEngine;

namespace Host
{
    /// <summary>
    /// The parts every level scene shares: the player as its prefab holds it, the camera that follows it, the floor, the
    /// spawn points, cutscenes and trigger volumes.
    /// </summary>
    internal static class LevelRig
    {
        /// <summary>The player's layer: the player's own ground and wall casts leave it out.</summary>
        private const int PlayerLayer = 9;

        /// <summary>
        /// "Player" (tag Player): rigidbody (the player applies its own gravity), capsule with its feet at the object's
        /// position, animator (with its death clip) and the player managers; child 0 holds the body renderers, then the
        /// particles, the light projector and the item slots that collected items follow.
        /// </summary>
        public static GameObject Player(Vector3 position)
        {
            GameObject player = Kit.Go("Player");
            player.tag = "Player";
            player.layer = PlayerLayer;
            player.transform.position = position;
            Rigidbody body = Kit.Add<Rigidbody>(player);
            body.useGravity = false;
            CapsuleCollider capsule = Kit.Add<CapsuleCollider>(player);
            capsule.center = new Vector3(0f, 1f, 0f);
            capsule.height = 2f;
            capsule.radius = 0.5f;
            Kit.Add<Animator>(player);
            PlayerManager manager = Kit.Add<PlayerManager>(player);
            Kit.Set(manager, "playerHealthMan", Kit.Add<PlayerHealthManager>(player));
            Kit.Set(manager, "playerAnimatorMan", Kit.Add<PlayerAnimatorManager>(player));
            Kit.Set(manager, "playerSoundsMan", Kit.Add<PlayerSoundsManager>(player));
            PlayerVisualsManager visuals = Kit.Add<PlayerVisualsManager>(player);
            Kit.Set(manager, "playerVisualsMan", visuals);
            Kit.Add<PlayerDebugLinesManager>(player);
            Kit.Add<LevelPlayerClips>(player);
            // The levels float over the void: a death fall kills in the air.
            manager.fallDeathOnAir = true;

            Transform body3d = Kit.Go("Body", player.transform).transform;
            Kit.Add<MeshRenderer>("Exterior", body3d).sharedMaterials = new[] { Material("Exterior"), Material("Exterior Glow") };
            foreach (string part in new[] { "Interior", "Ribs", "Heart" })
            {
                Kit.Add<MeshRenderer>(part, body3d).sharedMaterial = Material(part);
            }
            foreach (string particles in new[] { "Walk", "Sprint Burst", "Jump", "Exterior Burst", "Interior Burst" })
            {
                Kit.Add<ParticleSystem>("Particles " + particles, player.transform);
            }
            Kit.Set(visuals, "lightProjector", Kit.Add<Projector>("Light Projector", player.transform));

            Transform slots = Kit.Go("Item Positions", player.transform).transform;
            slots.localPosition = new Vector3(0f, 1f, 0f);
            for (int i = 0; i < 4; i++)
            {
                float angle = i * Mathf.PI / 2f;
                Kit.Go("Item Position " + (i + 1), slots).transform.localPosition = new Vector3(Mathf.Cos(angle), 0.5f, Mathf.Sin(angle));
            }
            return player;
        }

        /// <summary>
        /// "Main Camera" (tag MainCamera) with Camera and, when it follows the player, CameraMovement with its camera sets
        /// (0: behind the player and above, looking forward along +z; 1: nearer and from higher up; 2: behind and to the
        /// right) and transitions (1: set 0 to 2; 2: set 1 to 2), its "Camera Target" and a set transform a set; the zoom
        /// out (CameraZoomOutManager), the shake that dangers play (CameraShake) and the fog effect (ColorfulFog).
        /// </summary>
        public static GameObject Camera(bool follow)
        {
            GameObject cam = Kit.MainCamera();
            cam.transform.position = new Vector3(0f, 6f, -9f);
            if (!follow)
            {
                return cam;
            }
            CameraSetsScriptableObject sets = ScriptableObject.CreateInstance<CameraSetsScriptableObject>();
            sets.name = "Camera Sets";
            sets.cameraSets = new[]
            {
                new CameraMovement.CameraSet { cameraLongitude = -90f, cameraLatitude = 30f, targetLatitude = 90f },
                new CameraMovement.CameraSet { cameraLongitude = -90f, cameraLatitude = 60f, cameraDistance = 8f, targetLatitude = 90f },
                new CameraMovement.CameraSet { cameraLongitude = -45f, cameraLatitude = 30f, targetLatitude = 90f },
            };
            sets.transitionCameraSets = new[]
            {
                new CameraMovement.TransitionCameraSet(),
                new CameraMovement.TransitionCameraSet { firstCameraSet = 0, secondCameraSet = 2 },
                new CameraMovement.TransitionCameraSet { firstCameraSet = 1, secondCameraSet = 2 },
            };
            CameraMovement movement = Kit.Add<CameraMovement>(cam);
            movement.SOCameraSets = sets;
            movement.startOnVolumeZero = true;
            Kit.Set(movement, "camZoomOut", Kit.Add<CameraZoomOutManager>(cam));
            Kit.Add<CameraShake>(cam);
            Kit.Add<ColorfulFog>(cam).gradient = Gradient(new Color(0.6f, 0.7f, 0.9f), new Color(0.9f, 0.9f, 1f));

            Kit.Add<MeshRenderer>("Camera Target", null).transform.position = new Vector3(0f, 2f, 0f);
            GameObject setsParent = Kit.Go("CAMERASETS TRANSFORMS PARENT");
            for (int i = 0; i < sets.cameraSets.Length; i++)
            {
                Kit.Go("CameraSet Transform " + i, setsParent.transform);
            }
            movement.cameraSetsTransformsParent = setsParent;

            // The volume of camera set 0 covers the level: entering it places the camera.
            Kit.Add<CameraVolume>(Trigger("Camera Volume 0", null, new Vector3(0f, 5f, 0f), new Vector3(60f, 20f, 60f)));
            return cam;
        }

        /// <summary>
        /// The ground: a solid box whose top is at y = 0, its near edge at z = -14 over the void; left of it a curve (tagged
        /// "Curve": a quarter pipe of radius 4 made of tilted slabs) rises from x = -12 to a wall at x = -16.
        /// </summary>
        public static void Floor()
        {
            BoxCollider floor = Kit.Add<BoxCollider>("Floor", null);
            floor.transform.position = new Vector3(0f, -0.5f, 8f);
            floor.size = new Vector3(60f, 1f, 44f);
            floor.gameObject.AddComponent<MeshRenderer>().sharedMaterial = Material("Floor");

            const float radius = 4f, slabs = 6f, step = 90f / slabs;
            for (int i = 0; i < slabs; i++)
            {
                float angle = (i + 0.5f) * step;
                Vector3 normal = new Vector3(Mathf.Sin(angle * Mathf.Deg2Rad), Mathf.Cos(angle * Mathf.Deg2Rad), 0f);
                BoxCollider slab = Kit.Add<BoxCollider>("Curve " + i, floor.transform);
                slab.gameObject.tag = "Curve";
                slab.transform.position = new Vector3(-12f, radius, 0f) - normal * (radius * Mathf.Cos(step / 2f * Mathf.Deg2Rad) + 0.25f);
                slab.transform.rotation = Quaternion.Euler(0f, 0f, -angle);
                slab.size = new Vector3(1.2f, 0.5f, 12f);
                slab.gameObject.AddComponent<MeshRenderer>().sharedMaterial = Material("Curve");
            }
            BoxCollider wall = Kit.Add<BoxCollider>("Wall", floor.transform);
            wall.transform.position = new Vector3(-16.5f, 8f, 0f);
            wall.size = new Vector3(1f, 8f, 12f);
            wall.gameObject.AddComponent<MeshRenderer>().sharedMaterial = Material("Floor");
        }

        /// <summary>"DoorTop": a door whose trigger ends the scene for the next one.</summary>
        public static void DoorTop(Vector3 position, int nextLevel)
        {
            Door door = Kit.Add<Door>(Trigger("DoorTop", null, position, new Vector3(2f, 3f, 1f)));
            door.nextLevel = nextLevel;
            door.fadeType = LevelsManager.FadeType.FadeToWhite;
        }

        /// <summary>"Spawn Points": one trigger volume a point, its child index being its spawn number.</summary>
        public static SpawnPointManager[] SpawnPoints(params Vector3[] positions)
        {
            Transform parent = Kit.Go("Spawn Points").transform;
            var points = new SpawnPointManager[positions.Length];
            for (int i = 0; i < positions.Length; i++)
            {
                GameObject point = Trigger("Spawn Point " + i, parent, positions[i], new Vector3(1f, 2f, 1f));
                point.GetComponent<BoxCollider>().center = new Vector3(0f, 1f, 0f);
                point.AddComponent<MeshRenderer>();
                points[i] = point.AddComponent<SpawnPointManager>();
                points[i].spawnNumber = i;
            }
            return points;
        }

        /// <summary>"Story Cutscenes": a Slate cutscene a name, each of the given length.</summary>
        public static Cutscene[] StoryCutscenes(float length, params string[] names)
        {
            Transform parent = Kit.Go("Story Cutscenes").transform;
            var cutscenes = new Cutscene[names.Length];
            for (int i = 0; i < names.Length; i++)
            {
                cutscenes[i] = StoryCutscene(names[i], parent, length);
            }
            return cutscenes;
        }

        /// <summary>A story cutscene of the given length under the parent.</summary>
        public static Cutscene StoryCutscene(string name, Transform parent, float length)
        {
            Cutscene cutscene = Kit.Add<Cutscene>(name, parent);
            cutscene.length = length;
            return cutscene;
        }

        /// <summary>A Send Message clip at the end of the cutscene: the event that hands the scene's flow on to its manager.</summary>
        public static void MessageAtEnd(Cutscene cutscene, GameObject receiver, string message)
            => ClipAtEnd<Slate.ActionClips.SendMessage>(cutscene, receiver).message = message;

        /// <summary>A clip of the actor's, in its own group and track, just before the end of the cutscene.</summary>
        public static T ClipAtEnd<T>(Cutscene cutscene, GameObject actor) where T : ActionClip
            => cutscene.AddGroup<ActorGroup>(actor).AddTrack<ActorActionTrack>().AddAction<T>(cutscene.length - 0.1f);

        /// <summary>A trigger box (size in world units) at a world position.</summary>
        public static GameObject Trigger(string name, Transform parent, Vector3 position, Vector3 size)
        {
            GameObject go = Kit.Go(name, parent);
            go.transform.position = position;
            BoxCollider box = Kit.Add<BoxCollider>(go);
            box.size = size;
            box.isTrigger = true;
            return go;
        }

        /// <summary>"Item Part N" under the parent at a world position: a spinning item in a trigger sphere, part number N.</summary>
        public static GameObject ItemPart(Transform parent, int number, Vector3 position)
        {
            GameObject item = Kit.Go("Item Part " + number, parent);
            item.transform.position = position;
            Kit.Add<SphereCollider>(item).isTrigger = true;
            Kit.Add<MeshRenderer>(item).sharedMaterial = Material("Item");
            ItemFloatSpin spin = Kit.Add<ItemFloatSpin>(item);
            spin.rotationY = true;
            spin.rotationSpeed = new Vector3(0f, 9f, 0f);
            Kit.Add<SwitchItemPart>(item).itemNumber = number;
            return item;
        }

        /// <summary>"Enemy Patrol Points" (a child a point) and "Enemy" on the first point with its danger sphere: a trigger
        /// of that radius and a Danger of that damage.</summary>
        public static SphereCollider Enemy(Vector3[] points, float radius, float damage)
        {
            Transform patrol = Kit.Go("Enemy Patrol Points").transform;
            for (int i = 0; i < points.Length; i++)
            {
                Kit.Go("Patrol Point " + i, patrol).transform.position = points[i];
            }

            GameObject enemy = Kit.Go("Enemy");
            enemy.transform.position = points[0];
            SphereCollider sphere = Kit.Add<SphereCollider>(enemy);
            sphere.isTrigger = true;
            sphere.radius = radius;
            Kit.Add<Danger>(enemy).damage = damage;
            return sphere;
        }

        /// <summary>An AudioSource on the object with a blank clip of half a second (the sound's placeholder).</summary>
        public static AudioSource Sound(GameObject go, string name)
        {
            AudioSource source = Kit.Add<AudioSource>(go);
            source.clip = AudioClip.Create(name + " Sound", 22050, 1, 44100, false);
            return source;
        }

        public static Material Material(string name) => new Material(Shader.Find("Standard")) { name = name };

        /// <summary>A gradient from one colour (near) to another (far), opaque.</summary>
        public static Gradient Gradient(Color near, Color far)
        {
            var gradient = new Gradient();
            gradient.SetKeys(new[] { new GradientColorKey(near, 0f), new GradientColorKey(far, 1f) },
                new[] { new GradientAlphaKey(1f, 0f), new GradientAlphaKey(1f, 1f) });
            return gradient;
        }
    }
}
