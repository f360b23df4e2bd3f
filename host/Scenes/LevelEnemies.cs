using Slate;
using UnityEngine;
using UnityEngine.AI;

namespace Host
{
    /// <summary>
    /// Scene 8's enemies right of the start and ahead, and its water left of it: the enemy (EnemyManager) patrolling its "Enemy
    /// Patrol Points", the spider (SpiderManager), the chaser (EnemyMovement), and a pool that splashes under the wading player,
    /// with its fish and the splashes of its falls.
    /// </summary>
    internal static class LevelEnemies
    {
        public static void Build(SceneMiniSetup setup, Cutscene[] story)
        {
            Enemy();
            Kit.Add<SpiderManager>(Agent("Spider", new Vector3(22f, 0f, 0f)));
            Kit.Add<EnemyMovement>(Agent("Chaser", new Vector3(12f, 0f, 12f)));
            Water();
        }

        /// <summary>
        /// The enemy (EnemyManager, with its danger sphere, its body as child 0 and a rigidbody without gravity that its patrol
        /// drives) patrols right of the start between the "Enemy Patrol Points" (z = -6, x = 8 and 16), wakes when the player
        /// comes within 4 and charges; the charge ends on the player's centre, so its danger kills within a ninth of a second.
        /// It retreats from a player holding an item part.
        /// </summary>
        private static void Enemy()
        {
            SphereCollider sphere = LevelRig.Enemy(new[] { new Vector3(8f, 0f, -6f), new Vector3(16f, 0f, -6f) }, 1.5f, 90f);
            GameObject enemy = sphere.gameObject;
            Kit.Add<MeshRenderer>("Enemy Body", enemy.transform).sharedMaterial = LevelRig.Material("Enemy");
            Kit.Add<Rigidbody>(enemy).useGravity = false;
            EnemyManager manager = Kit.Add<EnemyManager>(enemy);
            manager.detectionRadius = 4f;
            manager.dangerRadius = sphere.radius;
        }

        /// <summary>An enemy on a navigation agent, its body a child.</summary>
        private static GameObject Agent(string name, Vector3 position)
        {
            GameObject enemy = Kit.Go(name);
            enemy.transform.position = position;
            Kit.Add<NavMeshAgent>(enemy);
            Kit.Add<MeshRenderer>(name + " Body", enemy.transform).sharedMaterial = LevelRig.Material(name);
            return enemy;
        }

        /// <summary>
        /// On the fish's square left of the start (x -10 to 0, z -10 to 10, the corners FishManager patrols): still water whose
        /// trigger splashes under the wading player (WaterPlayerSplashes, with its splash prefab), its fish (FishManager) and,
        /// at its far side, the splashes of its falls (WaterSplashes, a particle system a splash).
        /// </summary>
        private static void Water()
        {
            GameObject water = LevelRig.Trigger("Water", null, new Vector3(-5f, 0.25f, 0f), new Vector3(11f, 0.5f, 21f));
            Kit.Add<MeshRenderer>(water).sharedMaterial = LevelRig.Material("Water");
            WaterPlayerSplashes splashes = Kit.Add<WaterPlayerSplashes>(water);
            splashes.waterSplashPlayer = Kit.Add<ParticleSystem>("Water Splash Player", water.transform).gameObject;
            splashes.flowingWater = false;
            splashes.positionOffset = new Vector3(0f, 0.25f, 0f);
            splashes.rotationOffset = new Vector3(-90f, 0f, 0f);

            Kit.Add<FishManager>(Agent("Fish", new Vector3(-10f, -0.3f, -10f)));

            GameObject falls = Kit.Go("Water Splashes");
            falls.transform.position = new Vector3(-5f, 0f, 10f);
            for (int i = 0; i < 3; i++)
            {
                Kit.Add<ParticleSystem>("Splash " + i, falls.transform).transform.localPosition = new Vector3(2f * i - 2f, 0f, 0f);
            }
            Kit.Add<WaterSplashes>(falls);
        }
    }
}
