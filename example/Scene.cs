// The host's scene: what the game's scene file and prefabs hold, built in code. Every object,
// serialized field, road template, theme, shop ball and UI panel the scripts name; blank meshes,
// materials and sprites stand for the missing art.
using System;
using System.Collections.Generic;
using TallaFen.Tools.Shop;
using TallaFen.Tools.Shop.View;
using UnityEngine;
using UnityEngine.UI;
using UnityStandardAssets.Cameras;
using UnityStandardAssets.ImageEffects;

namespace CloudBall.Example
{
    /// <summary>
    /// Builds in code the whole scene that the game's scripts expect, and keeps the pieces the host
    /// reads in public fields. Build makes the instance, and BuildAll runs the steps in a fixed
    /// order: the prefab parent, the camera chain, the ball and start tiles, then BuildRoad,
    /// BuildManagers, BuildShop and BuildUI, and last the game manager. The game manager is wired
    /// from fields those steps set (Spawner, UICanvas, Shop, Panels). Small static helpers make
    /// objects, colliders, labels, pictures and data records. Templates sit under the shared
    /// mPrefabs parent while live objects sit at the root, and every UI panel starts hidden by a
    /// zero scale rather than by deactivation.
    /// </summary>
    public class Scene
    {
        public GameMgr Game;
        public BallHero Hero;
        public EdgeSpawner Spawner;
        public LevelGenerator Generator;
        public SceneMgr SceneMgr;
        public Canvas UICanvas;
        public Shop Shop;
        /// <summary>
        /// BuildUI fixes the order: home, round, end, settings, switch, tutorial. BuildAll casts
        /// entries 0, 1, 2, 4 and 5 to their panel types, so reordering this array breaks those
        /// casts.
        /// </summary>
        public GameUIPanel[] Panels;

        /// <summary>
        /// Parent of every template. It is set at the start of BuildAll, before BuildRoad,
        /// WallTemplate and PathTemplateObject use it.
        /// </summary>
        Transform mPrefabs;

        /// <summary>
        /// The constructor adds the given components. SetParent with worldPositionStays false keeps
        /// the new object's default transform as its local transform, so positions set later
        /// through localPosition are relative to the parent.
        /// </summary>
        static GameObject Go(string name, Transform parent = null, params Type[] components)
        {
            var go = new GameObject(name, components);
            if (parent != null) go.transform.SetParent(parent, false);
            return go;
        }

        /// <summary>
        /// Only the bounds are set, centred on the origin, so a size spans half each way: a 16-wide
        /// tile covers x from -8 to 8. The mesh has no vertices.
        /// </summary>
        static Mesh Box(string name, float x, float y, float z)
        {
            return new Mesh { name = name, bounds = new Bounds(Vector3.zero, new Vector3(x, y, z)) };
        }

        /// <summary>A mesh, a blank material and, when given, a collider with a tag.</summary>
        static GameObject Solid(string name, Transform parent, Mesh mesh, string material, string tag = null, bool trigger = true)
        {
            var go = Go(name, parent);
            go.AddComponent<MeshFilter>().sharedMesh = mesh;
            go.AddComponent<Renderer>().sharedMaterial = new Material(material);
            // With no tag, no collider is added, so tiles, the start tile, the platform and the
            // shop balls get none. The ball and the walls pass trigger false and get a solid
            // collider; every other tagged solid gets a trigger.
            if (tag != null)
            {
                go.tag = tag;
                go.AddComponent<Collider>().isTrigger = trigger;
            }
            return go;
        }

        /// <summary>
        /// The cast through Component returns the sized trigger itself when T is Collider. For any
        /// other T, a new component of that type is added beside the trigger, so a PathCollider
        /// comes back on an object that already carries its collider.
        /// </summary>
        static T Trigger<T>(string name, Transform parent, string tag, Vector3 size) where T : Component
        {
            var go = Go(name, parent);
            go.tag = tag;
            var col = go.AddComponent<Collider>();
            col.isTrigger = true;
            col.size = size;
            return typeof(T) == typeof(Collider) ? (T)(Component)col : go.AddComponent<T>();
        }

        /// <summary>
        /// The RectTransform makes it a UI element. The text defaults to empty, and the host's
        /// ShowPanel skips empty texts, so unlabelled fields print nothing until the game fills
        /// them.
        /// </summary>
        static Text Label(string name, Transform parent, string text = "")
        {
            var t = Go(name, parent, typeof(RectTransform)).AddComponent<Text>();
            t.text = text;
            return t;
        }

        /// <summary>
        /// Each call makes a new sprite named by the argument, and that name is what the host's
        /// ShowPanel prints after the image's name.
        /// </summary>
        static Image Picture(string name, Transform parent, string sprite)
        {
            var image = Go(name, parent, typeof(RectTransform)).AddComponent<Image>();
            image.sprite = new Sprite(sprite);
            return image;
        }

        /// <summary>A button: an image that idles and has an animator, as on the home and end screens.</summary>
        static GameObject Button(string name, Transform parent, string sprite)
        {
            var image = Picture(name, parent, sprite);
            image.gameObject.AddComponent<Button>();
            image.gameObject.AddComponent<Animator>();
            image.gameObject.AddComponent<ButtonAnimator>();
            return image.gameObject;
        }

