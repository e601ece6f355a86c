/*
 * Map icon for a completed roadblock: opening it spawns a CompletedRoadblockPopup with its level
 * data, and a press or release plays its animation before the base Icon handling.
 */
using UnityEngine;
using UnityEngine.UI;

namespace UserInterface
{
    public class CompletedRoadBlockIcon : Icon
    {
        [SerializeField] private Animation anim;

        internal override void Open()
        {
            System.PopupMachine.Spawn(new CompletedRoadblockPopup(_iconData), false);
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
