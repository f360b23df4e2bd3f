using FMODUnity;
using Slate;
using UnityEngine;
using UnityEngine.UI;
using static FMODEventsManager;

namespace Host
{
    /// <summary>
    /// Scene 4's scenery, ahead of the portals (z 8 to 30, x -28 to 28), reached past them by x = 2 and a cross way at
    /// z = 18. Before the way (z 9 to 15, x = -24, -16, -8, 8, 16, 24) and beyond it (z 21 to 27, x = -24 to 24 by 8)
    /// stand the pieces that answer the player, each its trigger volume (6 wide, 4 high, 6 deep) with its cubes on the far
    /// side from the way; along the back (z about 29.5) and overhead the pieces that only move or scroll. Right of the start,
    /// a lookout to climb above the height where the hub's music changes.
    /// </summary>
    internal static class LevelScenery
    {
        private static readonly Vector3 Room = new Vector3(6f, 4f, 6f);

        public static void Build(SceneMiniSetup setup, Cutscene[] story)
        {
            ReactionCubes();
            NearCubes();
            Mazes();
            Reveals();
            Panels();
            Pyramid();
            BackCubes();
            BackSurfaces(story[0]);
            Lookout();
        }

        /// <summary>
        /// "Movement Reaction Cubes" (IndividualMovementReactionCubes, x = -24): three cubes rise out of the floor each while
        /// the player stands within 4 of its start point, and sink back; "Scale Reaction Cubes" (IndividualScaleReactionCubes,
        /// x = -16): three cubes grow from a tenth to full size each while the player's centre is within 4 of it.
        /// </summary>
        private static void ReactionCubes()
        {
            GameObject moving = Volume("Movement Reaction Cubes", -24f, 12f);
            IndividualMovementReactionCubes movement = Kit.Add<IndividualMovementReactionCubes>(moving);
            (movement.cubes, movement.startPositions, movement.endPositions) = Path(moving.transform, Row(-2f, -0.5f), Vector3.up);
            movement.nearDistance = 4f;
            movement.distanceType = IndividualMovementReactionCubes.DistanceType.Real;
            movement.positionLerpSpeedNear = 2f;
            movement.positionLerpSpeedFar = 2f;
            movement.movementCurve = Curve();

            GameObject scaling = Volume("Scale Reaction Cubes", -16f, 12f);
            IndividualScaleReactionCubes scale = Kit.Add<IndividualScaleReactionCubes>(scaling);
            scale.cubes = Cubes("Cubes", scaling.transform, Row(-2f, 0.5f));
            scale.startScale = Vector3.one * 0.1f;
            scale.endScale = Vector3.one;
            scale.nearDistance = 4f;
            scale.scaleLerpSpeedNear = 2f;
            scale.scaleLerpSpeedFar = 2f;
            scale.scaleCurve = Curve();
            scale.cubeEndSound = LevelRig.Sound(scaling, scaling.name);
        }

        /// <summary>
        /// "Near Cubes" (TwoPositionNearCubes, x = -8): all its cubes rise from the floor to float while the player is in its
        /// volume; "Near Scale Cubes" (TwoPositionNearCubes_Scale, x = 8): all its cubes shrink away while the player is in.
        /// </summary>
        private static void NearCubes()
        {
            GameObject moving = Volume("Near Cubes", -8f, 12f);
            TwoPositionNearCubes near = Kit.Add<TwoPositionNearCubes>(moving);
            (near.cubes, near.startPositions, near.endPositions) = Path(moving.transform, Row(-2f, -0.5f), 2f * Vector3.up);
            near.movementSpeed = 1f;
            near.movementCurve = Curve();

            GameObject scaling = Volume("Near Scale Cubes", 8f, 12f);
            TwoPositionNearCubes_Scale scale = Kit.Add<TwoPositionNearCubes_Scale>(scaling);
            scale.cubes = Cubes("Cubes", scaling.transform, Row(2f, 0.5f));
            scale.scaleSpeed = 1f;
            scale.originalScale = Vector3.one;
            scale.endScale = Vector3.zero;
            scale.scaleCurve = Curve();
        }

