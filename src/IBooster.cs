/**
 *	Component interface containing logic for booster items within the game.
 *	Primarily provides consumables to be used within the main game.
 */

public interface IBooster
{
    #region variables

    int Id
    {
        get;
        set;
    }

    string Name
    {
        get;
        set;
    }
    
    /// <summary>
    /// Get-only, unlike Id and Name, so the price cannot be changed through this interface.
    /// </summary>
    int GoldCost
    {
        get;
    }

    #endregion

    void Init();

    /// <summary>
    /// Runtime interaction with the booster instance.
    /// Runs an instance of the booster in play.
    /// </summary>
    void Consume();

    /// <summary>
    /// Invokes a store purchase for this booster.
    /// </summary>
    void Buy(int amount = 1);
}
