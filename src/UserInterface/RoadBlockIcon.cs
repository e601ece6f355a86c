using UnityEngine;

namespace UserInterface
{
    /// <summary>
    /// The roadblock at the end of a map, still to pass: once the player has reached it, it opens the
    /// roadblock popup.
    /// </summary>
    public class RoadBlockIcon : Icon
    {
        [SerializeField] private Animation anim;

        internal override void Open()
        {
            System.PopupMachine.Spawn(new RoadblockPopup(_iconData), true);
        }

        internal override void ButtonDown()
        {
            anim.Play("ButtonDown");
            base.ButtonDown();
        }

        internal override void ButtonUp()
        {
            anim.Play("ButtonUp");
            base.ButtonUp();
        }
    }
}
