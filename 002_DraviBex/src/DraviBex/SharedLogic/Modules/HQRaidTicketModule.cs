/*
 * Counts raid tickets and refills them lazily: each read of Tickets first runs Restore, which adds
 * one ticket per elapsed period up to the maximum. A stored -1 means never set up, and Restore
 * turns it into a full stock.
 */
using System;
using MessagePack;

namespace DraviBex.SharedLogic.Modules
{
    [MessagePackObject(false)]
    public class HQRaidTicketModuleState
    {
        [Key(0)] public int Tickets { get; set; } = -1;
        [Key(1)] public long LastRestoreTime { get; set; }
    }

    /// <summary>
    /// Raid tickets: each raid uses one; they come back one at a time up to the maximum, and can
    /// be bought with Greens or hurried by an ad.
    /// </summary>
    public class HQRaidTicketModule : WarplanesModule<HQRaidTicketModuleState>
    {
        private int MaxTickets
        {
            get { return (int)Defs.Setting("raidMaxTickets", 3); }
        }

        private long RestoreTicks
        {
            get { return TimeSpan.FromSeconds(Defs.Setting("raidTicketSeconds", 3600)).Ticks; }
        }

        private int Tickets
        {
            get
            {
                Restore();
                return State.Tickets;
            }
        }

        private void Restore()
        {
            if (State.Tickets < 0)
            {
                State.Tickets = MaxTickets;
                State.LastRestoreTime = Now.Ticks;
            }
            // With max 3 and period 3600 s: from 0 tickets and 7300 s elapsed, two are added,
            // LastRestoreTime moves 7200 s forward and the 100 s left count toward the third.
            while (State.Tickets < MaxTickets && Now.Ticks - State.LastRestoreTime >= RestoreTicks)
            {
                State.Tickets++;
                State.LastRestoreTime += RestoreTicks;
            }
            // Once full, the clock restarts at now, so time spent full does not count toward a
            // later refill.
            if (State.Tickets >= MaxTickets) State.LastRestoreTime = Now.Ticks;
        }

        public bool BuyTicket()
        {
            if (!GetModule<MoneyModule>().TrySpend(CurrencyType.Greens, (int)Defs.Setting("raidTicketCost", 0))) return false;
            // Tickets restores first, so the bought ticket is added to the refilled count and can
            // lift it above the maximum.
            State.Tickets = Tickets + 1;
            return true;
        }

        /// <summary>Takes one ticket for a raid; false when none is left.</summary>
        public bool UseTicket()
        {
            if (Tickets <= 0) return false;
            State.Tickets--;
            return true;
        }

        public void ForceTicketTimeByAds()
        {
            Restore();
            // The first Restore settles the clock; moving LastRestoreTime back by the ad time
            // makes the second count that time as elapsed.
            State.LastRestoreTime -= TimeSpan.FromSeconds(Defs.Setting("raidTicketAdsSeconds", 1800)).Ticks;
            Restore();
        }

        public void ResetRaid()
        {
            GetModule<HQRaidModule>().ResetRaid();
        }
    }
}

namespace S
{
    [MessagePackObject(false)]
    public class HQRaidTicketModule_BuyTicket
    {
    }

    [MessagePackObject(false)]
    public class HQRaidTicketModule_UseTicket
    {
    }

    [MessagePackObject(false)]
    public class HQRaidTicketModule_ForceTicketTimeByAds
    {
    }

    [MessagePackObject(false)]
    public class HQRaidTicketModule_ResetRaid
    {
    }
}
