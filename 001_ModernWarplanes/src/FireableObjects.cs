using UnityEngine;

/// <summary>
/// The health of something that can be shot: damage lowers it unless invincible, repair raises it
/// up to the maximum, and each change is told as the new health and its share of the maximum; at
/// zero the owner hears OnFireableDeath.
/// </summary>
public class FireableObjects : MonoBehaviour
{
    public class DamageOptions
    {
        public float dmg;
        public string weaponName;
    }

    public float _healthMax = 1000f;
    public float _health = 1000f;
    public bool Invincible;

    public System.Action<float> onHealthRateChanged;
    public System.Action<float> onHpChanged;

    public float health
    {
        get { return _health; }
        set
        {
            _health = value;
            if (onHealthRateChanged != null) onHealthRateChanged(GetHealthProc(false));
            if (onHpChanged != null) onHpChanged(_health);
        }
    }

    public float GetHealthMax()
    {
        return _healthMax;
    }

    /// <summary>
    /// The health left as a fraction of the maximum; clamped keeps it within 0..1.
    /// </summary>
    public float GetHealthProc(bool clamped)
    {
        float proc = _health / _healthMax;
        return clamped ? Mathf.Clamp01(proc) : proc;
    }

    public void Repair(int hp)
    {
        health = Mathf.Min(_healthMax, _health + hp);
    }

    public void AddDamage(GameObject attacker, DamageOptions options)
    {
        if (Invincible || _health <= 0f)
        {
            return;
        }
        health = Mathf.Max(0f, _health - options.dmg);
        if (_health <= 0f)
        {
            SendMessage("OnFireableDeath", options.weaponName, SendMessageOptions.DontRequireReceiver);
        }
    }

    public void AddDamage(DamageOptions options)
    {
        AddDamage(null, options);
    }
}
