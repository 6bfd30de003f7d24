using Assets.Game.Classes;
using Game;
using Game.Classes;
using Game.Components;
using HutongGames.PlayMaker;
using HutongGames.PlayMaker.Actions;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using B = Example.Build;

namespace Example
{
    /// <summary>
    /// The level scene (level1): the GameScene root `level1` (its Start loads gameKernel when there is no kernel),
    /// the camera, the path network `PathData/p0..`, the worker parent `root`, and the map objects, one method each.
    /// Map coordinates are world units (screen point = world point).
    /// </summary>
    public static class Level1Scene
    {
        public static void Build()
        {
            Map("level1");
            SwordGraph();
        }

        /// <summary>The level's map under the GameScene root `root` (level0 plays on it too).</summary>
        public static void Map(string root)
        {
            InitScene.SoundManagerAsset();
            B.Go(root).AddComponent<GameScene>();
            AddCamera();
            AddBackground();
            B.Go("root");
            // The road p0..p6 from the main building east; the bridge at p3 blocks everything behind it.
            var points = AddPath(new Vector2(-5, -2.5f), new Vector2(-3.5f, -2), new Vector2(-1.5f, -2), new Vector2(0, -2), new Vector2(1.5f, -2), new Vector2(3.5f, -2), new Vector2(5, -2));
            AddMainBuilding(points[0]);
            AddTree(-3, 1.5f);
            var house = AddHouse(points[1]);
            AddRoof(house);
            AddOak(points[1]);
            AddSword(points[1]);
            AddWell(points[2]);
            AddFire(points[2]);
            AddBridge(points[3]);
            AddVillager();
            AddStones(points[4]);
            AddFarm(AddTeleporter(points[4]));
            AddWolf(points[5]);
            AddGold(AddLadder(points[6]));
            AddExit(points[6]);
            AddGoldFish();
            AddOutlineHints();
            AddSwordNotice();
            AddMusic();
        }

        static void AddCamera()
        {
            var camera = B.Go("Main Camera");
            camera.tag = "MainCamera";
            camera.AddComponent<Camera>();
            camera.AddComponent<CameraAutoSize>();
        }

        /// <summary>`Background`: a canvas behind the map with the parallax `image` (it never takes the pointer).</summary>
        static void AddBackground()
        {
            var canvas = B.Ui("Background", null, 640, 360, 1280, 720);
            canvas.AddComponent<Canvas>().sortingOrder = -1;
            var image = B.Ui("image", canvas.transform, 0, 0, 1280, 720).AddComponent<ParallaxImage>();
            image.sprite = B.Sprite("Sprites/Map/level1-background");
            image.raycastTarget = false;
        }

        /// <summary>`PathData` with points `p0..pN` at the given places, each linked both ways to the next.</summary>
        static PathPoint[] AddPath(params Vector2[] places)
        {
            var data = B.Go("PathData");
            data.AddComponent<PathData>();
            var points = new PathPoint[places.Length];
            for (int i = 0; i < places.Length; i++)
            {
                points[i] = B.Go("p" + i, data.transform, places[i].x, places[i].y).AddComponent<PathPoint>();
                if (i > 0)
                {
                    points[i].CreateLink(points[i - 1]);
                    points[i - 1].CreateLink(points[i]);
                }
            }
            return points;
        }

        /// <summary>
        /// `MainBuilding` (id mainbuilding) at its last level 1: states `level0`, `level1` (with the worker slots
        /// `slot0..1` and the inactive `start-flag` animation), one entry point, the `Worker` prefab.
        /// </summary>
        static void AddMainBuilding(PathPoint at)
        {
            var building = B.Go("MainBuilding", null, at.transform.position.x, at.transform.position.y + 0.5f);
            B.Collider(building, 2, 2);
            B.Renderer(B.Go("level0", building.transform), "Sprites/Map/mainbuilding0");
            var built = B.Go("level1", building.transform);
            B.Renderer(built, "Sprites/Map/mainbuilding1");
            for (int i = 0; i < 2; i++)
            {
                var slot = B.Go("slot" + i, built.transform, -0.3f + i * 0.6f, 1.2f);
                B.Renderer(B.Go("enabled", slot.transform), "Sprites/UI/clip-enabled", "SpriteUI");
                B.Renderer(B.Go("disabled", slot.transform), "Sprites/UI/clip-disabled", "SpriteUI");
                slot.AddComponent<UIClipSlot>();
            }
            var flag = B.Go("start-flag", built.transform, 0, 1);
            B.Renderer(flag, "Sprites/Map/mainbuilding-flag");
            flag.SetActive(false);
            B.Add<MainBuilding>(building, b =>
            {
                b.id = "mainbuilding";
                b.level = 1;
                b.entryPoints = new[] { new Vector3(0, -0.5f, 0) };
                b.workerPrefab = Worker();
                b.OnStartAnimation = flag.AddComponent<Animator>();
            });
            at.CreateObjectLink(building);
        }

