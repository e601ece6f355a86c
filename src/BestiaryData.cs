/*
 * Keeps a fixed static table of four bestiary categories and answers queries over it by index.
 * Each category is an ordered array of entries carrying text keys, resource paths and a star
 * requirement. Callers address everything by category index, then entry index, both counted from
 * zero in declaration order. Each method taking a category index checks its range, directly or
 * through GetEntryCount, and on failure logs an error and returns a fallback value instead of
 * throwing. The unlock counters walk the whole table through GetEntry and read each entry's
 * IsUnlocked on every call, so nothing here caches a count.
 */
using UnityEngine;

/// <summary>
/// Holds all the categories and entries of bestiary.
/// </summary>
public static class BestiaryData
{
    // Bestiary categories.
    private static readonly BestiaryCategory[] _categories =
    {
        // Basic animals category.
        new BestiaryCategory()
        {
            // Category name.
            name = "BEST_Animals",

            // Bestiary entries.
            entries = new BestiaryEntry[]
            {
                // ...Rabbit entry
                new BestiaryEntry()
                {
                    // Animal entries are listed in ascending starRequirement, from 3 for the
                    // rabbit to 258 for the owl, and this is the only category that gives
                    // rightResource a path. Here leftResource is a flat name such as
                    // Bestiary_RabbitLeft, while rightResource and iconResource are slash paths
                    // under Bestiary/Animals. Array position is the entry index, so inserting an
                    // entry shifts the index of every entry after it.
                    name = "B_A_Rabbit",
                    description = "B_A_RabbitDesc",
                    leftResource = "Bestiary_RabbitLeft",
                    rightResource = "Bestiary/Animals/RabbitRight",
                    iconResource = "Bestiary/Animals/RabbitIcon",
                    starRequirement = 3
                },

                // ...Wolf entry
                new BestiaryEntry()
                {
                    name = "B_A_Wolf",
                    description = "B_A_WolfDesc",
                    leftResource = "Bestiary_WolfLeft",
                    rightResource = "Bestiary/Animals/WolfRight",
                    iconResource = "Bestiary/Animals/WolfIcon",
                    starRequirement = 6
                },

                // ...Fox entry
                new BestiaryEntry()
                {
                    name = "B_A_Fox",
                    description = "B_A_FoxDesc",
                    leftResource = "Bestiary_FoxLeft",
                    rightResource = "Bestiary/Animals/FoxRight",
                    iconResource = "Bestiary/Animals/FoxIcon",
                    starRequirement = 18
                },

                // ...Bear entry
                new BestiaryEntry()
                {
                    name = "B_A_Bear",
                    description = "B_A_BearDesc",
                    leftResource = "Bestiary_BearLeft",
                    rightResource = "Bestiary/Animals/BearRight",
                    iconResource = "Bestiary/Animals/BearIcon",
                    starRequirement = 33
                },

                // ...Bee entry
                new BestiaryEntry()
                {
                    name = "B_A_Bee",
                    description = "B_A_BeeDesc",
                    leftResource = "Bestiary_BeeLeft",
                    rightResource = "Bestiary/Animals/BeeRight",
                    iconResource = "Bestiary/Animals/BeeIcon",
                    starRequirement = 63
                },

                // ...Mole entry
                new BestiaryEntry()
                {
                    name = "B_A_Mole",
                    description = "B_A_MoleDesc",
                    leftResource = "Bestiary_MoleLeft",
                    rightResource = "Bestiary/Animals/MoleRight",
                    iconResource = "Bestiary/Animals/MoleIcon",
                    starRequirement = 108
                },

                // ...Squirrel entry
                new BestiaryEntry()
                {
                    name = "B_A_Squirrel",
                    description = "B_A_SquirrelDesc",
                    leftResource = "Bestiary_SquirrelLeft",
                    rightResource = "Bestiary/Animals/SquirrelRight",
                    iconResource = "Bestiary/Animals/SquirrelIcon",
                    starRequirement = 168
                },

                // ...Frog entry
                new BestiaryEntry()
                {
                    name = "B_A_Frog",
                    description = "B_A_FrogDesc",
                    leftResource = "Bestiary_FrogLeft",
                    rightResource = "Bestiary/Animals/FrogRight",
                    iconResource = "Bestiary/Animals/FrogIcon",
                    starRequirement = 228
                },

                // ...Owl entry
                new BestiaryEntry()
                {
                    name = "B_A_Owl",
                    description = "B_A_OwlDesc",
                    leftResource = "Bestiary_OwlLeft",
                    rightResource = "Bestiary/Animals/OwlRight",
                    iconResource = "Bestiary/Animals/OwlIcon",
                    starRequirement = 258
                }
            }
        },

        // Forests category.
        new BestiaryCategory()
        {
            // Category name.
            name = "BEST_Forests",

            // Bestiary entries.
            entries = new BestiaryEntry[]
            {
                // ...Forest 0 entry
                new BestiaryEntry()
                {
                    // Forest entries step starRequirement by 300, from 285 for F0 to 2385 for F7,
                    // and set rightResource to string.Empty. Thresholds interleave with other
                    // categories; for example, the goblin's 450 falls between F0 at 285 and F1 at
                    // 585.
                    name = "B_F0",
                    description = "B_F0Desc",
                    leftResource = "Bestiary_Forest0",
                    rightResource = string.Empty,
                    iconResource = "Bestiary/Forests/Forest0Icon",
                    starRequirement = 285
                },

                // ...Forest 1 entry
                new BestiaryEntry()
                {
                    name = "B_F1",
                    description = "B_F1Desc",
                    leftResource = "Bestiary_Forest1",
                    rightResource = string.Empty,
                    iconResource = "Bestiary/Forests/Forest1Icon",
                    starRequirement = 585
                },

                // ...Forest 2 entry
                new BestiaryEntry()
                {
                    name = "B_F2",
                    description = "B_F2Desc",
                    leftResource = "Bestiary_Forest2",
                    rightResource = string.Empty,
                    iconResource = "Bestiary/Forests/Forest2Icon",
                    starRequirement = 885
                },

                // ...Forest 3 entry
                new BestiaryEntry()
                {
                    name = "B_F3",
                    description = "B_F3Desc",
                    leftResource = "Bestiary_Forest3",
                    rightResource = string.Empty,
                    iconResource = "Bestiary/Forests/Forest3Icon",
                    starRequirement = 1185
                },

                // ...Forest 4 entry
                new BestiaryEntry()
                {
                    name = "B_F4",
                    description = "B_F4Desc",
                    leftResource = "Bestiary_Forest4",
                    rightResource = string.Empty,
                    iconResource = "Bestiary/Forests/Forest4Icon",
                    starRequirement = 1485
                },

                // ...Forest 5 entry
                new BestiaryEntry()
                {
                    name = "B_F5",
                    description = "B_F5Desc",
                    leftResource = "Bestiary_Forest5",
                    rightResource = string.Empty,
                    iconResource = "Bestiary/Forests/Forest5Icon",
                    starRequirement = 1785
                },

                // ...Forest 6 entry
                new BestiaryEntry()
                {
                    name = "B_F6",
                    description = "B_F6Desc",
                    leftResource = "Bestiary_Forest6",
                    rightResource = string.Empty,
                    iconResource = "Bestiary/Forests/Forest6Icon",
                    starRequirement = 2085
                },

                // ...Forest 7 entry
                new BestiaryEntry()
                {
                    name = "B_F7",
                    description = "B_F7Desc",
                    leftResource = "Bestiary_Forest7",
                    rightResource = string.Empty,
                    iconResource = "Bestiary/Forests/Forest7Icon",
                    starRequirement = 2385
                }
            }
        },

        // Creatures category.
        new BestiaryCategory()
        {
            // Category name.
            name = "BEST_Creatures",

            // Bestiary entries.
            entries = new BestiaryEntry[]
            {
                // ...Elder Tree entry
                new BestiaryEntry()
                {
                    // Creature requirements also step by 300 (150, 450, 750). ElderTree's 150 lies
                    // between the mole's 108 and the squirrel's 168, so the order of categories in
                    // this array does not follow requirement order.
                    name = "B_C_ElderTree",
                    description = "B_C_ElderTreeDesc",
                    leftResource = "Bestiary_ElderTree",
                    rightResource = string.Empty,
                    iconResource = "Bestiary/Creatures/ElderTreeIcon",
                    starRequirement = 150
                },

                // ...Goblin entry
                new BestiaryEntry()
                {
                    name = "B_C_Goblin",
                    description = "B_C_GoblinDesc",
                    leftResource = "Bestiary_Goblin",
                    rightResource = string.Empty,
                    iconResource = "Bestiary/Creatures/GoblinIcon",
                    starRequirement = 450
                },

                // ...Totem entry
                new BestiaryEntry()
                {
                    name = "B_C_Totem",
                    description = "B_C_TotemDesc",
                    leftResource = "Bestiary_Totem",
                    rightResource = string.Empty,
                    iconResource = "Bestiary/Creatures/TotemIcon",
                    starRequirement = 750
                }
            }
        },

        // Sketches category.
        new BestiaryCategory()
        {
            // Category name.
            name = "BEST_Sketches",

            // Bestiary entries.
            entries = new BestiaryEntry[]
            {
                // ...Sketch 0 entry
                new BestiaryEntry()
                {
                    // Sketch entries run from 420 to 1620 in steps of 300. This is the last
                    // category, index 3. With 9, 8, 3 and 5 entries per category, the table holds
                    // 25 entries in all, which caps what GetUnlockedCount can return.
                    name = "B_S0",
                    description = "B_S0Desc",
                    leftResource = "Bestiary_Sketch0",
                    rightResource = string.Empty,
                    iconResource = "Bestiary/Sketches/Sketch0Icon",
                    starRequirement = 420
                },

                // ...Sketch 1 entry
                new BestiaryEntry()
                {
                    name = "B_S1",
                    description = "B_S1Desc",
                    leftResource = "Bestiary_Sketch1",
                    rightResource = string.Empty,
                    iconResource = "Bestiary/Sketches/Sketch1Icon",
                    starRequirement = 720
                },

                // ...Sketch 2 entry
                new BestiaryEntry()
                {
                    name = "B_S2",
                    description = "B_S2Desc",
                    leftResource = "Bestiary_Sketch2",
                    rightResource = string.Empty,
                    iconResource = "Bestiary/Sketches/Sketch2Icon",
                    starRequirement = 1020
                },

                // ...Sketch 3 entry
                new BestiaryEntry()
                {
                    name = "B_S3",
                    description = "B_S3Desc",
                    leftResource = "Bestiary_Sketch3",
                    rightResource = string.Empty,
                    iconResource = "Bestiary/Sketches/Sketch3Icon",
                    starRequirement = 1320
                },

                // ...Sketch 4 entry
                new BestiaryEntry()
                {
                    name = "B_S4",
                    description = "B_S4Desc",
                    leftResource = "Bestiary_Sketch4",
                    rightResource = string.Empty,
                    iconResource = "Bestiary/Sketches/Sketch4Icon",
                    starRequirement = 1620
                }
            }
        }
    };

