using System;
using System.Collections.Generic;
using ParseModule;
using Purchasing;
using UnityEngine;

/// <summary>
/// Quickplay packs as the screens see them. A pack is the run of quickplay products sharing one
/// name, in store order; its sub-packs are those products by pack index. A pack's levels count on
/// across its sub-packs, which is how their stars are stored.
/// </summary>
public static class QuickplayMediator
{
    private static List<List<QuickPlayPackProduct>> _packs = new List<List<QuickPlayPackProduct>>();

    public static void SetUp(List<QuickPlayPackProduct> products)
    {
        _packs = new List<List<QuickPlayPackProduct>>();
        Dictionary<string, List<QuickPlayPackProduct>> byName = new Dictionary<string, List<QuickPlayPackProduct>>();
        for (int i = 0; i < products.Count; i++)
        {
            if (products[i] == null)
            {
                continue;
            }
            List<QuickPlayPackProduct> pack;
            if (!byName.TryGetValue(products[i].name, out pack))
            {
                pack = new List<QuickPlayPackProduct>();
                byName.Add(products[i].name, pack);
                _packs.Add(pack);
            }
            pack.Add(products[i]);
        }
        for (int i = 0; i < _packs.Count; i++)
        {
            _packs[i].Sort((p1, p2) => p1.PackIndex.CompareTo(p2.PackIndex));
        }
    }

    /// <summary>
    /// Ads show until the player has bought a quickplay pack.
    /// </summary>
    public static bool ShouldShowAds()
    {
        for (int i = 0; i < _packs.Count; i++)
        {
            for (int j = 0; j < _packs[i].Count; j++)
            {
                if (WalletController.Wallet.DurablePurchases.Contains(_packs[i][j].id))
                {
                    return false;
                }
            }
        }
        return true;
    }

    public static int PackCount
    {
        get { return _packs.Count; }
    }

    public static int GetAvailableSubPacks(int pack)
    {
        return IsPack(pack) ? _packs[pack].Count : 0;
    }

    /// <summary>
    /// Bought, or unlocked through progress.
    /// </summary>
    public static bool PackUnlocked(int pack, int subPack)
    {
        QuickPlayPackProduct product = GetProduct(pack, subPack);
        return product != null && product.IsConsumed();
    }

    public static int GetPackSize(int pack, int subPack)
    {
        QuickPlayPackProduct product = GetProduct(pack, subPack);
        return product != null && PackFilesDownloaded(pack, subPack) ? product.LevelAmount() : 0;
    }

    /// <summary>
    /// The grid size of a level, e.g. "7x9"; empty when the level is not there.
    /// </summary>
    public static string GetLevelSize(int pack, int subPack, int level)
    {
        if (level < 0 || level >= GetPackSize(pack, subPack))
        {
            return string.Empty;
        }
        return GetProduct(pack, subPack).LevelSizes()[level];
    }

    /// <summary>
    /// Stars are stored by the level's place in the whole pack.
    /// </summary>
    public static int GetLevelStars(int pack, int subPack, int level)
    {
        return GameStateController.GetQpStarCount(pack, GetPackLevel(pack, subPack, level));
    }

    /// <summary>
    /// The level's place in the whole pack: the sizes of the earlier sub-packs added.
    /// </summary>
    public static int GetPackLevel(int pack, int subPack, int level)
    {
        int packLevel = level;
        for (int i = 0; i < subPack; i++)
        {
            packLevel += GetPackSize(pack, i);
        }
        return packLevel;
    }

    /// <summary>
    /// The sub-pack product's own pack number, which names its level files; -1 when there is none.
    /// </summary>
    public static int GetPackIndex(int pack, int subPack)
    {
        QuickPlayPackProduct product = GetProduct(pack, subPack);
        return product != null ? product.PackIndex : -1;
    }

    public static string GetPackName(int pack)
    {
        QuickPlayPackProduct product = GetProduct(pack, 0);
        return product != null ? product.GetDisplayName() : string.Empty;
    }

    public static string GetPackDescription(int pack)
    {
        return GetPackDescription(pack, 0);
    }

    public static string GetPackDescription(int pack, int subPack)
    {
        QuickPlayPackProduct product = GetProduct(pack, subPack);
        return product != null ? product.GetDescription() : string.Empty;
    }

    /// <summary>
    /// The pack's icon, from its first sub-pack; null until the icon is downloaded.
    /// </summary>
    public static Sprite GetPackIcon(int pack)
    {
        QuickPlayPackProduct product = GetProduct(pack, 0);
        return product != null && product.IsIconDownloaded() ? product.GetIcon() : null;
    }

    /// <summary>
    /// The price in the sub-pack's own currency: an acorn count, or the store's price.
    /// </summary>
    public static string GetPackCost(int pack, int subPack)
    {
        QuickPlayPackProduct product = GetProduct(pack, subPack);
        return product != null ? product.GetPrice(product.GetDefaultCurrency()) : string.Empty;
    }

    public static void Purchase(int pack, int subPack, Action<PurchaseResult> callback)
    {
        QuickPlayPackProduct product = GetProduct(pack, subPack);
        if (product == null)
        {
            if (callback != null)
                callback(PurchaseResult.Failed);
            return;
        }
        Store.Purchase(product, (result, receipt) =>
        {
            if (callback != null)
                callback(result);
        });
    }

    /// <summary>
    /// True once the sub-pack's puzzle bundle ("QpPuzzles_03" for pack index 3) is on the device.
    /// </summary>
    public static bool PackFilesDownloaded(int pack, int subPack)
    {
        QuickPlayPackProduct product = GetProduct(pack, subPack);
        return product != null && AssetLibrary.BundleExists(string.Format("QpPuzzles_{0:00}", product.PackIndex));
    }

    private static bool IsPack(int pack)
    {
        return pack >= 0 && pack < _packs.Count;
    }

    private static QuickPlayPackProduct GetProduct(int pack, int subPack)
    {
        if (!IsPack(pack) || subPack < 0 || subPack >= _packs[pack].Count)
        {
            return null;
        }
        return _packs[pack][subPack];
    }
}
