using System.Collections.Generic;
using UnityEngine;

namespace DraviBex.UI
{
    /// <summary>
    /// Shows and closes screens. A screen is the prefab named after its component; it is made in
    /// the layer it is shown in, and with exclusive the layer's other screens close first.
    /// </summary>
    public class Gui : MonoBehaviour
    {
        private readonly Dictionary<GuiScreenType, List<GameObject>> _layers = new Dictionary<GuiScreenType, List<GameObject>>();

        public T Show<T>(GuiScreenType layer, bool exclusive) where T : Component
        {
            List<GameObject> screens;
            if (!_layers.TryGetValue(layer, out screens))
            {
                screens = new List<GameObject>();
                _layers[layer] = screens;
            }
            if (exclusive)
            {
                foreach (GameObject screen in screens.ToArray())
                {
                    Close(screen);
                }
            }
            GameObject prefab = Resources.Load<GameObject>(typeof(T).Name);
            GameObject shown = Instantiate(prefab, transform);
            screens.Add(shown);
            return shown.GetComponent<T>();
        }

        public void Close(GameObject screen)
        {
            foreach (List<GameObject> screens in _layers.Values)
            {
                screens.Remove(screen);
            }
            Destroy(screen);
        }
    }
}