    // Get a specific bestiary entry.
    public static BestiaryEntry GetEntry(int category, int entry)
    {
        // If cateogory index is invalid.
        if (category < 0 || category >= GetCategoryCount())
        {
            // Debugger message, return blank entry.
            Debug.LogError("Bestiary category index out of range!");
            // A category outside 0 to GetCategoryCount() - 1 gets a fresh BestiaryEntry built with
            // its parameterless constructor rather than null, and the logged error is the only
            // sign of failure. Checking the category first also matters: otherwise GetEntryCount
            // would log its own error and return -1, and the entry test below would then log a
            // second one.
            return new BestiaryEntry();
        }

        // If entry index is invalid.
        if (entry < 0 || entry >= GetEntryCount(category))
        {
            // Debugger message, return blank entry.
            Debug.LogError("Bestiary entry index out of range!");
            // Once the category is valid, GetEntryCount cannot return -1, so this test is an exact
            // bound. For category 2, which has three creatures, entry 3 is rejected and entries 0
            // to 2 pass. Each rejected call builds a new blank entry, so these fallbacks are not
            // one shared instance.
            return new BestiaryEntry();
        }

        // Return the entry at the given index.
        return _categories[category].entries[entry];
    }

    // Gets the name of a bestiary category.
    public static string GetCategoryName(int category)
    {
        // If the category index is invalid.
        if (category < 0 || category >= GetCategoryCount())
        {
            // Debugger error message, return blank string.
            Debug.LogError("Bestiary category index out of range!");
            // An invalid category yields string.Empty after the log rather than null, so string
            // operations on the result do not throw.
            return string.Empty;
        }

        // Return the category at the given index.
        return _categories[category].name;
    }

