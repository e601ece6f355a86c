/*
 * Names sprite kinds. The values follow declaration order: Source is 0 and BlankTile is 8.
 * Inserting or reordering members therefore shifts every later value and changes anything stored
 * as a number.
 */
namespace SpriteDefinitions
{
    public enum SpriteTypes
    {
        Source,
        End,
        Horizontal,
        Vertical,
        BottomRight,
        BottomLeft,
        TopLeft,
        TopRight,
        BlankTile,
        ProgressAbove,
        ProgressBelow,
        ProgressLeft,
        ProgressRight,
        CollectionItem,
        StartRight,
        StartLeft,
        StartUp,
        StartDown,
        EndRight,
        EndLeft,
        EndUp,
        EndDown,
        EndRightLeft,
        EndUpDown,
        EndUpRight,
        EndUpLeft,
        EndDownRight,
        EndDownLeft,
        BridgeProgressLeft,
        BridgeProgressRight,
        BridgeHorizontalComplete,
    }
}
