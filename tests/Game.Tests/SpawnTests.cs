using System.Linq;
using Uncle;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class SpawnTests : SceneTest
    {
        readonly GameObject camera;

        public SpawnTests()
        {
            camera = Create("camera", typeof(Camera));
            camera.tag = "MainCamera";
            camera.transform.position = new Vector3(0, 0, 100);
            Engine.RegisterPrefab("Cars/car", Engine.CreatePrefab("car"));
            Engine.RegisterPrefab("Cars/van", Engine.CreatePrefab("van"));
            var system = Create("spawner", typeof(ObjectSpawnSystem));
            Set(system.AddComponent<ObjectSpawnSystemRouteHandler>(), "spawnSystem", system.GetComponent<ObjectSpawnSystem>());
            UnityEngine.Random.InitState(3);
        }

        /// <summary>A route along +z through the given node positions, with its configurator set from JSON.</summary>
        static Route MakeRoute(string configuration, float[] nodes, string route = "{}", float x = 0, float y = 0)
        {
            var config = ScriptableObject.CreateInstance<SpawnableObjectsConfigurator>();
            JsonUtility.FromJsonOverwrite("{\"spawnableObjects\":[{\"type\":\"Cars/car\",\"weight\":100},{\"type\":\"Cars/van\",\"weight\":100}],"
                + "\"spawnRadius\":200,\"removeRadius\":300}", config);
            JsonUtility.FromJsonOverwrite(configuration, config);
            var go = Create("route");
            foreach (float z in nodes) Create("node").transform.SetParent(go.transform);
            for (int i = 0; i < nodes.Length; i++) go.transform.GetChild(i).position = new Vector3(x, y, nodes[i]);
            var r = Set(go.AddComponent<Route>(), "configuration", config);
            JsonUtility.FromJsonOverwrite(route, r);
            Engine.RunFrame();
            return r;
        }

        const string Far = "\"allowAwayFromPlayer\":true,\"spawnRadius\":1000,\"removeRadius\":1000}";

        static float[] Positions(Route route) { return route.ActiveObjects.Select(o => o.transform.position.z).OrderBy(z => z).ToArray(); }

        [Fact]
        public void RoutesLoadNearTheCameraAndUnloadBeyondTheRemoveRadius()
        {
            var route = MakeRoute("{}", new float[] { 0, 10, 20, 30 });
            Assert.Equal(new float[] { 0, 10 }, Positions(route));
            Assert.Equal(new[] { "car(Clone)", "van(Clone)" }, route.ActiveObjects.Select(o => o.name));
            // The bounds reach the remove radius beyond the last node, and the camera is within the remove radius of them.
            camera.transform.position = new Vector3(0, 0, 530);
            Engine.RunFrame();
            Assert.Equal(2, route.NumActive);
            camera.transform.position = new Vector3(0, 0, 1000);
            Engine.RunFrame();
            Assert.Equal(0, route.NumActive);
            Assert.Null(GameObject.Find("car(Clone)"));
            camera.transform.position = new Vector3(0, 0, 100);
            Engine.RunFrames(2);
            Assert.Equal(2, route.NumActive);
        }

        [Fact]
        public void LoadBehavioursChooseTheirNodes()
        {
            string targetCount = "{\"spawnCondition\":2,\"targetCount\":9,\"spawnRadius\":150,\"removeRadius\":300}";
            Assert.Equal(new float[] { -80, -60 }, Positions(MakeRoute(targetCount, new float[] { -80, -60, 0, 10, 20 }, "{\"loadBehaviour\":1}")));
            var wall = Create("wall", typeof(BoxCollider));
            wall.layer = 8;
            wall.transform.position = new Vector3(0, 0, 55);
            wall.GetComponent<BoxCollider>().size = new Vector3(10, 10, 1);
            Assert.Equal(new float[] { 10, 20 }, Positions(MakeRoute(targetCount, new float[] { 10, 20, 60, 70, 80 }, "{\"loadBehaviour\":2,\"outOfSightLayerMask\":{\"value\":256}}")));
        }

        [Fact]
        public void SpawnOrdersPickTheirEntries()
        {
            var nodes = Enumerable.Range(0, 300).Select(i => i * 3f).ToArray();
            var weighted = MakeRoute("{\"spawnOrder\":1,\"spawnableObjects\":[{\"type\":\"Cars/van\",\"weight\":0},{\"type\":\"Cars/car\",\"weight\":100}]," + Far, nodes);
            Assert.Equal(300, weighted.NumActive);
            Assert.All(weighted.ActiveObjects, o => Assert.Equal("car(Clone)", o.name));
            string misspelt = "{\"type\":\"Cars/sedna\",\"weight\":100},{\"type\":\"Cars/car\",\"weight\":100},{\"type\":\"Cars/van\",\"weight\":100}";
            var random = MakeRoute("{\"spawnOrder\":2,\"spawnableObjects\":[" + misspelt + "]," + Far, nodes, "{}", 500);
            Assert.Equal(new[] { "car(Clone)", "van(Clone)" }, random.ActiveObjects.Select(o => o.name).Distinct().OrderBy(n => n));
            Assert.Empty(Engine.errors);
        }

        [Fact]
        public void SpawnConditionsKeepTheirDistanceOrCount()
        {
            Assert.Equal(new float[] { 0, 3 }, Positions(MakeRoute("{\"spawnOrder\":1}", new float[] { 0, 1, 3, 50 })));
            Assert.Equal(new float[] { 0, 6, 50 }, Positions(MakeRoute("{\"spawnOrder\":1,\"spawnCondition\":1,\"density\":5," + Far, new float[] { 0, 4, 6, 50 }, "{}", 500)));
            Assert.Equal(2, MakeRoute("{\"spawnOrder\":1,\"spawnCondition\":2,\"targetCount\":2," + Far, new float[] { 0, 10, 20, 30 }, "{}", -500).NumActive);
            var bridge = MakeRoute("{\"spawnOrder\":1," + Far, new float[] { 0, 10, 20, 30, 40 }, "{}", 250, 6);
            Engine.RunFrames(10);
            Assert.Equal(new float[] { 0, 10, 20, 30, 40 }, Positions(bridge));
        }

        [Fact]
        public void ObjectBasedUnloadDropsOnlyFarObjects()
        {
            var route = MakeRoute("{\"spawnOrder\":1,\"spawnRadius\":250,\"removeRadius\":260}", new float[] { -100, 0, 200 }, "{\"unloadBehaviour\":1}");
            Assert.Equal(new float[] { -100, 0 }, Positions(route));
            camera.transform.position = new Vector3(0, 0, 170);
            Engine.RunFrames(2);
            Assert.Equal(new float[] { 0 }, Positions(route));
        }

        [Fact]
        public void DestroyedRouteIsRemovedWithItsObjects()
        {
            var route = MakeRoute("{}", new float[] { 0, 10, 20 });
            Object.Destroy(route.gameObject);
            Engine.RunFrames(2);
            Assert.Null(GameObject.Find("car(Clone)"));
            Assert.Empty(Engine.errors);
        }

        [Fact]
        public void SpawningAwayFromThePlayerIsRefusedUnlessAllowed()
        {
            camera.transform.position = new Vector3(0, 0, -100);
            Assert.Equal(0, MakeRoute("{}", new float[] { 0, 10, 20 }).NumActive);
            Assert.Equal(2, MakeRoute("{\"allowAwayFromPlayer\":true}", new float[] { 0, 10, 20 }).NumActive);
        }
    }
}
