/*
 * UiDepth takes values 0 to 3 from Background to Foreground. IState supplies a scene name plus
 * begin, end and escape hooks.
 */
namespace UserInterface.System
{
    public enum UiDepth
    {
        Background,
        Panel,
        Popup,
        Foreground
    }
    
    public interface IState
    {
        string SceneToLoad
        {
            get;
        }

        void BeginState();

        void EndState();

        void Escape();
    }
    
}