        /// <summary>
        /// The object is named after the panel type, for example "StartUI". A zero scale hides it
        /// and everything under it, because the host's OnScreen walks up the parents and treats any
        /// scale x at or below zero as off screen.
        /// </summary>
        static T Panel<T>(Transform canvas) where T : GameUIPanel
        {
            var go = Go(typeof(T).Name, canvas, typeof(RectTransform));
            go.transform.localScale = Vector3.zero;
            return go.AddComponent<T>();
        }

        /// <summary>
        /// A negative speed runs forward, since forward is -z. The host prints -m_Speed.z, so -80
        /// shows as speed 80.
        /// </summary>
        static PathSettings Settings(float speed, float rotationX)
        {
            return new PathSettings { m_HeroSpeed = speed, m_RoatationX = rotationX };
        }

        /// <summary>
        /// Reads the numbers as x, z pairs: Coins(0, 60, 3, 140) gives (0, 60) and (3, 140). The
        /// integer division drops a trailing unpaired number.
        /// </summary>
        static Vector2[] Coins(params float[] xy)
        {
            var result = new Vector2[xy.Length / 2];
            for (int i = 0; i < result.Length; i++) result[i] = new Vector2(xy[2 * i], xy[2 * i + 1]);
            return result;
        }

        /// <summary>
        /// Walls always sit at height 0 in the path's space; only x and z vary.
        /// </summary>
        static WallData Wall(WallType type, Side side, float x, float z)
        {
            return new WallData { m_WallType = type, m_Side = side, m_Position = new Vector3(x, 0f, z) };
        }

        /// <summary>
        /// Each call wraps the data in a new template. Plain data used in several lists gets a
        /// separate template each time, but all of them share the same PathData object.
        /// </summary>
        static LevelSection Section(PathData data, float probability)
        {
            return new LevelSection { m_Template = new PathTemplate { m_Data = data }, m_Probability = probability };
        }

        /// <summary>
        /// Instance fields are filled by BuildAll, so the static entry point only creates the
        /// instance and runs it.
        /// </summary>
        public static Scene Build()
        {
            var scene = new Scene();
            scene.BuildAll();
            return scene;
        }

