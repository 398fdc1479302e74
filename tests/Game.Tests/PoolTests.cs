using ModernWarplanes.ObjectPool;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class PoolTests
    {
        [Fact]
        public void ObjectsComeBackInTheOrderTheyWereReturned()
        {
            Scene.Reset();
            var pool = new Pool<GameObject>();
            var first = new GameObject("Explosion");
            var second = new GameObject("Explosion");

            Assert.Null(pool.Get("Explosion"));
            pool.Add("Explosion", first);
            pool.Add("Explosion", second);

            Assert.True(pool.Contains("Explosion", second));
            Assert.False(pool.Contains("Smoke", second));
            Assert.Same(first, pool.Get("Explosion"));
            Assert.Same(second, pool.Get("Explosion"));
            Assert.Null(pool.Get("Explosion"));
        }

        [Fact]
        public void PurgeDropsDestroyedObjectsAndKeepsLiveOnes()
        {
            Scene.Reset();
            var pool = new Pool<GameObject>();
            var destroyed = new GameObject("Explosion");
            var kept = new GameObject("Explosion");
            pool.Add("Explosion", destroyed);
            pool.Add("Explosion", kept);

            Object.Destroy(destroyed);
            EngineHost.Step();
            pool.ClearNullRefs();

            Assert.Same(kept, pool.Get("Explosion"));
            Assert.Null(pool.Get("Explosion"));
        }
    }
}
