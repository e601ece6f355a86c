using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The totem's prize table and its draw. Each pull either wins one prize, chosen with weight
/// SequenceProbability, and shows it on all three reels, or loses and shows reels that do not
/// all match.
/// </summary>
public static class Slots
{
    /// <summary>
    /// Weight of a losing pull against the prizes' weights (90 in all), so about 45% of pulls win.
    /// </summary>
    private const int _NO_WIN_WEIGHT = 110;

    /// <summary>
    /// Prizes this rare or rarer count as large wins and get the large-win spin.
    /// </summary>
    private const int _LARGE_WIN_PROBABILITY = 2;

    /// <summary>
    /// The prize of the last pull, or null when it lost.
    /// </summary>
    public static ISlotItem slotPrize;

    private static List<ISlotItem> _items;

    /// <summary>
    /// Built on first use, since the rewards load their names and materials when created.
    /// </summary>
    private static List<ISlotItem> Items
    {
        get
        {
            if (_items == null)
            {
                _items = new List<ISlotItem>
                {
                    new RewardAcorns("Acorns", 0, 20, 1),
                    new RewardAcorns("Acorns", 1, 12, 3),
                    new RewardAcorns("Acorns", 2, 8, 5),
                    new RewardAcorns("Acorns", 3, 4, 10),
                    new RewardAcorns("Acorns", 4, 2, 20),
                    new RewardAcorns("Acorns", 5, 1, 50),
                    new RewardExtraLife("Life", 6, 12, 1),
                    new RewardExtraLife("Life", 7, 2, 7),
                    new RewardHint("Hint", 8, 12, 1),
                    new RewardHint("Hint", 9, 5, 3),
                    new RewardHint("Hint", 10, 2, 6),
                    new RewardSpins("Spin", 11, 10, 1)
                };
            }

            return _items;
        }
    }

    /// <summary>
    /// Draws a pull: sets slotPrize and returns the item id shown on each of count reels.
    /// </summary>
    public static List<int> GetSlotResults(int count)
    {
        slotPrize = DrawPrize();

        List<int> results = new List<int>();
        if (slotPrize != null)
        {
            for (int i = 0; i < count; i++)
            {
                results.Add(slotPrize.SlotItemId);
            }
            return results;
        }

        for (int i = 0; i < count; i++)
        {
            results.Add(Items[Random.Range(0, Items.Count)].SlotItemId);
        }

        // A losing pull never shows a full row of one prize.
        if (count > 1 && results.TrueForAll(id => id == results[0]))
        {
            results[count - 1] = Items[(IndexOf(results[0]) + Random.Range(1, Items.Count)) % Items.Count].SlotItemId;
        }

        return results;
    }

    public static bool IsLargeWin()
    {
        return slotPrize != null && slotPrize.SequenceProbability <= _LARGE_WIN_PROBABILITY;
    }

    /// <summary>
    /// Grants the last pull's prize, if it won.
    /// </summary>
    public static void ProcessSlotPrize()
    {
        if (slotPrize != null)
        {
            slotPrize.ProcessReward();
        }
    }

    public static Material GetRandomMat()
    {
        return Items[Random.Range(0, Items.Count)].rewardMat;
    }

    public static Material GetMatById(int id)
    {
        int index = IndexOf(id);
        return index < 0 ? null : Items[index].rewardMat;
    }

    public static Material GetMatGlowById(int id)
    {
        int index = IndexOf(id);
        return index < 0 ? null : Items[index].rewardGlow;
    }

    private static ISlotItem DrawPrize()
    {
        int total = _NO_WIN_WEIGHT;
        for (int i = 0; i < Items.Count; i++)
        {
            total += Items[i].SequenceProbability;
        }

        int roll = Random.Range(0, total);
        for (int i = 0; i < Items.Count; i++)
        {
            if (roll < Items[i].SequenceProbability)
            {
                return Items[i];
            }
            roll -= Items[i].SequenceProbability;
        }

        return null;
    }

    private static int IndexOf(int id)
    {
        for (int i = 0; i < Items.Count; i++)
        {
            if (Items[i].SlotItemId == id)
            {
                return i;
            }
        }
        return -1;
    }
}