        void BuildAll()
        {
            // Templates lie where pooled objects are parked (ModulePool.HideObj); only their x and y are read.
            var prefabs = Go("Prefabs");
            // Marks the parent as a prefab, and the objects under it are treated as templates.
            prefabs.isPrefab = true;
            prefabs.transform.position = new Vector3(0f, 0f, 9999f);
            mPrefabs = prefabs.transform;

            // Camera: FollowHero keeps the follower behind the ball and turns it to the ball's side;
            // the rig under it is tilted by the game (FreeLookCam), the camera under that renders;
            // the backdrop beside the rig is tilted with it.
            var follower = Go("CameraFollower");
            // Starts 25 up and 45 behind the ball; behind is +z because the run goes toward -z.
            follower.transform.position = new Vector3(0f, 25f, 45f);
            var rig = Go("CameraRig", follower.transform);
            rig.transform.localEulerAngles = new Vector3(20f, 0f, 0f);
            var freeLook = rig.AddComponent<FreeLookCam>();
            var pivot = Go("Pivot", rig.transform);
            var cameraGo = Go("Main Camera", pivot.transform);
            var camera = cameraGo.AddComponent<Camera>();
            var backdrop = Go("CameraBackdrop", follower.transform);
            // The backdrop copies the rig's 20-degree tilt only once, here at build time.
            backdrop.transform.localEulerAngles = rig.transform.localEulerAngles;
            var blur = cameraGo.AddComponent<MotionBlur>();

            // The ball.
            var ball = Solid("Ball", null, Box("BallMesh", 1f, 1f, 1f), "Ball (0)", "Player", false);
            ball.transform.position = new Vector3(0f, 1f, 0f);
            ball.AddComponent<Rigidbody>().isKinematic = true;
            // The shadow hangs under the ground object rather than the ball; FollowCollider ties
            // that ground object to the ball through m_Target.
            var ground = Go("GroundCollider");
            ground.transform.position = new Vector3(0f, 0f, 0f);
            var shadow = Go("Shadow", ground.transform).AddComponent<SpriteRenderer>();
            shadow.color = new Color(0f, 0f, 0f, 0.5f);
            var tail = Go("Tail", ball.transform).AddComponent<ParticleSystem>();
            Hero = ball.AddComponent<BallHero>();
            Hero.m_Tail = tail;
            Hero.m_ShadowRenderer = shadow;
            var followCollider = ground.AddComponent<FollowCollider>();
            followCollider.m_Target = ball.transform;
            Hero.m_GroundCollider = followCollider;
            var controller = ball.AddComponent<BallController>();
            controller.m_Target = Hero;
            var followHero = follower.AddComponent<FollowHero>();
            followHero.m_target = Hero;

            // The start tile and platform have edges of their own, beside the two tiles.
            var startTile = Solid("StartTile", null, Box("TileMesh", 16f, 1f, PathData.TILE_LENGTH), "Tile").AddComponent<Tile>();
            startTile.m_Type = RoadType.Normal;
            var platform = Solid("Platform", null, Box("TileMesh", 16f, 1f, PathData.TILE_LENGTH), "Tile").AddComponent<Tile>();
            platform.m_Type = RoadType.Normal;
            platform.transform.position = new Vector3(0f, 0f, PathData.TILE_LENGTH);
            // Each edge is centred at half a tile length and is two tile lengths long, so it spans
            // from -0.5 to 1.5 tile lengths: both tiles, end to end. At x of ±9, the edges lie
            // just outside the tiles' ±8.
            foreach (float x in new[] { -9f, 9f })
            {
                var edge = Trigger<Collider>("StartEdge", null, "Edge", new Vector3(1f, 20f, 2f * PathData.TILE_LENGTH));
                edge.transform.position = new Vector3(x, 0f, PathData.TILE_LENGTH * 0.5f);
            }

            // BuildRoad sets Spawner, BuildShop sets Shop, and BuildUI sets UICanvas and Panels.
            // The manager wiring below reads all of them, so these calls must come before it.
            BuildRoad(ball.transform, startTile, platform);
            BuildManagers(camera, blur);
            BuildShop();
            BuildUI(camera);

            // Clouds drift to and fro.
            for (int i = 0; i < 2; i++)
            {
                // Cloud 0 drifts between (-40, 30, 0) and (-20, 30, 0). Cloud 1 drifts between
                // (40, 30, -100) and (60, 30, -100).
                var cloud = Go("Cloud" + i).AddComponent<CloudController>();
                cloud.m_StartPos = new Vector3(-40f + 80f * i, 30f, -100f * i);
                cloud.m_TargetPos = cloud.m_StartPos + new Vector3(20f, 0f, 0f);
                cloud.m_Speed = 2f;
            }

            // The game manager and its tutorial.
            var mgr = Go("GameMgr");
            Game = mgr.AddComponent<GameMgr>();
            var tutorial = mgr.AddComponent<TutorialController>();
            // The tutorial controller is added disabled next to the manager. Its references are
            // still filled below, so enabling it needs no more wiring.
            tutorial.enabled = false;
            Game.m_Hero = Hero;
            Game.m_Spawner = Spawner;
            Game.m_HeroController = controller;
            Game.m_CameraController = freeLook;
            Game.m_ObjectFollowCamera = backdrop.transform;
            Game.m_UICanvas = UICanvas;
            // The capture score text gets its own root object rather than a UI label.
            Game.m_CaptureScore = Go("CaptureScore").AddComponent<TextMesh>();
            Game.m_ShopFontCN = new Font("ShopFontCN");
            Game.m_HomeUI = (StartUI)Panels[0];
            Game.m_RoundUI = (RoundUI)Panels[1];
            Game.m_GameOverUI = (EndUI)Panels[2];
            // These are the three labels BuildShop created, so BuildShop must run before this
            // line.
            Game.m_ShopTexts = new[] { Shop.m_PurchaseView.m_NameText, Shop.m_PurchaseView.m_PriceText, Shop.m_LotteryView.m_ResultText };
            tutorial.m_Hero = Hero;
            tutorial.m_HomeUI = (StartUI)Panels[0];
            tutorial.m_SwitchUI = (SwitchUI)Panels[4];
            tutorial.m_TutorialUI = (TutorialUI)Panels[5];
            // Distances along the run (forward is -z) where the tutorial waits for a tap.
            tutorial.m_PauseDistances = new[] { -30f, -100f, -170f };
        }