        /// <summary>The `Worker` prefab: WorkerEntity, Mover, Animator, a walking sound and the `Misc_Shadow` child.</summary>
        static GameObject Worker()
        {
            var worker = Host.Prefab("Worker");
            B.Renderer(worker, "Sprites/Characters/worker");
            B.Renderer(B.Go("Misc_Shadow", worker.transform), "Sprites/Characters/shadow");
            // Layer 1 is the sword skin (TaskService asks for skin index 1 before fighting).
            worker.AddComponent<Animator>().layerCount = 2;
            worker.AddComponent<AudioSource>().clip = AudioClip.CreateBlank("steps", 1);
            var aura = B.Go("aura", worker.transform);
            B.Add<ParticleSystem>(B.Go("particles", aura.transform));
            B.Add<WorkerEntity>(worker, w => w.fx_Aura = aura.AddComponent<FXEntity>());
            worker.AddComponent<Mover>();
            return worker;
        }

        static void AddTree(float x, float y)
        {
            var tree = B.Go("Tree", null, x, y);
            B.Renderer(tree, "Sprites/Map/tree");
            tree.AddComponent<Game.Components.Tree>();
        }

        /// <summary>A path point at (x, y) linked both ways with `from`.</summary>
        static PathPoint Point(PathPoint from, float x, float y)
        {
            var data = from.transform.parent;
            var point = B.Go("p" + data.childCount, data, x, y).AddComponent<PathPoint>();
            point.CreateLink(from);
            from.CreateLink(point);
            return point;
        }

        /// <summary>
        /// A map object with a square collider on its own path point off `from` (object link), drawn by its state
        /// children (a repairable's levels, a restoreable's regrowth stages) or by itself when it has none.
        /// </summary>
        static GameObject MapObject(string name, PathPoint from, float x, float y, float size, params string[] states)
        {
            var go = B.Go(name, null, x, y);
            B.Collider(go, size, size);
            foreach (var state in states)
                B.Renderer(B.Go(state, go.transform), "Sprites/Map/" + name + "-" + state);
            if (states.Length == 0)
                B.Renderer(go, "Sprites/Map/" + name);
            Point(from, x, y).CreateObjectLink(go);
            return go;
        }

        /// <summary>The map entity T with its config id; its guid (goals, tutorial) is the object's name.</summary>
        static T Entity<T>(GameObject go, string id, System.Action<T> inspector = null) where T : MapEntity
        {
            return B.Add<T>(go, e =>
            {
                e.id = id;
                e.guid = go.name;
                if (inspector != null)
                    inspector(e);
            });
        }

        /// <summary>`house` (id house) at level 1 of `level0..2`: one worker now, one more per upgrade; the entry below it.</summary>
        static GameObject AddHouse(PathPoint from)
        {
            var house = B.Go("house", null, -3.5f, 0.5f);
            B.Collider(house, 1.5f, 1.5f);
            for (int i = 0; i < 3; i++)
                B.Renderer(B.Go("level" + i, house.transform), "Sprites/Map/house" + i);
            Entity<LivingBuilding>(house, "house", b =>
            {
                b.level = 1;
                b.entryPoints = new[] { new Vector3(0, -0.5f, 0) };
                b.workerPrefab = Worker();
            });
            Point(from, -3.5f, 0).CreateObjectLink(house);
            return house;
        }

        /// <summary>`roof` over the house: the tutorial's FSM_RemoveRoof fades it out.</summary>
        static void AddRoof(GameObject house)
        {
            var roof = B.Go("roof", null, house.transform.position.x, house.transform.position.y + 0.6f);
            B.Renderer(roof, "Sprites/Map/house-roof");
            roof.AddComponent<RoofEntity>();
        }

        /// <summary>`oak` (id resource.tree): harvested for wood, it regrows through `stump` and `sapling` to `grown`.</summary>
        static void AddOak(PathPoint from)
        {
            Entity<ResourceRestoreable>(MapObject("oak", from, -5.5f, 0.3f, 1, "stump", "sapling", "grown"), "resource.tree");
        }