        /// <summary>
        /// The maze pieces, each cube answering the player near it while the player is in the piece's volume (MazeMatrix: near
        /// the maze): "Maze Transforms" (MazeMatrixTransforms, x = 16) lifts a cube 2 within 3.5 across the floor;
        /// "Maze Transforms Edit" (MazeMatrixTransforms_Edit, x = 24) slides a cube 1 away within 3.5 of its start;
        /// "Maze Transforms Scale" (MazeMatrixTransforms_Scale, x = -24 beyond) shrinks a cube away within 3.5 of its
        /// centre; "Maze Matrix" (MazeMatrix, x = -16 beyond, two rows either side of the way in) lifts a cube 1 within 2.5
        /// once the player is within 6 of the maze.
        /// </summary>
        private static void Mazes()
        {
            GameObject lifting = Volume("Maze Transforms", 16f, 12f);
            MazeMatrixTransforms lift = Kit.Add<MazeMatrixTransforms>(lifting);
            (lift.cubes, lift.startPositions, lift.endPositions) = Path(lifting.transform, Row(2f, 0.5f), 2f * Vector3.up);
            lift.nearDistance = 3.5f;
            lift.positionLerpSpeedNear = 3f;
            lift.positionLerpSpeedFar = 1.5f;
            LevelRig.Sound(lifting, lifting.name);

            GameObject sliding = Volume("Maze Transforms Edit", 24f, 12f);
            MazeMatrixTransforms_Edit slide = Kit.Add<MazeMatrixTransforms_Edit>(sliding);
            (slide.cubes, slide.startPositions, slide.endPositions) = Path(sliding.transform, Row(2f, 0.5f), Vector3.right);
            slide.nearDistance = 3.5f;
            slide.positionLerpSpeedNear = 3f;
            slide.positionLerpSpeedFar = 1.5f;
            slide.nearStartPosition = true;
            LevelRig.Sound(sliding, sliding.name);

            GameObject scaling = Volume("Maze Transforms Scale", -24f, 24f);
            MazeMatrixTransforms_Scale scale = Kit.Add<MazeMatrixTransforms_Scale>(scaling);
            scale.cubes = Cubes("Cubes", scaling.transform, Row(-2f, 0.5f));
            scale.nearDistance = 3.5f;
            scale.scaleLerpSpeedNear = 3f;
            scale.scaleLerpSpeedFar = 1.5f;
            scale.startScale = Vector3.one;
            scale.endScale = Vector3.zero;

            GameObject maze = Kit.Go("Maze Matrix");
            maze.transform.position = new Vector3(-16f, 0f, 24f);
            Cubes("Row 0", maze.transform, Row(-2f, 0.5f));
            Cubes("Row 1", maze.transform, Row(2f, 0.5f));
            MazeMatrix matrix = Kit.Add<MazeMatrix>(maze);
            matrix.distanciaCercaMaze = 6f;
            matrix.distanciaCerca = 2.5f;
            matrix.offsetCerca = new Vector3(0f, 1f, 0f);
            matrix.positionLerpSpeedNear = 3f;
            matrix.positionLerpSpeedFar = 1.5f;
            LevelRig.Sound(maze, maze.name);
        }

        /// <summary>
        /// "Activate Children" (ActivateChildrenOnTriggerEnter, x = -8 beyond): the player's first entry brings up its hidden
        /// children, two cubes and a particle burst (ParticleSystemAutoDestroy) that removes itself once its particles are
        /// gone (at once here: nothing plays it, and the stand-in's particles live only while their system plays).
        /// "Fade In Panel" (FadeInPanelOnCanvas, x = 16 beyond) shows the "Hint Panel" of the "Scenery Canvas" and its first
        /// child while the player is in.
        /// </summary>
        private static void Reveals()
        {
            GameObject reveal = Volume("Activate Children", -8f, 24f);
            Cubes("Revealed Cubes", reveal.transform, Row(-2f, 0.5f, 2)).gameObject.SetActive(false);
            GameObject burst = Kit.Add<ParticleSystem>("Reveal Burst", reveal.transform).gameObject;
            Kit.Add<ParticleSystemAutoDestroy>(burst);
            burst.SetActive(false);
            Kit.Add<ActivateChildrenOnTriggerEnter>(reveal).onlyTriggerOnce = true;

            Transform canvas = Kit.Add<Canvas>("Scenery Canvas", null).transform;
            Image panel = Kit.Add<Image>("Hint Panel", canvas);
            Kit.Label("Hint Text", panel.transform);
            Kit.Add<Image>("Hint Icon", panel.transform);
            FadeInPanelOnCanvas fade = Kit.Add<FadeInPanelOnCanvas>(Volume("Fade In Panel", 16f, 24f));
            fade.targetPanel = panel.transform;
            fade.childToShow = 1;
        }