        void BuildRoad(Transform ball, Tile startTile, Tile platform)
        {
            // The tile's trigger is a thin slab, 2 deep and as wide as the 16-wide road, placed
            // 100 along the tile's local z.
            var tile = Solid("Tile", mPrefabs, Box("TileMesh", 16f, 1f, PathData.TILE_LENGTH), "Tile").AddComponent<Tile>();
            tile.m_Type = RoadType.Normal;
            Trigger<Collider>("TileTrigger", tile.transform, "Tile", new Vector3(16f, 20f, 2f)).transform.localPosition = new Vector3(0f, 0f, 100f);
            // The narrow tile is 6.75 wide against the normal 16, and its length comes from its
            // own constant.
            var narrowTile = Solid("NarrowTile", mPrefabs, Box("NarrowTileMesh", 6.75f, 1f, PathData.NARROW_TILE_LENGTH), "NarrowTile").AddComponent<Tile>();
            narrowTile.m_Type = RoadType.Narrow;

            // The pool is a plain object, not a component. Only the spawner holds it, through
            // m_Pool below.
            var pool = new ModulePool();
            pool.m_StartTile = startTile;
            pool.m_Platform = platform;
            pool.m_TileTemplate = tile;
            pool.m_NarrowTileTemplate = narrowTile;
            pool.m_AlternateWallTemplate = WallTemplate("AlternateWall", WallType.Alternate, Box("AlternateWallMesh", 6f, 8f, 8f));
            pool.m_ParallelWallTemplate = WallTemplate("ParallelWall", WallType.Parallel, Box("ParallelWallMesh", 1.5f, 30f, 30f));
            // The Coin material and the Doll tag are separate arguments. The coin gets a trigger
            // and floats 1 above its parent's origin.
            var coin = Solid("Coin", mPrefabs, Box("CoinMesh", 1.5f, 1.5f, 1.5f), "Coin", "Doll");
            coin.transform.localPosition = new Vector3(0f, 1f, 0f);
            pool.m_CoinTemplate = coin.AddComponent<Coin>();
            var coinEffect = Go("CoinEffect", mPrefabs);
            coinEffect.AddComponent<ParticleSystem>();
            pool.m_CoinEffectTemplate = coinEffect.AddComponent<CoinEffect>();
            pool.m_EdgeColliderTemplate = Solid("EdgeCollider", mPrefabs, Box("EdgeMesh", 1f, 20f, 1f), "Edge", "Edge").AddComponent<EdgeCollider>();
            pool.m_BrickTemplate = Solid("Brick", mPrefabs, Box("BrickMesh", 3f, 1f, 10f), "Brick", "Brick").AddComponent<Brick>();
            // The brick road keeps the brick template's transform and its own 6-wide trigger
            // tagged Brick.
            var brickRoad = Go("BrickRoad", mPrefabs).AddComponent<BrickRoad>();
            brickRoad.m_BrickTemplate = pool.m_BrickTemplate.transform;
            brickRoad.m_Collider = Trigger<Collider>("BrickRoadCollider", brickRoad.transform, "Brick", new Vector3(6f, 20f, 1f)).transform;
            pool.m_BrickRoadTemplate = brickRoad;
            // Only the tree bird is a template under the prefab parent. The sky bird and the bonus
            // coin effect below are live root objects.
            pool.m_BirdInTrees = Bird("TreeBird", mPrefabs);
            pool.m_BirdInSky = Bird("SkyBird", null);
            var bonusEffect = Go("BonusCoinEffect");
            bonusEffect.AddComponent<ParticleSystem>();
            pool.m_BonusCoinEffect = bonusEffect.AddComponent<BonusCoinEffect>();

            pool.m_NormalPathTemplate = PathTemplateObject<NormalPath>("NormalPath");
            var narrow = PathTemplateObject<NarrowPath>("NarrowPath");
            // Both start colliders sit at the narrow path's origin. They are Edge-tagged triggers
            // made by StartCollider, not Path-tagged ones.
            narrow.m_LeftPathCollider = StartCollider("LeftStartCollider", narrow.transform);
            narrow.m_RightPathCollider = StartCollider("RightStartCollider", narrow.transform);
            pool.m_NarrowPathTemplate = narrow;
            var ramp = PathTemplateObject<RampPath>("RampPath");
            // The bonus coin is a 16-wide, 20-high trigger tagged RampPath, which spans the full
            // road width at height 1.
            var bonus = Solid("BonusCoin", ramp.transform, Box("BonusCoinMesh", 16f, 20f, 2f), "BonusCoin", "RampPath");
            bonus.transform.localPosition = new Vector3(0f, 1f, 0f);
            ramp.m_BonusCoinTrans = bonus.transform;
            ramp.m_BonusCoinRenderer = bonus.GetComponent<Renderer>();
            pool.m_RampPathTemplate = ramp;
            pool.m_DoubleNarrowPathTemplate = PathTemplateObject<DoubleNarrowPath>("DoubleNarrowPath");
            var broken = PathTemplateObject<BrokenNarrowPath>("BrokenNarrowPath");
            broken.m_BrokenPathCollider = Solid("BrokenPathCollider", broken.transform, Box("BrokenMesh", 6.75f, 2f, 2f), "Edge", "Edge").AddComponent<PathCollider>();
            pool.m_BrokenNarrowPathTemplate = broken;

            var generator = Go("LevelGenerator").AddComponent<LevelGenerator>();
            Generator = generator;
            // Normal pieces run at 80 and narrow ones at 60. All of them share the same rotation
            // value; the ramp's bonus stretch alone uses its own pair below.
            var normal = Settings(-80f, 380f);
            var slow = Settings(-60f, 380f);
            // Four coins weave down the road: (0, 60), (3, 140), (-3, 220), (0, 320).
            var plain = new PathData { m_TileCount = 2, m_Settings = normal, m_CoinData = new CoinData { m_CoinPositionOffsets = Coins(0f, 60f, 3f, 140f, -3f, 220f, 0f, 320f) } };
            // Each coin lies at the same z as a wall but on the opposite x: the wall at (4, 120)
            // faces a coin at (-4, 120), and the wall at (-4, 280) faces a coin at (4, 280).
            var alternate = new PathData { m_TileCount = 2, m_Settings = normal, m_WallData = new[] { Wall(WallType.Alternate, Side.Left, 4f, 120f), Wall(WallType.Alternate, Side.Right, -4f, 280f) }, m_CoinData = new CoinData { m_CoinPositionOffsets = Coins(-4f, 120f, 4f, 280f) } };
            // Both walls stand at z 200, one on each side at ±6. No CoinData is set, so this piece
            // has no coin offsets.
            var parallel = new PathData { m_TileCount = 2, m_Settings = normal, m_WallData = new[] { Wall(WallType.Parallel, Side.Left, 6f, 200f), Wall(WallType.Parallel, Side.Right, -6f, 200f) } };
            var narrowData = new NarrowPathData { m_TileCount = 6, m_Settings = slow, m_HorizontalOffset = 2f, m_CoinData = new CoinData { m_CoinPositionOffsets = Coins(0f, 100f) } };
            var rampData = new RampPathData { m_TileCount = 2, m_Settings = Settings(-80f, 380f), m_BonusSettings = Settings(-120f, 370f), m_BonusData = new BonusData { m_Position = new Vector2(0f, -200f) } };
            var doubleData = new DoubleNarrowPathData { m_Settings = slow, m_LeftOffset = -5f, m_RightOffset = 5f, m_LeftTileCount = 5, m_RightTileCount = 5, m_LeftCoinData = new CoinData { m_CoinPositionOffsets = Coins(0f, 80f) }, m_RightCoinData = new CoinData { m_CoinPositionOffsets = Coins(0f, 120f) } };
            // The broken piece has uneven sides, 3 tiles on the left against 6 on the right, and
            // the left side is marked broken.
            var brokenData = new BrokenNarrowPathData { m_Settings = slow, m_LeftOffset = -5f, m_RightOffset = 5f, m_LeftTileCount = 3, m_RightTileCount = 6, m_BrokenSide = Side.Left };
            // The weights add up to 1: 0.25 plus six times 0.125. The alternate-wall piece is
            // twice as likely as each of the others.
            generator.m_Templates = new[] { Section(alternate, 0.25f), Section(parallel, 0.125f), Section(plain, 0.125f), Section(narrowData, 0.125f), Section(rampData, 0.125f), Section(doubleData, 0.125f), Section(brokenData, 0.125f) };
            generator.m_StartTemplate = new[] { Section(plain, 0.5f), Section(rampData, 0.5f) };
            // The tutorial piece is 5 plain tiles at normal speed, with no walls and no coins.
            generator.m_TutorialTempalte = Section(new PathData { m_TileCount = 5, m_Settings = normal }, 1f);
            // The backup for the ramp is a template over the same plain data used above.
            generator.m_RampPathBak = new PathTemplate { m_Data = plain };

            Spawner = Go("EdgeSpawner").AddComponent<EdgeSpawner>();
            Spawner.m_Pool = pool;
            Spawner.m_LevelGenerator = generator;
            Spawner.m_Hero = ball;
            Spawner.m_RoadCenter = Vector3.zero;
        }

