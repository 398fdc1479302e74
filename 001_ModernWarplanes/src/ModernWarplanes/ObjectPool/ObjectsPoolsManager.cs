/*
 * Keeps one instance that survives scene loads and holds shared pools for bullets, effects and
 * other objects. A later copy destroys its own GameObject in Awake, and each level load prunes the
 * bullet and effect pools but not other.
 */
using UnityEngine;

namespace ModernWarplanes.ObjectPool
{
    public class ObjectsPoolsManager : MonoBehaviour
    {
        public static ObjectsPoolsManager instance { get; private set; }

        public Pool<WeapBullet> bullets = new Pool<WeapBullet>();
        public Pool<GameObject> effects = new Pool<GameObject>();
        public Pool<GameObject> other = new Pool<GameObject>();
        
        private void Awake()
        {
            if (instance != null)
            {
                Destroy(gameObject);
                return;
            }

            instance = this;

            DontDestroyOnLoad(gameObject);
        }

        private void OnLevelWasLoaded(int level)
        {
            bullets.ClearNullRefs();
            effects.ClearNullRefs();
        }
    }
}
