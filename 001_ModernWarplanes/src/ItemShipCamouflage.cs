using UnityEngine;
using UnityEngine.Events;


public class ItemShipCamouflage : MonoBehaviour 
{
    public bool _isDefault;

    // cashed camo icon
    private Sprite _chacedCamoIcon;

    public Camouflage Camouflage {
        get {
            // Default items overwrite the stored texture with the loadout default on every read,
            // so the serialized texture is replaced.
            _camouflage.Texture = _isDefault ? BB_LodoutData.instance.DefaultCamouflage.Texture : _camouflage.Texture;
            return _camouflage;
        }
    }


    public Sprite CamoIcon {
        get {
            if (_camouflage == null || _camouflage.Texture == null) {
                // With no camouflage the icon falls back to the item's own icon, read again on
                // every read.
                _chacedCamoIcon = SafeGetComponent.GetComponentSafe<BB_Item>(gameObject)._icon;
            }
            else if (_chacedCamoIcon == null) {
                // The icon covers only the lower half of the texture (height / 2), centred pivot;
                // it is built once and cached.
                _chacedCamoIcon = Sprite.Create((Texture2D)_camouflage.Texture, new Rect(0f, 0f, _camouflage.Texture.width, _camouflage.Texture.height / 2f), new Vector2(0.5f, 0.5f));
            }
            return _chacedCamoIcon;
        }
    }

    // camouflage
    [SerializeField]
    private Camouflage _camouflage = new Camouflage();


}