        Obstacle WallTemplate(string name, WallType type, Mesh mesh)
        {
            // The template's material takes its own name. The Obstacle tag gets a solid collider,
            // and the wall is lifted 2 above its parent's origin.
            var go = Solid(name, mPrefabs, mesh, name, "Obstacle", false);
            go.transform.localPosition = new Vector3(0f, 2f, 0f);
            // The wall shadow is slightly lighter than the ball's: alpha 0.4 against 0.5.
            var shadow = Go("Shadow", go.transform).AddComponent<SpriteRenderer>();
            shadow.color = new Color(0f, 0f, 0f, 0.4f);
            var wall = go.AddComponent<Obstacle>();
            wall.m_WallType = type;
            wall.m_ShadowRenderer = shadow;
            return wall;
        }

        static Bird Bird(string name, Transform parent)
        {
            var go = Go(name, parent);
            // Every bird starts 8 above its parent's origin, or above the world origin for the
            // root sky bird.
            go.transform.localPosition = new Vector3(0f, 8f, 0f);
            go.AddComponent<Animator>();
            return go.AddComponent<Bird>();
        }

        /// <summary>A road piece: its own collider at its start, across the road, tells the ball it entered.</summary>
        T PathTemplateObject<T>(string name) where T : Path
        {
            var go = Go(name, mPrefabs);
            var path = go.AddComponent<T>();
            path.m_PathCollider = Trigger<PathCollider>("PathCollider", go.transform, "Path", new Vector3(60f, 20f, 1f));
            return path;
        }

        /// <summary>
        /// A 20-by-20 slab, 1 deep, with the Edge tag; Solid's default makes it a trigger.
        /// </summary>
        static PathCollider StartCollider(string name, Transform parent)
        {
            return Solid(name, parent, Box("StartColliderMesh", 20f, 20f, 1f), "Edge", "Edge").AddComponent<PathCollider>();
        }

