/*
 * MessagePack payload holding a reward and whether premium is active.
 */
using MessagePack;

namespace S
{
	[MessagePackObject(false)]
	public class RewardModule_GiveReward
	{
		[Key(1)]
		public RewardItemSharedLogic reward
		{
			get;
			set;
		}

		[Key(2)]
		public bool premiumIsActive
		{
			get;
			set;
		}
	}
}