        /// <summary>`sword` (id sword): a worker fetches it; its FSM graph (SwordGraph) then arms the workers.</summary>
        static void AddSword(PathPoint from)
        {
            var sword = MapObject("sword", from, -2.5f, -3.2f, 0.6f);
            sword.AddComponent<PlayMakerFSM>();
            Entity<ResourceMapEntity>(sword, "sword");
        }

        /// <summary>
        /// The sword's FSM graph as a level designer gives it: from `start` (with the given actions), once its task has
        /// finished, `arm` calls SetSkin(1) on every living building, so their workers carry the sword.
        /// </summary>
        public static void SwordGraph(params FsmStateAction[] start)
        {
            var arm = Object.FindObjectsOfType<LivingBuilding>().Select(b => new CallMethod { behaviour = b, methodName = "SetSkin", parameters = new object[] { 1 } });
            GameObject.Find("sword").GetComponent<PlayMakerFSM>().SetGraph(
                new FsmState("start", start) { Transitions = { { "ON_RESOURCE_TASK_FINISHED", "arm" } } },
                new FsmState("arm", arm.ToArray()));
        }

        /// <summary>`well` (id well, tag Well) to build before the fire.</summary>
        static void AddWell(PathPoint from)
        {
            var well = MapObject("well", from, -1.5f, -0.2f, 1, "level0", "level1");
            well.tag = "Well";
            Entity<ResourceRepairable>(well, "well");
        }

        static void AddFire(PathPoint from)
        {
            Entity<FireEntity>(MapObject("fire", from, -0.5f, -3.2f, 0.8f, "level0", "level1"), "fire");
        }

        /// <summary>
        /// `bridge` (id obstacle.bridge0) on the road, levels `level0..2`, an entry point per worker of its two-worker
        /// stage on the near side, and the `bridge-sign` whose ProxyCollider stands for it.
        /// </summary>
        static void AddBridge(PathPoint at)
        {
            var bridge = B.Go("bridge", null, at.transform.position.x, at.transform.position.y);
            B.Collider(bridge, 1.5f, 1);
            for (int i = 0; i < 3; i++)
                B.Renderer(B.Go("level" + i, bridge.transform), "Sprites/Map/bridge" + i);
            Entity<ResourceRepairable>(bridge, "obstacle.bridge0", b => b.entryPoints = new[] { new Vector3(-0.7f, 0.3f, 0), new Vector3(-0.7f, -0.3f, 0) });
            at.CreateObjectLink(bridge);
            var sign = B.Go("bridge-sign", null, -0.9f, -1.2f);
            B.Renderer(sign, "Sprites/Map/bridge-sign");
            B.Collider(sign, 0.4f, 0.4f);
            B.Add<ProxyCollider>(sign, p => p.parent = bridge);
        }

        /// <summary>`villager`: a worker without a home behind the bridge; it walks to the main building once the way is open.</summary>
        static void AddVillager()
        {
            Object.Instantiate(Worker(), new Vector3(1.8f, -2.4f, 0), Quaternion.identity).name = "villager";
        }

        /// <summary>`stones` (step entity, id resource.stones): taken in two steps (`big`, `small`), then gone.</summary>
        static void AddStones(PathPoint from)
        {
            Entity<ResourceStepEntity>(MapObject("stones", from, 1.5f, -3.2f, 0.8f, "big", "small"), "resource.stones");
        }

        /// <summary>`tunnel` (PathPointTeleporter) announced at both ends of a tunnel: walkers jump through. Returns the far end.</summary>
        static PathPoint AddTeleporter(PathPoint from)
        {
            var near = Point(from, 1.5f, -0.5f);
            var far = Point(near, -0.5f, 2.5f);
            var tunnel = B.Go("tunnel", null, 1.5f, -0.5f);
            B.Renderer(tunnel, "Sprites/Map/tunnel");
            tunnel.AddComponent<PathPointTeleporter>();
            near.CreateObjectWeakLink(tunnel);
            far.CreateObjectWeakLink(tunnel);
            return far;
        }

        /// <summary>
        /// `farm` (producing building, id farm) broken at level 0; three workers (three entry points) build it, then it produces each day.
        /// A storm covers the built farm with `level1/ice` until it is tapped free.
        /// </summary>
        static void AddFarm(PathPoint from)
        {
            var farm = MapObject("farm", from, -2.5f, 2.5f, 1.5f, "level0", "level1");
            var ice = B.Go("ice", farm.transform.Find("level1"));
            B.Renderer(ice, "Sprites/Map/farm-ice");
            Entity<ProducingBuilding>(farm, "farm", f =>
            {
                f.entryPoints = new[] { new Vector3(0.6f, -0.5f, 0), new Vector3(0, -0.6f, 0), new Vector3(-0.6f, -0.5f, 0) };
                f.iceGameObject = ice;
            });
        }

