using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Sticky.Utils;
using Sticky.Utils.Flow;
using Sticky.Utils.Nodes;
using Sticky.Utils.Services;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class FlowTests : SceneTest
    {
        public class Next : FlowEvent { }
        public class Close : FlowEvent { }

        public class Radio : IRunnableService
        {
            public bool Running;
            public void StartService() { Running = true; }
            public void StopService() { Running = false; }
        }

        public class Greeter : FlowAction, ILayerStackInteractor
        {
            public static List<string> Log = new List<string>();
            public static FlowLayerStack Stack;
            public void RegisterFlowLayerStack(FlowLayerStack flowLayerStack) { Stack = flowLayerStack; }
            protected override void OnActivate() { Log.Add("activate"); }
            protected override void OnStartInteractivity() { Log.Add("interactive"); }
            protected override void OnDestroy() { Log.Add("destroy"); }
        }

        public class Fader : MonoBehaviour, ITransitionable
        {
            public static List<string> Log = new List<string>();
            public IEnumerator GetIntroRoutine(ITransitionHandle handle) { return Play("intro " + name); }
            public IEnumerator GetOutroRoutine(ITransitionHandle handle) { return Play("outro " + name); }
            IEnumerator Play(string what)
            {
                Log.Add(what);
                for (int i = 0; i < 5; i++) yield return null;
            }
        }

        readonly List<string> activated = new List<string>();
        readonly FlowLayerStack stack;

        public FlowTests()
        {
            Greeter.Log.Clear();
            Greeter.Stack = null;
            Fader.Log.Clear();
            foreach (var name in new[] { "P", "Q" })
            {
                var prefab = Engine.CreatePrefab(name);
                prefab.AddComponent<Fader>();
                prefab.AddComponent<Camera>().depth = 1;
                Engine.RegisterPrefab("UI/" + name, prefab);
            }
            GlobalEvents.Subscribe<FlowStateBecameActiveEvent>(e => activated.Add(e.State.Name), false);
            stack = Create("flow").AddComponent<FlowLayerStack>();
        }

        static FlowState State(string name, string json = "{}")
        {
            var state = ScriptableObject.CreateInstance<FlowState>();
            JsonUtility.FromJsonOverwrite("{\"stateName\":\"" + name + "\"}", state);
            JsonUtility.FromJsonOverwrite(json, state);
            return state;
        }

        static void On<T>(FlowState from, FlowState to)
        {
            var condition = ScriptableObject.CreateInstance<EventTriggeredCondition>();
            JsonUtility.FromJsonOverwrite("{\"type\":{\"typeName\":\"" + typeof(T).FullName + "\"}}", condition);
            ((List<Link>)from.Links).Add(new Link(from, to, new List<LinkCondition> { condition }));
        }

        static FlowLayer Layer(string json, params FlowState[] states)
        {
            var canvas = ScriptableObject.CreateInstance<NodeCanvas>();
            Set(Set(canvas, "nodes", states.Cast<Node>().ToList()), "startNode", states[0]);
            var layer = Set(Engine.CreatePrefab("layer").AddComponent<FlowLayer>(), "canvas", canvas);
            JsonUtility.FromJsonOverwrite(json, layer);
            return layer;
        }

        FlowLayer Start(FlowLayer baseLayer)
        {
            Set(stack, "baseLayer", baseLayer);
            Engine.RunUntil(() => stack.LayerCount == 1 && !stack.IsTransitioning);
            return stack.Peek();
        }

        static void Raise<T>(FlowLayer layer) where T : new() { layer.RootCommunicationChannel.Invoke(typeof(T), new T()); }

        [Fact]
        public void StateMovesOnItsEventAndBack()
        {
            FlowState a = State("A", "{\"prefabs\":[\"UI/P\"],\"actions\":[\"" + typeof(Greeter).FullName + "\"],\"runnableServices\":[\"" + typeof(Radio).AssemblyQualifiedName + "\"]}"), b = State("B");
            On<Next>(a, b);
            var layer = Start(Layer("{}", a, b));
            var radio = ServiceLocator.Instance.Get<Radio>();
            Assert.Equal(new[] { "A" }, activated);
            Assert.Equal(11, GameObject.Find("P(Clone)").GetComponent<Camera>().depth);
            Assert.Equal(new[] { "activate", "interactive" }, Greeter.Log);
            Assert.Same(stack, Greeter.Stack);
            Assert.True(radio.Running);

            Raise<Next>(layer);
            Engine.RunFrames(10);
            Assert.Equal(new[] { "A", "B" }, activated);
            Assert.Null(GameObject.Find("P(Clone)"));
            Assert.Equal("destroy", Greeter.Log.Last());
            Assert.False(radio.Running);

            layer.Back();
            Engine.RunFrames(10);
            layer.Jump(layer.AllNodes.First(n => n.DisplayName() == "B"));
            Assert.Equal(new[] { "A", "B", "A", "B" }, activated);
            Assert.Equal(new[] { "B" }, layer.ActiveNodes.Select(n => n.DisplayName()));
        }

        [Fact]
        public void PoppedLayerSendsItsRemappedEventToTheLayerBelow()
        {
            FlowState a = State("A"), b = State("B");
            On<Next>(a, b);
            var below = Start(Layer("{\"actions\":[\"" + typeof(Greeter).FullName + "\"]}", a, b));
            Assert.Equal(new[] { "activate", "interactive" }, Greeter.Log);
            string filter = "{\"filter\":{\"mapping\":[{\"from\":{\"typeName\":\"" + typeof(Close).FullName + "\"},\"to\":{\"typeName\":\"" + typeof(Next).FullName + "\"}}]}}";
            stack.PushLayer(Layer(filter, State("C")));
            Engine.RunUntil(() => !stack.IsTransitioning);
            Assert.Equal(2, stack.LayerCount);
            Assert.False(below.IsInteractive);
            Assert.True(stack.Peek().IsInteractive);

            Raise<Close>(stack.Peek());
            stack.PopLayer();
            Engine.RunFrames(10);
            Assert.Equal(1, stack.LayerCount);
            Assert.True(below.IsInteractive);
            Assert.Equal(new[] { "A", "C", "B" }, activated);
            Assert.False(Engine.quitRequested);

            stack.PopLayer();
            Engine.RunFrames(10);
            Assert.True(Engine.quitRequested);
        }

        [Fact]
        public void TransitionsRunLateHandlersAndRefuseOverlappingChanges()
        {
            var handle = FlowStateTransitionableUtils.ExecuteIntro(State("empty"), ServiceLocator.Instance.Get<CoroutineService>(), null);
            bool ended = false;
            handle.Ended += () => ended = true;
            Assert.True(ended);

            Set(stack, "baseLayer", Layer("{}", State("A", "{\"prefabs\":[\"UI/P\"]}")));
            Engine.RunFrames(2);
            Assert.True(stack.IsTransitioning);
            Assert.Throws<Exception>(() => stack.PushLayer(Layer("{}", State("C"))));
            Assert.Throws<Exception>(() => stack.PopLayer());

            // A pushed layer whose data is not yet initialized still counts as a running transition.
            Engine.RunUntil(() => !stack.IsTransitioning);
            var waiting = Layer("{}", State("W"));
            waiting.gameObject.SetActive(false);
            stack.PushLayer(waiting);
            Engine.RunFrames(2);
            Assert.Throws<Exception>(() => stack.PushLayer(Layer("{}", State("C"))));
            Assert.Throws<Exception>(() => stack.PopLayer());
            Assert.Equal(1, stack.LayerCount);
        }

        [Fact]
        public void SharedPrefabPlaysNoOutroOrIntro()
        {
            FlowState a = State("A", "{\"prefabs\":[\"UI/P\",\"UI/Q\"]}"), b = State("B", "{\"prefabs\":[\"UI/P\"]}");
            On<Next>(a, b);
            var layer = Start(Layer("{}", a, b));
            Raise<Next>(layer);
            Engine.RunFrames(20);
            Assert.Equal(new[] { "intro P(Clone)", "intro Q(Clone)", "outro Q(Clone)" }, Fader.Log);
            Assert.Null(GameObject.Find("Q(Clone)"));
            Assert.NotNull(GameObject.Find("P(Clone)"));
        }
    }
}
