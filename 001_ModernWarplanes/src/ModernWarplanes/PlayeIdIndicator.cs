/*
 * Displays the player id and device id in the required Text. While the local social user is
 * authenticated, it adds that user's id between them.
 */
using UnityEngine;
using UnityEngine.UI;

namespace ModernWarplanes
{
    [RequireComponent(typeof(Text))]
    public class PlayeIdIndicator : MonoBehaviour
    {
        private Text _textField;

        [UnityDI.Dependency]
        private DraviBex.ServerClientUtils.RequestQueue _requestQueue;

        void Start()
        {
            // Injects _requestQueue before it is read below and in Update.
            UnityDI.ContainerHolder.Container.BuildUp(this);

            _textField = SafeGetComponent.GetComponentSafe<Text>(gameObject);

            Debug.Log("PlayerId: " + _requestQueue.PlayerId + " device: " + _requestQueue.DeviceId);
        }

        void Update()
        {
            if (Social.localUser != null && Social.localUser.authenticated)
            {
                // Rewritten every frame, so the text follows sign-in changes.
                _textField.text = _requestQueue.PlayerId + "\n" + Social.localUser.id + "\n" + _requestQueue.DeviceId;
            }
            else
            {
                _textField.text = _requestQueue.PlayerId + "\n" + _requestQueue.DeviceId;
            }
        }
    }
}
