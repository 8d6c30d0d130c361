using System.Collections.Generic;
using System.Linq;
using Sticky.Utils;
using Uncle;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    public class HudTests : SceneTest
    {
        [Fact]
        public void SpeedLimiterTellsTheCarsEventComponent()
        {
            var torque = new AnimationCurve();
            var limiter = Set(Create("limiter").AddComponent<AISpeedLimiter>(), "torque", torque);
            var trigger = Set(Create("trigger").AddComponent<AISpeedLimiterInternal>(), "speedLimiter", limiter);
            var car = Create("car", typeof(EventComponent));
            var wheel = Create("wheel", typeof(BoxCollider));
            wheel.transform.SetParent(car.transform);
            var received = new List<AISpeedLimiterEvent>();
            car.GetComponent<EventComponent>().Events.Subscribe<AISpeedLimiterEvent>(received.Add);

            trigger.SendMessage("OnTriggerEnter", wheel.GetComponent<Collider>());
            trigger.SendMessage("OnTriggerEnter", Create("rock", typeof(BoxCollider)).GetComponent<Collider>());
            trigger.SendMessage("OnTriggerExit", wheel.GetComponent<Collider>());

            Assert.Equal(new[] { true, false }, received.ConvertAll(e => e.State));
            Assert.Same(torque, received[1].Torque);
            Assert.Empty(Engine.errors);
        }

        [Fact]
        public void ImmersiveModeHidesTheBarsOnceASecondWhileEnabled()
        {
            var manager = Create("immersive").AddComponent<AndroidImmersiveModeManager>();
            Assert.True(Screen.fullScreen);
            Screen.fullScreen = false;
            Engine.RunFrames(50);
            Assert.False(Screen.fullScreen);
            Engine.RunFrames(15);
            Assert.True(Screen.fullScreen);
            manager.enabled = false;
            Screen.fullScreen = false;
            Engine.RunFrames(120);
            Assert.False(Screen.fullScreen);
        }

        [Fact]
        public void BillboardFacesTheCameraOnlyWithin50Units()
        {
            var camera = Create("camera", typeof(Camera));
            camera.tag = "MainCamera";
            camera.transform.rotation = Quaternion.Euler(0, 90, 0);
            var marker = Create("marker", typeof(Canvas), typeof(BillboardUIElement));
            marker.transform.position = new Vector3(0, 0, 49.9f);
            Engine.RunFrame();
            Assert.True(marker.transform.rotation == camera.transform.rotation);
            Assert.True(marker.GetComponent<Canvas>().enabled);

            marker.transform.position = new Vector3(0, 0, 50.1f);
            camera.transform.rotation = Quaternion.identity;
            Engine.RunFrame();
            Assert.False(marker.GetComponent<Canvas>().enabled);
            Assert.True(marker.transform.rotation == Quaternion.Euler(0, 90, 0));
        }

        BlinkableElement Blinkable(string identifier, Image parent = null, bool restrict = false)
        {
            var go = Create("blink", typeof(Image));
            go.SetActive(false);
            var element = go.AddComponent<BlinkableElement>();
            Set(element, "identifier", identifier);
            Set(element, "image", go.GetComponent<Image>());
            Set(element, "parent", parent);
            Set(element, "restrictAlphaToParents", restrict);
            go.SetActive(true);
            return element;
        }

        [Fact]
        public void BlinkPulsesEveryElementOfTheIdentifier()
        {
            var images = new[] { Blinkable("arrow"), Blinkable("arrow") }.Select(e => e.GetComponent<Image>());
            var service = Sticky.Utils.Services.ServiceLocator.Instance.Get<BlinkableService>();
            service.StartBlink("unknown");
            service.StartBlink("arrow");
            float highest = 0;
            for (int i = 0; i < 60; i++)
            {
                Engine.RunFrame();
                highest = Mathf.Max(highest, images.Max(image => image.color.a));
                Assert.All(images, image => Assert.InRange(image.color.a, 0f, 0.5f));
            }
            Assert.True(highest > 0.4f);
            service.StartBlink("arrow");
            Engine.RunFrames(10);
            service.StopBlink("arrow");
            Assert.All(images, image => Assert.Equal(0f, image.color.a));
            Engine.RunFrames(10);
            Assert.All(images, image => Assert.Equal(0f, image.color.a));
        }

        [Fact]
        public void BlinkIsLimitedByTheParentsAlpha()
        {
            var parent = Create("parent").AddComponent<Image>();
            parent.color = new Color(1, 1, 1, 0);
            var image = Blinkable("arrow", parent, true).GetComponent<Image>();
            Sticky.Utils.Services.ServiceLocator.Instance.Get<BlinkableService>().StartBlink("arrow");
            Engine.RunFrames(30);
            Assert.Equal(0f, image.color.a);
            parent.color = new Color(1, 1, 1, 0.3f);
            float highest = 0;
            for (int i = 0; i < 60; i++)
            {
                Engine.RunFrame();
                highest = Mathf.Max(highest, image.color.a);
            }
            Assert.InRange(highest, 0.2f, 0.3f);
        }

        [Fact]
        public void SpawnOnStartupInstantiatesItsPrefab()
        {
            var prefab = Engine.CreatePrefab("crate");
            Set(Create("spawner").AddComponent<SpawnOnStartup>(), "prefab", prefab);
            Assert.Null(GameObject.Find("crate(Clone)"));
            Engine.RunFrame();
            Assert.NotNull(GameObject.Find("crate(Clone)"));
        }
    }
}
