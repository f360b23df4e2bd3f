using Slate;
using UnityEngine;
using UnityEngine.AI;

namespace Host
{
    /// <summary>What kills the player in the levels: Danger volumes, which drain the player's health while it is inside.</summary>
    internal static class LevelHazards
    {
        /// <summary>
        /// Scene 3: a pool of poison water right of the path at the checkpoint (x 2 to 8, z 0 to 4); half a second in it
        /// kills, the camera shaking meanwhile.
        /// </summary>
        public static void PoisonWater(SceneMiniSetup setup, Cutscene[] story)
        {
            GameObject water = LevelRig.Trigger("Poison Water", null, new Vector3(5f, 0.25f, 2f), new Vector3(6f, 0.5f, 4f));
            Kit.Add<MeshRenderer>(water).sharedMaterial = LevelRig.Material("Poison Water");
            Danger danger = Kit.Add<Danger>(water);
            danger.damage = 20f;
            danger.shakeType = Danger.DamageShake.duration;
        }

        /// <summary>
        /// Scene 5: an enemy (EnemyManagerNav on a navigation agent, with its danger sphere) that patrols left of the start
        /// between the "Enemy Patrol Points" (x = -9, z = -3 and 3), wakes when the player comes within 4.5 and chases it, or
        /// backs off from a player holding an item part. Its retreat goes to dangerRadius from the player's centre, which is
        /// up to the detection radius plus the centre's height (1) away while the enemy sees the player: so 5.5.
        /// </summary>
        public static void PatrollingEnemy(SceneMiniSetup setup, Cutscene[] story)
        {
            SphereCollider sphere = LevelRig.Enemy(new[] { new Vector3(-9f, 0f, -3f), new Vector3(-9f, 0f, 3f) }, 5.5f, 10f);
            GameObject enemy = sphere.gameObject;
            Kit.Add<NavMeshAgent>(enemy);
            GameObject blob = Kit.Go("Enemy Blob", enemy.transform);
            Kit.Add<MeshRenderer>(blob).sharedMaterial = LevelRig.Material("Enemy");
            GameObject waves = Kit.Go("Enemy Waves", enemy.transform);
            Kit.Add<MeshRenderer>(waves).sharedMaterial = LevelRig.Material("Enemy Waves");
            EnemyManagerNav manager = Kit.Add<EnemyManagerNav>(enemy);
            manager.enemyBlob = blob;
            manager.enemyWaves = waves;
            manager.detectionRadius = 4.5f;
            manager.dangerRadius = sphere.radius;
            manager.useDebugColors = true;
            manager.playerDamageParticleSystem = Kit.Add<ParticleSystem>("Player Damage Particles", enemy.transform);
        }
    }
}
