/*
 * Describes a slot item by ID, name, quantity, a SequenceProbability value and two reward
 * materials; ProcessReward acts on the item's reward.
 */
using UnityEngine;

public interface ISlotItem {
	#region variables

	int SlotItemId
	{
		get;
		set;
	}
	int SequenceProbability
	{
		get;
		set;
	}

    string Name
    {
        get;
        set;
    }

    int quantity
    {
        get;
        set;
    }

    Material rewardMat
    {
        get;
        set;
    }

    Material rewardGlow
    {
        get;
        set;
    }
	#endregion

	void ProcessReward();
}
