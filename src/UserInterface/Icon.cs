using UnityEngine;
using System.Collections;
using I2.Loc;

namespace UserInterface
{
    public class Icon : MonoBehaviour
    {
        internal LevelData _iconData;

        private bool _locked;
        private bool _buttonDown;

        private Vector3 mouseDownCamPos;

        /// <summary>
        /// Called upon cheese click.  Determines whether to open quest or locked popup based on locked status
        /// </summary>
        public void OpenQuest()
        {
            // Choosing the popup from the stored lock flag relies on SetLocked having run through
            // Refresh or SetLockedStatus.
            if (_locked)
            {
                OpenLocked();
            }
            else
            {
                Open();
            }
        }

        /// <summary>
        /// Called upon cheese click and story is locked
        /// </summary>
        internal virtual void OpenLocked()
        {
            System.PopupMachine.Spawn(new GenericTextPopup(ScriptLocalization.Get("MAP_LockedTitle"), ScriptLocalization.Get("MAP_Locked"), ScriptLocalization.Get("MAP_Okay"), null), true);
        }

        /// <summary>
        /// Opens specific popup based on child class
        /// </summary>
        internal virtual void Open()
        {
        }

        /// <summary>
        /// Initializes the level data and ensures that the cheese is only visible if its level data is within the maximum level boundaries
        /// </summary>
        public void SetLevelData(int map, int quest)
        {
            _iconData = new LevelData(map, quest);

            // Icons past the maximum level are hidden and never refreshed, so their lock state
            // stays unset.
            if (_iconData.CompareTo(MapConstants.MaximumLevel) > 0)
            {
                gameObject.SetActive(false);
                return;
            }

            else
            {
                if (!gameObject.activeSelf)
                    gameObject.SetActive(true);

                Refresh();
            }
        }

        /// <summary>
        /// Determines how to display the cheese based on the player's unlock progress
        /// </summary>
        internal virtual void Refresh()
        {
            SetLockedStatus();
        }

        /// <summary>
        /// Determines whether the cheese portion of the map is unlocked or not based on the player's unlock progress
        /// </summary>
        public void SetLockedStatus()
        {
            // With no state yet, icons stay locked, so they cannot open until the state exists.
            if (UserInterface.System.StateMachine.State == null) 
            {
                SetLocked(true);
                return;
            }

            // Lock when this level comes after the player's unlocked progress; an equal level
            // counts as unlocked.
            if (_iconData.CompareTo(StorageMediator.UnlockedProgress) > 0)
            {
                SetLocked(true);
                return;
            }

            SetUnlocked();
        }

        /// <summary>
        /// Calls SetLocked with false
        /// </summary>
        public void SetUnlocked()
        {
            SetLocked(false);
        }

        /// <summary>
        /// Sets the locked status.  Changes the display depending on child class
        /// </summary>
        internal virtual void SetLocked(bool isLock = true)
        {
            _locked = isLock;
        }

        /// <summary>
        /// Intitiates cheese Open process when clicked
        /// </summary>
        internal virtual void ButtonDown()
        {
            _buttonDown = true;

            // The camera position is saved so ButtonUp can tell a tap apart from a drag that
            // scrolled the map.
            mouseDownCamPos = Camera.main.transform.position;
        }

        /// <summary>
        /// Ends cheese Open process when clicked
        /// </summary>
        internal virtual void ButtonUp()
        {
            if (UserInterface.System.StateMachine.State == null) // This means a mouse up has happened before a mouse down, which should only happen while moving between scenes.
                return;
            
            // A camera move of 0.25 units or more between press and release counts as a drag and
            // opens nothing.
            if (_buttonDown && Vector3.Distance(Camera.main.transform.position, mouseDownCamPos) < 0.25f)  // This is to check if player clicked on cheese or if clicked and dragged (ex. scrolling down)
            {
                if (!_locked)
                {
                    Open();
                }
                else
                {
                    OpenLocked();
                }
            }
            
            // Clearing the flag on every release means a release needs a new press before it can
            // open anything again.
            _buttonDown = false;
        }

        /// <summary>
        /// Determines whether LevelData of the cheese has been unlocked to equal the player's StorageMediator.UnlockedProgress
        /// </summary>
        public bool IsCurrent()
        {
            // Only map and quest are compared; the other fields are set to zero and an empty
            // string so they match the progress value.
            LevelData tempCurrentData = new LevelData(_iconData.map, _iconData.quest, 0, string.Empty); // This is to ignore the users level within the quest, which should be normal and successful

            return tempCurrentData.CompareTo(StorageMediator.UnlockedProgress) == 0;
        }

        /// <summary>
        /// Intitiates cheese ButtonDown process when clicked, but waits a frame before to give Popup ButtonDowns precedence
        /// </summary>
        IEnumerator OnMouseDown()
        {
            // Waiting until the end of the frame lets popups handle the press first, and the
            // checks below then see any popup they opened.
            yield return new WaitForEndOfFrame();

            if (!System.PopupMachine.IsPopupActive && !UICollisionNet.BlockWorldInput)
            {
                ButtonDown();
            }
        }
        /// <summary>
        /// Ends intitiates cheese ButtonUp process when clicked, but waits a frame before to give Popup ButtonUps precedence
        /// </summary>
        IEnumerator OnMouseUp()
        {
            yield return new WaitForEndOfFrame();

            if (!System.PopupMachine.IsPopupActive && !UICollisionNet.BlockWorldInput)
            {
                ButtonUp();
            }
        }
    }
}
