/*
 * Base for offers: subclasses decide whether they may spawn and build their popup, while
 * SetLastView stamps the UTC time of the latest showing.
 */
using System;

public abstract class Offer
{
    protected DateTime? _lastShowTime;

    protected static TimeSpan MINIMUM_FREQUENCY = new TimeSpan(1, 0, 0);

    protected Offer()
    {
    }

    public abstract OfferType Type { get; }

    public abstract bool ShouldRandomSpawn();

    public abstract bool CanSpawn();

    public abstract bool CanSpawnPlanned();

    public abstract UserInterface.System.Popup GetPopup();

    public void SetLastView()
    {
        _lastShowTime = DateTime.UtcNow;
    }
}
