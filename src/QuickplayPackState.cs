/*
 * UI state for one quickplay pack's level-select screen, holding the pack index and the page it
 * opens on. Two constructors take the page directly. The LevelData constructor derives it by
 * counting the pages of the unlocked sub-packs and finding the page that holds the given level.
 * BeginState passes both values to QuickplayPackControl and starts the menu music, and Escape
 * loads QuickplayState.
 */
using UnityEngine;
using UserInterface.System;

public class QuickplayPackState : UiState
{
    /// <summary>
    /// Levels per page. Each sub-pack's size is rounded up to whole pages of this size.
    /// </summary>
    private const int _PER_PAGE = 30;

    public override string SceneToLoad { get { return "Quickplay"; } }

    protected override string UiToLoad { get { return "QuickplayPackUi"; } }

    public int PackIndex { get; private set; }
    public int InitialPageIndex { get; private set; }

    public QuickplayPackState(int packIndex)
    {
        PackIndex = packIndex;

        InitialPageIndex = 0;
    }

    public QuickplayPackState(int packIndex, int pageIndex)
    {
        PackIndex = packIndex;

        InitialPageIndex = pageIndex;
    }

    public QuickplayPackState(LevelData data)
    {
        PackIndex = data.map;

        int availablePages = 0, availablePacks = QuickplayMediator.GetAvailableSubPacks(PackIndex);

        bool lockedPacksExist = false;

        // Starts at 1, so sub-pack 0 is always counted. availablePacks is cut at the first locked
        // sub-pack.
        for (int i = 1; i < availablePacks; ++i)
        {
            if (!QuickplayMediator.PackUnlocked(PackIndex, i))
            {
                availablePacks = i;

                lockedPacksExist = true;

                break;
            }
        }

        for (int i = 0; i < availablePacks; ++i)
        {
            int packSize = QuickplayMediator.GetPackSize(PackIndex, i);

            availablePages += Mathf.CeilToInt(packSize / (_PER_PAGE * 1.0f));
        }


        // Adds one page beyond the unlocked ones when any sub-pack is locked.
        if (lockedPacksExist)
            ++availablePages;


        int end = 0;

        for (int i = 0; i < data.quest; ++i)
        {
            end += Mathf.CeilToInt(QuickplayMediator.GetPackSize(PackIndex, i) / (_PER_PAGE * 1.0f)) * _PER_PAGE;
        }

        // One-based position of the level across the pack's pages, each earlier sub-pack rounded up
        // to whole pages, e.g. quest 1 after a 20-level sub-pack with level 4 gives 35, which is page 2.
        int level = data.level + 1 + end;

        int levelPages = Mathf.CeilToInt(level / (_PER_PAGE * 1.0f));

        // Clamps to the last available page. For example, with 3 available pages and a level on
        // page 5, the index is 2.
        InitialPageIndex = Mathf.Min(availablePages, levelPages) - 1;
    }

    public override void BeginState()
    {
        base.BeginState();

        GetControl<QuickplayPackControl>().Init(PackIndex, InitialPageIndex);

        AudioPool.Instance.ForceNewMusicTrack(Audio.GetClip("quickplayMenuMusic"), musicVolume: 0.7f);
    }

    public override void Escape()
    {
        base.Escape();

        StateMachine.LoadNewState(new QuickplayState());
    }
}
