/*
 * Turret AI that spawns its weapon under the gun transform, then each frame fires, picks the
 * primary target, yaws the base and pitches the gun toward it.
 */
using UnityEngine;

public class StabTurretArtifitialIntelligence : TurretAritifitialInteligence
{

    protected override void SetupWeapon()
    {
        var weapon = Instantiate(_weapon.gameObject, transform.position, transform.rotation);
        if (weapon == null)
        {
            Debug.LogError("Not instantiated");
            return;
        }

        weapon.transform.parent = _turretGun;
        InitializeWeapon(SafeGetComponent.GetComponentSafe<VehWeapon>(weapon));
    }

    protected override void Update()
    {
        UpdateFire();
        _target = GetPrimaryTarget();
        if (_target == null || _target.target == null) return;

        // Height of the target above the turret; subtracting it projects the target onto the
        // turret's level, e.g. target (5,8,0) from origin gives (5,0,0).
        float height = Vector3.Dot(Vector3.up, _target.target.transform.position - this.transform.position);
        Vector3 a = _target.target.transform.position - (Vector3.up * height);
        this.qTurret = Quaternion.LookRotation(a - this.transform.position, Vector3.up);
        // Keeps a fixed -90 degree X tilt and takes only the yaw from the look rotation.
        Quaternion quaternion = Quaternion.Euler(-90, this.qTurret.eulerAngles.y, 0.0f);
        this.transform.rotation = Quaternion.RotateTowards(this.transform.rotation, quaternion, this.turretRotationSpeed * Time.deltaTime);
        if (this._turretGun != null)
        {
            Vector3 b = this._target.target.transform.position - this._turretGun.position;
            this.qGun = Quaternion.LookRotation(b);
            this._turretGun.localRotation = Quaternion.RotateTowards(this._turretGun.localRotation, Quaternion.Euler(0.0f, -90, -this.qGun.eulerAngles.x - 90), this.turretRotationSpeed * Time.deltaTime);
            // Only the base's angle to its goal is checked, within 10 degrees; the gun's pitch is
            // not.
            this._turretOnTarget = Quaternion.Angle(this.transform.rotation, quaternion) <= 10.0f;

        }
    }
}