        /// <summary>
        /// Beyond the way, a panel (a spinning ItemFloatSpin target, child of its volume) rises and grows out of the floor
        /// while the player is in: "Pop Up Panel" (PopUpPanel, x = 0) and "Pop Up Panel New" (PopUpPanelNew, x = 8).
        /// </summary>
        private static void Panels()
        {
            GameObject old = Volume("Pop Up Panel", 0f, 24f);
            PopUpPanel popUp = Kit.Add<PopUpPanel>(old);
            popUp.target = Panel(old).gameObject;
            popUp.speed = 1f;

            GameObject fresh = Volume("Pop Up Panel New", 8f, 24f);
            PopUpPanelNew popUpNew = Kit.Add<PopUpPanelNew>(fresh);
            popUpNew.target = Panel(fresh).transform;
            popUpNew.enableTargetScript = true;
            popUpNew.curve = Curve();
            popUpNew.speed = 1.5f;
        }

        /// <summary>
        /// "CubePyramid" (CubePyramidAnimation) at the back right: three cubes stepped up 8 apart come down into a bridge at
        /// floor level when the player enters the "Final Bridge" (FinalBridgeEvents, x = 24 beyond).
        /// </summary>
        private static void Pyramid()
        {
            GameObject pyramid = Kit.Go("CubePyramid");
            pyramid.transform.position = new Vector3(24f, 0f, 28.5f);
            Transform cubes = Cubes("Cubes", pyramid.transform, Line(new Vector3(-2f, 0.5f, 0f), new Vector3(2f, 8f, 0f), 3));
            CubePyramidAnimation animation = Kit.Add<CubePyramidAnimation>(pyramid);
            animation.cubes = new GameObject[cubes.childCount];
            for (int i = 0; i < cubes.childCount; i++)
            {
                animation.cubes[i] = cubes.GetChild(i).gameObject;
            }
            animation.speed = 0.5f;
            Kit.Add<FinalBridgeEvents>(Volume("Final Bridge", 24f, 24f)).pyramid = pyramid;
        }

        /// <summary>
        /// Along the back and overhead, cubes that move by themselves: waving (CubeWaves), going to and fro and swelling and
        /// shrinking (TwoPositionMovementCubes, TwoPositionMovementCubes_Scale), drifting high up (RandomMovement between x -30
        /// and 50, RandomMovementFocus between -15 and 15) and orbiting (Trayectoria).
        /// </summary>
        private static void BackCubes()
        {
            Kit.Add<CubeWaves>(Shapes("Cube Waves", new Vector3(-22f, 0.25f, 29.5f), 1f, 8)).waveSource1 = new Vector3(-26f, 0f, 29.5f);

            GameObject moving = Kit.Go("Moving Cubes");
            moving.transform.position = new Vector3(-12f, 0f, 29.5f);
            TwoPositionMovementCubes movement = Kit.Add<TwoPositionMovementCubes>(moving);
            Vector3[] row = Line(new Vector3(-2f, 0.5f, 0f), 2f * Vector3.right, 3);
            (movement.cubes, movement.startPositions, movement.endPositions) = Path(moving.transform, row, 2f * Vector3.up);
            movement.movementSpeed = 0.5f;
            movement.movementCurve = Curve();

            GameObject pulsing = Kit.Go("Pulsing Cubes");
            pulsing.transform.position = new Vector3(-4f, 0f, 29.5f);
            TwoPositionMovementCubes_Scale pulse = Kit.Add<TwoPositionMovementCubes_Scale>(pulsing);
            pulse.cubes = Cubes("Cubes", pulsing.transform, row);
            pulse.scaleSpeed = 0.5f;
            pulse.originalScale = Vector3.one;
            pulse.endScale = Vector3.zero;
            pulse.scaleCurve = Curve();

            Kit.Add<RandomMovement>(Shapes("Drifting Cubes", new Vector3(0f, 14f, 30f), 20f, 3));
            Kit.Add<RandomMovementFocus>(Shapes("Drifting Focus Cubes", new Vector3(0f, 10f, 30f), 10f, 3));
            Trayectoria orbit = Kit.Add<Trayectoria>(Shape("Orbiting Cube", new Vector3(0f, 6f, 27f)));
            orbit.horizontal = true;
            orbit.vertical = true;
        }

