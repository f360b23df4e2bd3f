using Slate;
using UnityEngine;

namespace Host
{
    /// <summary>
    /// Scene 3's camera parts, far ahead of the start (z 12 to 30): straight ahead the camera volumes (set 1, then set 0
    /// again), the field of view and fog volumes that go with them and a gravity transition to set 2; left the transition
    /// along z and the fog transition; right the clear sight block, the camera limit and a billboard; the sky, the moon light
    /// and the objects that follow the player and the camera. The scene's camera gets its collision check, its clear sight,
    /// its depth of field and its stack camera. Scene 10's final scene camera is here too.
    /// </summary>
    internal static class LevelCamera
    {
        /// <summary>The layer of the colliders the camera's collision check meets ("Camera Limit").</summary>
        private const int CameraLimitLayer = 18;
        /// <summary>The layer of the colliders that clear sight turns transparent.</summary>
        private const int CameraTransparentLayer = 21;

        public static void Build(SceneMiniSetup setup, Cutscene[] story)
        {
            Transform player = GameObject.Find("Player").transform;
            ColorfulFog fog = setup.cam.GetComponent<ColorfulFog>();
            Ahead(fog);
            Left(fog);
            Right();
            CameraParts(setup.cam, player);
            Surroundings(setup.cam.transform, player);
        }

        /// <summary>
        /// Straight ahead (x -3 to 3): "Camera Volume Alt" (z 13 to 17: set 1 standing on the floor, set 2 on a left wall,
        /// set 0 again on leaving) with "Camera FOV Volume" (field of view 30); "Camera Volume Global" (z 18 to 23: set 0 on
        /// the floor) with "Colorful Fog Volume" (a near, darker fog, gone on leaving); "Camera Transition Alt" (z 24 to 29:
        /// along z, transition 1 on the floor, 2 on a left wall).
        /// </summary>
        private static void Ahead(ColorfulFog fog)
        {
            Vector3 size = new Vector3(6f, 4f, 4f);
            CameraVolumeAlt alt = Kit.Add<CameraVolumeAlt>(LevelRig.Trigger("Camera Volume Alt", null, new Vector3(0f, 2f, 15f), size));
            alt.firstGravity = EtherbornUtils.Direction.Y_Negative;
            alt.firstCameraVolume = 1;
            alt.secondGravity = EtherbornUtils.Direction.X_Negative;
            alt.secondCameraVolume = 2;
            alt.returnToSetZeroOnExit = true;
            Kit.Add<CameraFOVVolume>(LevelRig.Trigger("Camera FOV Volume", null, new Vector3(0f, 2f, 15f), size)).FOV = 30f;

            size = new Vector3(6f, 4f, 5f);
            Kit.Add<CameraVolumeGlobal>(LevelRig.Trigger("Camera Volume Global", null, new Vector3(0f, 2f, 20.5f), size)).yNegativeVolume = 0;
            ColorfulFogVolume volume = Kit.Add<ColorfulFogVolume>(LevelRig.Trigger("Colorful Fog Volume", null, new Vector3(0f, 2f, 20.5f), size));
            volume.colorfulFog = fog;
            volume.revertOnExit = true;
            volume.colorGradient = LevelRig.Gradient(new Color(0.2f, 0.25f, 0.3f), new Color(0.4f, 0.45f, 0.5f));
            volume.startDistance = 5f;
            volume.fogStart = 10f;
            volume.fogEnd = 60f;
            volume.fogDensity = 0.05f;

            CameraTransitionAlt transition = Kit.Add<CameraTransitionAlt>(LevelRig.Trigger("Camera Transition Alt", null, new Vector3(0f, 2f, 26.5f), size));
            transition.transitionZ = true;
            transition.firstGravity = EtherbornUtils.Direction.Y_Negative;
            transition.firstTargetCameraTransition = 1;
            transition.secondGravity = EtherbornUtils.Direction.X_Negative;
            transition.secondTargetCameraTransition = 2;
        }

        /// <summary>
        /// Left: "Camera Transition" (x -13 to -7, z 14 to 26: transition 1 along z) and "Colorful Fog Transition" (x -23 to
        /// -17, z 14 to 26: the fog thickens along z).
        /// </summary>
        private static void Left(ColorfulFog fog)
        {
            Vector3 size = new Vector3(6f, 4f, 12f);
            CameraTransition transition = Kit.Add<CameraTransition>(LevelRig.Trigger("Camera Transition", null, new Vector3(-10f, 2f, 20f), size));
            transition.transitionZ = true;
            transition.targetCameraTransition = 1;

            ColorfulFogTransition fogTransition = Kit.Add<ColorfulFogTransition>(LevelRig.Trigger("Colorful Fog Transition", null, new Vector3(-20f, 2f, 20f), size));
            fogTransition.colorfulFog = fog;
            fogTransition.initialGradient = fog.gradient;
            fogTransition.finalGradient = LevelRig.Gradient(new Color(0.5f, 0.4f, 0.3f), new Color(0.8f, 0.7f, 0.5f));
            fogTransition.initialFogEnd = fog.fogEnd;
            fogTransition.finalFogEnd = 80f;
        }

