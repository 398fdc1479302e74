/*
 * Hands itself to the first RewardTracker found in Awake, and offers an editor context-menu
 * command that logs every reward name alphabetically, one per line.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class RewardsReference : MonoBehaviour {
    public List<RewardItem> Rewards = new List<RewardItem>();

    private void Awake() {
        RewardTracker rewardTracker = FindObjectOfType<RewardTracker>();

        if (rewardTracker != null) {
            rewardTracker.SetReference(this);
        } else {
            Debug.Log("Can't find reward tracker");
        }
    }

    [ContextMenu("Print rewards")]
    void PrintRewards() {
        var output = Rewards.Select(x => x._name).OrderBy(x => x);

        string final = string.Empty;

        foreach (var item in output) {
            final += item + "\n";
        }


        Debug.Log(final);
    }
}