        /// <summary>
        /// Along the back, surfaces whose materials change by themselves: two extruding stones (NormalExtrusion,
        /// NormalExtrusionChangeMaterial) whose animation the hub's intro cutscene starts at its end, two crossing planes
        /// (PlaneIntersection), water (WaterWaves on a plane's four corners, WaterWavesShader) and scrolling textures
        /// (ScrollingTexture, ScrollingTextureEnemy, ScrollingWaterfallTexture).
        /// </summary>
        private static void BackSurfaces(Cutscene intro)
        {
            GameObject extruding = Shape("Extruding Stone", new Vector3(4f, 1f, 29.5f));
            Kit.Add<NormalExtrusion>(extruding).endOffset = 1f;
            LevelRig.MessageAtEnd(intro, extruding, nameof(NormalExtrusion.TriggerAnimation));
            GameObject rebuilt = Shape("Rebuilt Stone", new Vector3(7f, 1f, 29.5f));
            NormalExtrusionChangeMaterial rebuild = Kit.Add<NormalExtrusionChangeMaterial>(rebuilt);
            rebuild.materialOne = rebuilt.GetComponent<Renderer>().sharedMaterial;
            rebuild.materialTwo = LevelRig.Material("Rebuilt Stone Explosion");
            rebuild.explosionCenter = Kit.Go("Explosion Center", rebuilt.transform).transform;
            rebuild.endOffset = 1f;
            LevelRig.MessageAtEnd(intro, rebuilt, nameof(NormalExtrusionChangeMaterial.TriggerAnimation));

            PlaneIntersection planes = Kit.Add<PlaneIntersection>("Plane Intersection", null);
            planes.transform.position = new Vector3(11f, 2f, 29.5f);
            planes.plane1 = Shape("Plane 1", planes.transform.position);
            planes.plane2 = Shape("Plane 2", planes.transform.position);
            planes.plane2.transform.rotation = Quaternion.Euler(0f, 0f, 90f);
            planes.playerSphere = Shape("Player Sphere", planes.transform.position);
            foreach (GameObject part in new[] { planes.plane1, planes.plane2, planes.playerSphere })
            {
                part.transform.SetParent(planes.transform, true);
            }

            GameObject water = Shape("Water", new Vector3(16f, 0.05f, 29f));
            var plane = new Mesh { name = "Water Plane" };
            plane.vertices = new[] { new Vector3(-2f, 0f, -1f), new Vector3(2f, 0f, -1f), new Vector3(-2f, 0f, 1f), new Vector3(2f, 0f, 1f) };
            Kit.Add<MeshFilter>(water).sharedMesh = plane;
            Kit.Add<WaterWaves>(water);
            GameObject surface = Shape("Water Surface", new Vector3(21f, 0.05f, 29f));
            Kit.Add<MeshFilter>(surface).sharedMesh = new Mesh { name = "Water Surface Plane" };
            WaterWavesShader shader = Kit.Add<WaterWavesShader>(surface);
            shader.attenuation = 0.5f;
            shader.ambientAdjustment = 1f;

            Kit.Add<ScrollingTexture>(Shape("Scrolling Stream", new Vector3(0f, 0.02f, 29.5f)));
            Kit.Add<ScrollingTextureEnemy>(Shape("Scrolling Shadow", new Vector3(0f, 4f, 29.9f)));
            Kit.Add<ScrollingWaterfallTexture>(Shape("Waterfall", new Vector3(26f, 3f, 29.9f)));
        }

        /// <summary>
        /// "Lookout" right of the start (x 12 to 24, z -8 to -4): three solid steps along x whose tops are 4, 8 and 12 above
        /// the floor, each a jump up from the one before. Above 10 the hub's music follows the player's height through its
        /// first parameter (EndlessTreeAmbientVolumeController), "Height", declared for the hub's music events.
        /// </summary>
        private static void Lookout()
        {
            for (var music = MusicEvent.Level00TheEndlessTree01; music <= MusicEvent.Level00TheEndlessTree04; music++)
            {
                RuntimeManager.DeclareParameters(man.fmodEventsManager.GetFMODEventStringFromEnum(music), "Height");
            }
            Transform lookout = Kit.Go("Lookout").transform;
            for (int i = 1; i <= 3; i++)
            {
                BoxCollider step = Kit.Add<BoxCollider>("Step " + i, lookout);
                step.transform.position = new Vector3(10f + 4f * i, 2f * i, -6f);
                step.size = new Vector3(4f, 4f * i, 4f);
                Kit.Add<MeshRenderer>(step.gameObject).sharedMaterial = LevelRig.Material("Step");
            }
        }