    // Returns the number of categories in the bestiary.
    public static int GetCategoryCount()
    {
        // Return the length of the category array.
        return _categories.Length;
    }

    // Gets the number of entries in a category.
    public static int GetEntryCount(int category)
    {
        // If the cateogory index is invalid.
        if (category < 0 || category >= GetCategoryCount())
        {
            // Debugger error message, return negative.
            Debug.LogError("Bestiary category index out of range!");
            // -1 is the failure value, and a caller must test for it before using the result as a
            // length or loop bound. In GetUnlockedInCategory the loop test e < -1 fails at once,
            // so an invalid category counts 0 with exactly one logged error.
            return -1;
        }

        // Return the length of entry array for given cateogry.
        return _categories[category].entries.Length;
    }

    // Returns the number of unlocked bestiary entries.
    public static int GetUnlockedCount()
    {
        // Unlocked counter.
        int unlockedCounter = 0;

        // Count all of the unlocked entries.
        for (int c = 0; c < GetCategoryCount(); ++c)
        {
            // c only takes the valid indices 0 to 3, so no range error is logged from here. The
            // total is rebuilt on each call through 25 GetEntry lookups with the current table.
            unlockedCounter += GetUnlockedInCategory(c);
        }

        // Return the counter.
        return unlockedCounter;
    }

