/*
 * A stationary AI unit that ignores fire and HP multipliers and runs its own death once: it spawns
 * an optional effect, reports a kill reward with the player distance, then runs the base death
 * handling.
 */
using UnityEngine;

public class Stab : AritifitialInteligence
{
    private Targetable _myTargetable;
    
    protected override void Start()
    {
        base.Start();
        Setup();
    }

    private void Setup()
    {
        _myTargetable = SafeGetComponent.GetComponentSafe<Targetable>(gameObject);
    }

    /// <summary>A stationary unit carries out no move.</summary>
    protected override void UpdateControl()
    {
    }

    public void ResetStab()
    {
        // Clears the dead flag so Death can run again for a reused unit.
        _isDead = false;
    }

    public override void SetFireMultiplier(float mult)
    {
    }

    public override void SetHpMultiplier(float mult)
    {
    }

    protected override void Death(string weaponName)
    {
        if (_isDead) return;
        _isDead = true;

        if (_deathEffect != null)
        {
            Instantiate(_deathEffect.gameObject, transform.position, transform.rotation);
        }

        if (_rewardFromKill != null)
        {
            var player = FindObjectOfType<GameMode>().GlobalPlayer;
            // The reward receives the distance from this unit to the global player as text.
            _rewardFromKill.AddReward(weaponName, gameObject, Vector3.Distance(transform.position, player.transform.position).ToString());
        }
        OnDeath();
    }

    protected override void OnDeath()
    {
        base.OnDeath();
    }
}
