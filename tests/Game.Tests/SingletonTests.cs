using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class SingletonTests : GameTest
    {
        [Fact]
        public void InstanceIsFoundInTheSceneElseCreatedOrLoadedFromItsPrefab()
        {
            // DontCreateNew: with none in the scene there is none.
            Assert.Null(RalroRoSingleton<GameControl>.Instance);

            // None in the scene: a new object of the type's name is made and kept across scenes.
            CoroutineHandler created = RalroRoSingleton<CoroutineHandler>.Instance;
            Assert.Equal("CoroutineHandler", created.name);
            var sceneObject = new GameObject("SceneObject");
            PlayerLoop.SetBuildScenes(new[] { "Empty" });
            Application.LoadLevel("Empty");
            PlayerLoop.RunFrame();
            Assert.True(sceneObject == null);
            Assert.True(created != null);
            Object.DestroyImmediate(created.gameObject);

            // Two in the scene: the first is the instance and the other is destroyed.
            var first = new GameObject("First").AddComponent<CoroutineHandler>();
            var second = new GameObject("Second").AddComponent<CoroutineHandler>();
            Assert.Same(first, RalroRoSingleton<CoroutineHandler>.Instance);
            PlayerLoop.RunFrame();
            Assert.True(second == null);

            // LoadFromPrefab: the prefab from Resources, with the references its fields name.
            OverlayCanvas loaded = RalroRoSingleton<OverlayCanvas>.Instance;
            Assert.Equal("OverlayCanvas(Clone)", loaded.name);
            Assert.False(loaded.CanvasPrefab.gameObject.activeSelf);
            Assert.Same(loaded.transform, loaded.CanvasPrefab.transform.parent);
        }
    }
}
