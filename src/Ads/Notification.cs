/*
 * Delegate types for querying audio state, toggling mute, and firing parameterless ad event
 * notifications.
 */
namespace Ads
{
    public delegate bool IsAudioOn();
    public delegate void ToggleAudio(bool mute);
    public delegate void Notification();
}