        /// <summary>A trigger volume (Room) standing on the floor at (x, z).</summary>
        private static GameObject Volume(string name, float x, float z)
        {
            GameObject volume = LevelRig.Trigger(name, null, new Vector3(x, 0f, z), Room);
            volume.GetComponent<BoxCollider>().center = new Vector3(0f, Room.y / 2f, 0f);
            return volume;
        }

        /// <summary>A group of solid cubes (box collider and renderer) at local points.</summary>
        private static Transform Cubes(string name, Transform parent, Vector3[] points)
        {
            Transform group = Kit.Go(name, parent).transform;
            for (int i = 0; i < points.Length; i++)
            {
                BoxCollider cube = Kit.Add<BoxCollider>("Cube " + i, group);
                cube.transform.localPosition = points[i];
                Kit.Add<MeshRenderer>(cube.gameObject).sharedMaterial = LevelRig.Material("Scenery Cube");
            }
            return group;
        }

        /// <summary>
        /// "Cubes" at local points, "Start Positions" (markers on the same points) and "End Positions" (markers a step
        /// further): the children paired by index.
        /// </summary>
        private static (Transform cubes, Transform starts, Transform ends) Path(Transform parent, Vector3[] points, Vector3 step)
        {
            Transform starts = Kit.Go("Start Positions", parent).transform, ends = Kit.Go("End Positions", parent).transform;
            for (int i = 0; i < points.Length; i++)
            {
                Kit.Go("Start " + i, starts).transform.localPosition = points[i];
                Kit.Go("End " + i, ends).transform.localPosition = points[i] + step;
            }
            return (Cubes("Cubes", parent, points), starts, ends);
        }

        /// <summary>A group of cubes that are only drawn (renderers), in a row along x centred on a world position.</summary>
        private static GameObject Shapes(string name, Vector3 position, float spacing, int count)
        {
            GameObject group = Kit.Go(name);
            group.transform.position = position;
            for (int i = 0; i < count; i++)
            {
                MeshRenderer cube = Kit.Add<MeshRenderer>("Cube " + i, group.transform);
                cube.sharedMaterial = LevelRig.Material("Scenery Cube");
                cube.transform.localPosition = new Vector3(spacing * (i - (count - 1) / 2f), 0f, 0f);
            }
            return group;
        }

        /// <summary>A drawn object (renderer with its own placeholder material) at a world position.</summary>
        private static GameObject Shape(string name, Vector3 position)
        {
            MeshRenderer shape = Kit.Add<MeshRenderer>(name, null);
            shape.transform.position = position;
            shape.sharedMaterial = LevelRig.Material(name);
            return shape.gameObject;
        }

        /// <summary>The pop-up panel's target, spinning (ItemFloatSpin) about the panels' up place (5 above the floor) once up.</summary>
        private static ItemFloatSpin Panel(GameObject volume)
        {
            MeshRenderer panel = Kit.Add<MeshRenderer>("Panel", volume.transform);
            panel.sharedMaterial = LevelRig.Material("Panel");
            ItemFloatSpin spin = Kit.Add<ItemFloatSpin>(panel.gameObject);
            spin.center = new Vector3(0f, 5f, 0f);
            spin.rotationY = true;
            spin.rotationSpeed = new Vector3(0f, 9f, 0f);
            return spin;
        }

        /// <summary>Local points 2 apart along z, centred, at x and y.</summary>
        private static Vector3[] Row(float x, float y, int count = 3) => Line(new Vector3(x, y, 1f - count), 2f * Vector3.forward, count);

        private static Vector3[] Line(Vector3 first, Vector3 step, int count)
        {
            var points = new Vector3[count];
            for (int i = 0; i < count; i++)
            {
                points[i] = first + step * i;
            }
            return points;
        }

        private static AnimationCurve Curve() => AnimationCurve.EaseInOut(0f, 0f, 1f, 1f);
    }
}