        void BuildManagers(Camera camera, MotionBlur blur)
        {
            SceneMgr = Go("SceneMgr").AddComponent<SceneMgr>();
            SceneMgr.m_Camera = camera;
            SceneMgr.m_BlurEffect = blur;
            // Theme i darkens with i. Fog is (0.8, 0.8, 0.9) for Day, (0.5, 0.5, 0.9) for Dusk and
            // (0.2, 0.2, 0.9) for Night. The camera colour goes from (0.6, 0.8, 1) to (0.2, 0.2,
            // 0.4).
            var themes = new List<GraphicConfig>();
            string[] names = { "Day", "Dusk", "Night" };
            for (int i = 0; i < names.Length; i++)
            {
                themes.Add(new GraphicConfig
                {
                    m_TileMaterial = new Material(names[i] + "Tile"),
                    m_NarrowTileMaterial = new Material(names[i] + "NarrowTile"),
                    m_AlternateWallMaterial = new Material(names[i] + "AlternateWall"),
                    m_ParallelWallMaterial = new Material(names[i] + "ParallelWall"),
                    m_FogColor = new Color(0.8f - 0.3f * i, 0.8f - 0.3f * i, 0.9f),
                    m_AmbientEquatorColor = new Color(0.5f, 0.5f, 0.5f),
                    m_SkyColor = new Color(0.5f, 0.7f - 0.2f * i, 1f),
                    m_CameraColor = new Color(0.6f - 0.2f * i, 0.8f - 0.3f * i, 1f - 0.3f * i),
                    // The fire ball does not suit the dusk theme.
                    m_InvalidBallNames = i == 1 ? new[] { "Ball (1)" } : new string[0],
                });
            }
            SceneMgr.m_GraphicConfigs = themes.ToArray();
            // The look at launch, before the game's first switch: the first theme's colours.
            camera.backgroundColor = themes[0].m_CameraColor;
            RenderSettings.fogColor = themes[0].m_FogColor;
            RenderSettings.ambientEquatorColor = themes[0].m_AmbientEquatorColor;
            RenderSettings.ambientSkyColor = themes[0].m_SkyColor;

            var audio = Go("AudioMgr");
            var audioMgr = audio.AddComponent<AudioMgr>();
            // Each source gets a child object under AudioMgr and a clip, both named by the
            // argument.
            Func<string, AudioSource> source = n => { var s = Go(n, audio.transform).AddComponent<AudioSource>(); s.clip = new AudioClip(n); return s; };
            audioMgr.m_ButtonAudio = source("Button");
            audioMgr.m_LotteryBeginAudio = source("LotteryBegin");
            audioMgr.m_LotteryFinishedAudio = source("LotteryFinished");
            audioMgr.m_GiftBeginAudio = source("GiftBegin");
            audioMgr.m_GiftFinishedAudio = source("GiftFinished");
            audioMgr.m_AdsFinishedAudio = source("AdsFinished");
            audioMgr.m_BackGroundAudio = source("Music");
            audioMgr.m_TurnningAudio = source("Turning");
            audioMgr.m_SpeedupAudio = source("Speedup");
            audioMgr.m_CoinAudio1 = source("Coin1");
            audioMgr.m_CoinAudio2 = source("Coin2");
            audioMgr.m_WallCollidedAudio = source("WallCollided");
            audioMgr.m_FallenAudio = source("Fallen");
            audioMgr.m_WallMovingAudio = source("WallMoving");
            audioMgr.m_SkyBirdAudio = source("SkyBird");
            audioMgr.m_TreeBirdAudio = source("TreeBird");
            audioMgr.m_NewRecordAudio = source("NewRecord");
            // These three coin notes are bare clips with no source, unlike the named sources
            // above.
            audioMgr.m_CoinAudioClips = new[] { new AudioClip("Coin-do"), new AudioClip("Coin-re"), new AudioClip("Coin-mi") };

            Go("RoundMgr").AddComponent<RoundMgr>();
            var trails = Go("TrailMgr");
            var trailMgr = trails.AddComponent<TrailMgr>();
            trailMgr.m_NormalTrail = Go("NormalTrail", trails.transform).AddComponent<ParticleSystem>();
            trailMgr.m_FireBallTrail = Go("FireBallTrail", trails.transform).AddComponent<ParticleSystem>();
            // The screenshot utility captures through the same main camera that the scene and UI
            // use.
            Go("ScreenShotUtil").AddComponent<ScreenShotUtil>().captureCamera = camera;
        }

