/*
 * Once a second while enabled, shows or hides the listed game objects and enables or disables the
 * listed components to match whether the premium subscription is active.
 */
using System.Collections;
using UnityEngine;


namespace ModernWarplanes
{
    public class PremiumDependentElement : MonoBehaviour
    {
        public GameObject[] ActivateWithPremium;
        public MonoBehaviour[] ActivateWithPremiumComponents;

        private void OnEnable()
        {
            StartCoroutine(UpdateRoutine());
        }

        private IEnumerator UpdateRoutine()
        {
            while (true)
            {
                // The wait comes before the first sync, so elements keep their scene state for one
                // second after enabling.
                yield return new WaitForSeconds(1);

                foreach (var go in ActivateWithPremium)
                    go.SetActive(PremiumSubscription.IsActive);

                foreach (var mb in ActivateWithPremiumComponents)
                    mb.enabled = PremiumSubscription.IsActive;
            }
        }
    }
}