        /// <summary>
        /// Right: a floating "Transparent Block" (x 8 to 12, y 3 to 4, z 15) that clear sight fades while it hides the player
        /// (CameraTransparentObject); "Camera Limit", a block high over the floor (x 17 to 23, y 2.5 to 9.5, z 10 to 16) that
        /// keeps the camera 2 in front of its middle (z 15) while it stands between the camera and the player, deep enough
        /// to hold the camera there; "Billboard" (10, 2, 25) facing the camera.
        /// </summary>
        private static void Right()
        {
            BoxCollider block = Kit.Add<BoxCollider>("Transparent Block", null);
            block.gameObject.layer = CameraTransparentLayer;
            block.transform.position = new Vector3(10f, 3.5f, 15f);
            block.size = new Vector3(4f, 1f, 1f);
            Kit.Add<MeshRenderer>(block.gameObject).sharedMaterial = LevelRig.Material("Transparent Block");
            Kit.Add<CameraTransparentObject>(block.gameObject);

            BoxCollider wall = Kit.Add<BoxCollider>("Camera Limit", null);
            wall.gameObject.layer = CameraLimitLayer;
            wall.gameObject.tag = "Camera Limit";
            wall.transform.position = new Vector3(20f, 6f, 13f);
            wall.size = new Vector3(6f, 7f, 6f);
            CameraLimit limit = Kit.Add<CameraLimit>(wall.gameObject);
            limit.limitedAxis = EtherbornUtils.Direction.Z_Negative;

            GameObject billboard = Kit.Go("Billboard");
            billboard.transform.position = new Vector3(10f, 2f, 25f);
            Kit.Add<MeshRenderer>(billboard).sharedMaterial = LevelRig.Material("Billboard");
            Kit.Add<LookAtCamera>(billboard);
        }

        /// <summary>
        /// The scene's camera: its collision check (for the camera limit), clear sight, its axes drawn (CheckCameraDirection),
        /// its depth of field on the player (AM_DOF_Stack_Target) and its "Stack Camera", a child camera with the parent's
        /// field of view and its own depth of field (DOF_Stack_Target).
        /// </summary>
        private static void CameraParts(GameObject cam, Transform player)
        {
            cam.GetComponent<CameraMovement>().checkCameraCollisions = true;
            Kit.Add<ClearSight>(cam).target = player;
            Kit.Add<CheckCameraDirection>(cam);
            Kit.Add<AM_DOF_Stack_Target>(cam).focusTarget = player;

            GameObject stack = Kit.Add<Camera>("Stack Camera", cam.transform).gameObject;
            Kit.Add<ApplyParentCameraFOV>(stack);
            Kit.Add<DOF_Stack_Target>(stack).focusTarget = player;
        }

        /// <summary>
        /// "Skydome" turning over the level, "Moon Light" aimed at the origin, "Camera Path" (high at the far end, following
        /// the player's x) and "Player Light" (between the camera and the player, 5 nearer the player than the camera's plane).
        /// </summary>
        private static void Surroundings(Transform cam, Transform player)
        {
            GameObject sky = Kit.Go("Skydome");
            sky.transform.position = new Vector3(0f, 0f, 20f);
            Kit.Add<MeshRenderer>(sky).sharedMaterial = LevelRig.Material("Skydome");
            Kit.Add<Rotating_Skydome>(sky);

            Light moon = Kit.Add<Light>("Moon Light", null);
            moon.transform.position = new Vector3(20f, 40f, 25f);
            Kit.Add<MoonLightDirection>(moon.gameObject);

            GameObject path = Kit.Go("Camera Path");
            path.transform.position = new Vector3(0f, 8f, 29f);
            Kit.Add<MeshRenderer>(path).sharedMaterial = LevelRig.Material("Camera Path");
            Kit.Add<CameraPathControl>(path).player = player;

            CameraPlayerOffset offset = Kit.Add<CameraPlayerOffset>(Kit.Add<Light>("Player Light", null).gameObject);
            offset.playerGO = player;
            offset.cameraGO = cam;
        }

        /// <summary>Scene 10: "Final Scene Camera" beside the path, following the player along x (CameraMovementFinalScene).</summary>
        public static void FinalScene(SceneMiniSetup setup, Cutscene[] story)
        {
            Camera cam = Kit.Add<Camera>("Final Scene Camera", null);
            cam.transform.position = new Vector3(0f, 3f, -10f);
            cam.transform.LookAt(new Vector3(0f, 1f, 0f));
            CameraMovementFinalScene movement = Kit.Add<CameraMovementFinalScene>(cam.gameObject);
            movement.speed = 2f;
        }
    }
}