        void BuildShop()
        {
            var go = Go("Shop");
            Shop = go.AddComponent<Shop>();
            Shop.m_AudioSource = go.AddComponent<AudioSource>();
            Shop.m_AppID = "https://apps.example.com/cloudball";
            Shop.m_AppName = "Cloud Ball";
            var items = Go("ShopItems", go.transform);
            Shop.m_Items = items.AddComponent<ShopItems>();
            // Each entry holds the ball's name, its unlock type, its store ID and its price label.
            // The name also serves as the mesh prefix, the material and the audio clip name.
            var balls = new[]
            {
                Tuple.Create("Ball (0)", ItemUnlockType.Other, "", "FREE"),
                Tuple.Create("Ball (1)", ItemUnlockType.Money, "ball1", "$0.99"),
                Tuple.Create("Ball (2)", ItemUnlockType.FreeTry, "", "TRY"),
                Tuple.Create("Ball (3)", ItemUnlockType.Lottery, "", "LOTTERY"),
                Tuple.Create("Ball (4)", ItemUnlockType.Lottery, "", "LOTTERY"),
                Tuple.Create("Ball (5)", ItemUnlockType.Facebook, "", "LIKE"),
                Tuple.Create("Ball (6)", ItemUnlockType.Twitter, "", "FOLLOW"),
                Tuple.Create("Ball (7)", ItemUnlockType.VirtualMoney, "", "999"),
                Tuple.Create("Ball (8)", ItemUnlockType.RandomItem, "", "RANDOM"),
                Tuple.Create("Ball (30)", ItemUnlockType.Money, "ball30", "$1.99"),
            };
            foreach (var b in balls)
            {
                var ball = Solid(b.Item1, items.transform, Box(b.Item1 + " Mesh", 1f, 1f, 1f), b.Item1);
                var item = ball.AddComponent<TridShopItem>();
                item.m_UnlockType = b.Item2;
                // The same store ID goes to both platforms. It is empty for every ball except the
                // two paid ones.
                item.m_ItemID_Android = b.Item3;
                item.m_ItemID_IOS = b.Item3;
                item.m_Audio = new AudioClip(b.Item1);
                item.Price = b.Item4;
                // Only paid balls parse a price: Substring(1) drops the leading "$", so "$0.99"
                // becomes 0.99. All others get 0 and an empty unit.
                item.PriceAmount = b.Item2 == ItemUnlockType.Money ? float.Parse(b.Item4.Substring(1), System.Globalization.CultureInfo.InvariantCulture) : 0f;
                item.PriceUnit = b.Item2 == ItemUnlockType.Money ? "USD" : string.Empty;
            }

            // The shop views live on their own canvas, apart from the game UI canvas, with no
            // camera set.
            var canvas = Go("ShopCanvas", null, typeof(RectTransform)).AddComponent<Canvas>();
            var purchase = Go("PurchaseView", canvas.transform, typeof(RectTransform));
            Shop.m_PurchaseView = purchase.AddComponent<PurchaseView>();
            Shop.m_PurchaseView.m_NameText = Label("ItemName", purchase.transform);
            Shop.m_PurchaseView.m_PriceText = Label("ItemPrice", purchase.transform);
            // The views are deactivated rather than scaled to zero; the host lists them only while
            // they are active in the hierarchy.
            purchase.SetActive(false);
            var lottery = Go("LotteryView", canvas.transform, typeof(RectTransform));
            Shop.m_LotteryView = lottery.AddComponent<LotteryView>();
            Shop.m_LotteryView.m_ResultText = Label("LotteryResult", lottery.transform);
            lottery.SetActive(false);
        }