    // Gets the number of unlocked entries in a category.
    public static int GetUnlockedInCategory(int category)
    {
        // Unlocked counter.
        int unlockedCounter = 0;

        // Count all the unlocked entries in a category.
        for (int e = 0; e < GetEntryCount(category); ++e)
        {
            // GetEntryCount is re-evaluated on every pass, and GetEntry re-checks both indices for
            // each entry. Both checks always pass here once the category is valid, because e stays
            // below the count.
            if (GetEntry(category, e).IsUnlocked)
            {
                // Only entries reporting IsUnlocked add one. For example, if only the rabbit and
                // the wolf report true, category 0 counts 2.
                unlockedCounter++;
            }
        }

        // Return the counter.
        return unlockedCounter;
    }

    // Gets an entire array of entries in a category.
    public static BestiaryEntry[] GetEntriesInCategory(int category)
    {
        // If the category index is invalid.
        if (category < 0 || category >= GetCategoryCount())
        {
            // Debugger error, return null.
            Debug.LogError("Bestiary category index out of range!");
            // Unlike GetEntry's blank entry, the failure value here is null, so callers must
            // null-check before indexing or reading Length. A valid index returns the stored array
            // itself rather than a new array, because readonly fixes only the _categories field.
            // Assigning an element of the returned array therefore replaces that entry for every
            // later GetEntry call.
            return null;
        }

        // Return the entry array of given category.
        return _categories[category].entries;
    }
}
