/*
 * Checks GameObjectPool on a single pool. Activation hides the prefab, and raising Capacity to 3
 * leaves three active entries in Container and three children under the prefab's parent, at the
 * prefab's local position. Lowering Capacity deactivates the extra entries without removing them,
 * and Reset drops destroyed entries and sets Capacity to 0.
 */
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class PoolTests : GameTest
    {
        [Fact]
        public void PoolGrowsWithCopiesOfThePrefabAndHidesWhatIsOverCapacity()
        {
            var parent = new GameObject("Row");
            var prefab = new GameObject("Slot");
            prefab.transform.SetParent(parent.transform, false);
            prefab.transform.localPosition = new Vector3(2f, 3f, 0f);
            var holder = new GameObject("Pool");
            holder.SetActive(false);
            var pool = holder.AddComponent<GameObjectPool>();
            pool.Prefab = prefab;
            holder.SetActive(true);

            Assert.False(prefab.activeSelf);

            pool.Capacity = 3;
            Assert.Equal(3, pool.Container.Count);
            Assert.Equal(3, parent.transform.childCount);
            Assert.All(pool.Container, go => Assert.True(go.activeSelf));
            Assert.Equal(new Vector3(2f, 3f, 0f), pool[2].transform.localPosition);

            pool.Capacity = 1;
            Assert.True(pool[0].activeSelf);
            Assert.False(pool[1].activeSelf);
            Assert.False(pool[2].activeSelf);

            // Destroying an entry from outside the pool leaves a dead one among the three, and
            // Reset is expected to drop it, which leaves 2.
            Object.DestroyImmediate(pool[1]);
            pool.Reset();
            Assert.Equal(2, pool.Container.Count);
            Assert.Equal(0, pool.Capacity);
        }
    }
}
