/// <summary>
/// Describes one reward by its Type, with from and to integer values.
/// </summary>
public struct TotemRewardPacket
{
	#region variables

    public enum Type
    {
        Gold,
        Life,
        Spin,
        Hint,
    }

    public Type type;
    public int from;
    public int to;

	#endregion
}