        /// <summary>`wolf` (enemy, id enemy.wolf): only an armed worker drives it away.</summary>
        static void AddWolf(PathPoint from)
        {
            Entity<BaseEnemy>(MapObject("wolf", from, 3.5f, -3.2f, 0.8f), "enemy.wolf", e => e.isNeedSword = true);
        }

        /// <summary>
        /// `ladder` (built: level 1 of `level0..1`) from `bottom` up to a new point on the cliff, announced at both ends,
        /// with the `down` and `up` anchors a climber lands on. Returns the top point.
        /// </summary>
        static PathPoint AddLadder(PathPoint bottom)
        {
            var top = Point(bottom, 5, 0.5f);
            var ladder = B.Go("ladder", null, 5, -0.75f);
            B.Renderer(B.Go("level0", ladder.transform), "Sprites/Map/ladder0");
            var built = B.Go("level1", ladder.transform);
            B.Renderer(built, "Sprites/Map/ladder1");
            var down = B.Go("down", built.transform, 0, -1.25f);
            var up = B.Go("up", built.transform, 0, 1.25f);
            Entity<LadderEntity>(ladder, "ladder", l =>
            {
                l.level = 1;
                l.downGameObject = down;
                l.upGameObject = up;
            });
            bottom.CreateObjectWeakLink(ladder);
            top.CreateObjectWeakLink(ladder);
            return top;
        }

        /// <summary>`gold` (flying pickup, id resource.gold) on the cliff: it flies to the worker who takes it.</summary>
        static void AddGold(PathPoint from)
        {
            Entity<ResourceMapEntityFlying>(MapObject("gold", from, 4, 1.5f, 0.6f), "resource.gold");
        }

        /// <summary>
        /// `goldfish` (id goldfish, config table clickobjects) in the pond: `closed` while hidden, `open` while shown; a click
        /// while shown sends its `trail` effect to the spell bar. Its FSM graph (an asset) hears GOLDFISH_SHOW.
        /// </summary>
        static void AddGoldFish()
        {
            var fish = B.Go("goldfish", null, 1.5f, 2.5f);
            B.Collider(fish, 0.8f, 0.8f);
            var open = B.Go("open", fish.transform);
            B.Renderer(open, "Sprites/Map/goldfish-open");
            var closed = B.Go("closed", fish.transform);
            B.Renderer(closed, "Sprites/Map/goldfish-closed");
            var trail = B.Go("trail", fish.transform);
            B.Add<ParticleSystem>(B.Go("particles", trail.transform));
            fish.AddComponent<PlayMakerFSM>();
            Entity<GoldFishEntity>(fish, "goldfish", f =>
            {
                f.openState = open;
                f.closeState = closed;
                f.trail = trail.AddComponent<FXEntity>();
            });
        }

        /// <summary>`exit`: the MapEntity with guid `exitmarker` the workers walk to after a win when the way is open.</summary>
        static void AddExit(PathPoint from)
        {
            var exit = B.Go("exit", null, 6, -2.8f);
            B.Renderer(exit, "Sprites/Map/exit");
            B.Add<MapEntity>(exit, e => e.guid = "exitmarker");
            Point(from, 6, -2.8f);
        }

        /// <summary>The objects a worker can be sent to draw the outline hint while hovered (inspector hintType).</summary>
        static void AddOutlineHints()
        {
            var names = new[] { "house", "oak", "sword", "well", "fire", "bridge", "stones", "farm", "wolf", "gold" };
            foreach (var entity in Object.FindObjectsOfType<ResourceMapEntity>())
                if (System.Array.IndexOf(names, entity.name) >= 0)
                    entity.hintType = Game.Services.eHintType.OUTLINE;
        }

        /// <summary>The sword's notice for when its FSM (an asset) has disabled it: a click then shows the red hint and the arrow.</summary>
        static void AddSwordNotice()
        {
            var sword = GameObject.Find("sword");
            B.Add<DisableNotification>(sword, n =>
            {
                n.target = sword;
                n.hintText = "hint.tutorial.sword";
            });
        }

        /// <summary>`Music`: the level's playlist (the sound manager picks one of its tracks whenever one ends).</summary>
        static void AddMusic()
        {
            B.Add<MusicPlaylist>(B.Go("Music"), m => m.tracks = new[] { "music_level", "music_level_calm" });
        }
    }
}
