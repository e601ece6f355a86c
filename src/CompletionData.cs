/// <summary>
/// The result of a puzzle: score and stars, with the moves used and seconds taken when it comes
/// from a win just played.
/// </summary>
[System.Serializable]
public struct CompletionData
{
    public float score;
    public int stars;
    public int moves;
    public float time;

    public CompletionData(float score, int stars, int moves = 0, float time = 0f)
    {
        this.score = score;
        this.stars = stars;
        this.moves = moves;
        this.time = time;
    }
}