        void BuildUI(Camera camera)
        {
            var canvasGo = Go("Canvas", null, typeof(RectTransform));
            UICanvas = canvasGo.AddComponent<Canvas>();
            // Only the game UI canvas renders through the main camera.
            UICanvas.worldCamera = camera;
            var c = canvasGo.transform;

            var home = Panel<StartUI>(c);
            Label("Title", home.transform, "CLOUD BALL").gameObject.AddComponent<Animator>();
            // Each of the seven home buttons uses a sprite named after itself.
            foreach (var name in new[] { "StartButton", "ShopButton", "SettingsButton", "HelpButton", "RateButton", "RankButton", "LikeButton" })
            {
                Button(name, home.transform, name);
            }
            var noAds = Button("NoAdsButton", home.transform, "NoAdsButton");
            home.m_NoAdsButton = noAds.GetComponent<Button>();
            home.m_NoAdsButtonImage = noAds.GetComponent<Image>();
            // The alternative sprite is only created and stored here; the image starts with the
            // NoAdsButton sprite.
            home.m_NoAdsButtonSpriteCN = new Sprite("NoAdsButtonCN");

            var round = Panel<RoundUI>(c);
            round.m_ScoreUI = Label("Score", round.transform, "0");
            round.m_ScoreUI.gameObject.AddComponent<Animator>();
            round.m_DistanceUI = Label("Distance", round.transform);
            round.m_CoinText = Label("Coins", round.transform);
            round.m_CountdownText = Label("Countdown", round.transform);
            // The countdown and the pause button start inactive, unlike the round panel's other
            // labels.
            round.m_CountdownText.gameObject.SetActive(false);
            var pause = Picture("PauseButton", round.transform, "PauseButton");
            round.m_PauseButton = pause.gameObject.AddComponent<Button>();
            pause.gameObject.SetActive(false);

            var end = Panel<EndUI>(c);
            end.m_ScoreText = Label("Score", end.transform);
            end.m_CoinText = Label("Coins", end.transform);
            end.m_BestScoreText = Label("Best", end.transform);
            end.m_BestScoreTextCN = Label("BestCN", end.transform);
            end.m_CoinCountText = Label("CoinProgress", end.transform);
            end.m_NewRecord = Label("NewRecord", end.transform);
            end.m_NewRecordImageCN = Picture("NewRecordCN", end.transform, "NewRecordCN");
            end.m_BestImageCN = Picture("BestCN", end.transform, "BestCN");
            // Both images start inactive, so only the plain NewRecord and Best labels exist at
            // first.
            end.m_NewRecordImageCN.gameObject.SetActive(false);
            end.m_BestImageCN.gameObject.SetActive(false);
            // The end screen's restart button is also named StartButton, but it uses the
            // RestartButton sprite.
            var start = Button("StartButton", end.transform, "RestartButton");
            var share = Button("ShareButton", end.transform, "ShareButton");
            var rate = Button("RateButton", end.transform, "RateButton");
            end.m_ShareButtonImage = share.GetComponent<Image>();
            end.m_RateButtonImage = rate.GetComponent<Image>();
            var lotteryPanel = Go("LotteryPanel", end.transform, typeof(RectTransform));
            end.m_LotteryPanel = (RectTransform)lotteryPanel.transform;
            var lotteryButton = Button("LotteryButton", lotteryPanel.transform, "LotteryButton");
            end.m_LotteryButtonImage = lotteryButton.GetComponent<Image>();
            end.m_LotteryButtonAnimator = lotteryButton.GetComponent<Animator>();
            end.m_GiftAdsLabel = Label("GiftAds", lotteryPanel.transform);
            end.m_GiftCoinLabel = Label("GiftCoins", lotteryPanel.transform);
            end.m_CountdownLabel = Label("GiftCountdown", lotteryPanel.transform);
            // The gift countdown label starts disabled, and the host's ShowPanel skips disabled
            // texts.
            end.m_CountdownLabel.enabled = false;
            end.m_Countdown = end.m_CountdownLabel.gameObject.AddComponent<CountDown>();
            end.m_Countdown.m_Label = end.m_CountdownLabel;
            end.m_GiftEffect = Go("GiftEffect", end.transform).AddComponent<ParticleSystem>();
            // The end screen's animators are in the order restart, share, rate, matching the
            // buttons above.
            end.m_ButtonAnimators = new[] { start.GetComponent<Animator>(), share.GetComponent<Animator>(), rate.GetComponent<Animator>() };
            end.m_ButtonSprites = new LotteryBtnSprites
            {
                m_LotterySprite = new Sprite("LotterySprite"),
                m_AdsSprite = new Sprite("AdsSprite"),
                m_AdsFinishedSprite = new Sprite("AdsFinishedSprite"),
                m_GiftSprite = new Sprite("GiftSprite"),
                m_TrialSprite = new Sprite("TrialSprite"),
                m_RateSpriteCN = new Sprite("RateSpriteCN"),
                m_ShareSpriteCN = new Sprite("ShareSpriteCN"),
            };

            var settings = Panel<SettingsUI>(c);
            settings.m_SoundOnSprite = new Sprite("SoundOn");
            settings.m_SoundOffSprite = new Sprite("SoundOff");
            settings.m_SoundButtonImage = Picture("SoundButton", settings.transform, "SoundOn");
            settings.m_SoundText = Label("SoundText", settings.transform);
            settings.m_RestoreText = Label("RestoreText", settings.transform, "RESTORE");
            settings.m_TwitterText = Label("TwitterText", settings.transform, "TWITTER");
            settings.m_FacebookText = Label("FacebookText", settings.transform, "FACEBOOK");
            settings.m_EmailText = Label("EmailText", settings.transform, "EMAIL");
            settings.m_RestorButton = Picture("RestoreButton", settings.transform, "RestoreButton").gameObject;
            // Only the home panel holds the settings panel; the game manager gets no direct
            // reference to it.
            home.m_SettingsUI = settings;

            var switchUI = Panel<SwitchUI>(c);
            var switchAnimator = switchUI.gameObject.AddComponent<Animator>();
            // The closing animation covers the screen, calls ResetCam half way and ends hidden.
            switchAnimator.AddEvent("closed", "ResetCam", 0.5f);
            switchAnimator.AddEvent("closed", "Hide", 1f);
            switchUI.m_HomeUI = home;
            end.m_StartUIPanel = home;
            // The switch panel returns to home, and the end screen reaches both home and the
            // switch panel through these links.
            end.m_SwitchPanel = switchUI;

            var tutorialUI = Panel<TutorialUI>(c);
            tutorialUI.m_ClickButton = Picture("ClickButton", tutorialUI.transform, "TapToGoOn");
            // The tap prompt image starts disabled, and ShowPanel skips disabled images. The
            // finished button starts enabled.
            tutorialUI.m_ClickButton.enabled = false;
            tutorialUI.m_ClickButtonGO = tutorialUI.m_ClickButton.gameObject;
            tutorialUI.m_FinishedButton = Picture("FinishedButton", tutorialUI.transform, "FinishedButton");
            tutorialUI.m_FinishedButtonGO = tutorialUI.m_FinishedButton.gameObject;
            tutorialUI.m_DescriptionText = Label("Description", tutorialUI.transform);
            tutorialUI.m_SpriteAnimator = Go("Hand", tutorialUI.transform, typeof(RectTransform)).AddComponent<Animator>();

            Panels = new GameUIPanel[] { home, round, end, settings, switchUI, tutorialUI };
        }
    }
}
