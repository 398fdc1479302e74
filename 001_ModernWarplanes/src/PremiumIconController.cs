/*
 * Shows the attached Image only while premium is active. Once the injected subscription instance
 * is present, it reads the static PremiumSubscription.IsActive every frame.
 */
using ModernWarplanes;
using UnityDI;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Image))]
public class PremiumIconController : MonoBehaviour
{
    [Dependency]
    private PremiumSubscription premiumSubscription;

    private Image img;

    private void Awake()
    {
        ContainerHolder.Container.BuildUp(this);
        img = GetComponent<Image>();
    }

    private void Update()
    {
        // Until injection supplies the subscription, the image keeps whatever enabled state it
        // already had.
        if (premiumSubscription == null) return;

        img.enabled = PremiumSubscription.IsActive;
    }
}
