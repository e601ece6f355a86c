/*
 * A quest button that shows its 1-based quest number and average stars, opens the quest popup, and
 * shows a greyed-out top material while locked. FadeUnlock runs a coroutine that waits one second,
 * blends the lerp material's "_Blend" from 0 to 1, then restores the normal material and unlocks.
 * Tapping during that coroutine cancels it, unlocks at once and opens the popup. The normal
 * material is captured on the first SetLocked call, which must happen before any unlock restores
 * it.
 */
using System.Collections;
using UnityEngine;
using UserInterface.System;

namespace UserInterface {
    public class QuestIcon : Icon {

        [SerializeField]
        GameObject _crown;
        [SerializeField]
        GameObject _starContainer;
        [SerializeField]
        SpriteRenderer[] _stars;
        [SerializeField]
        TextMesh _text;

        [SerializeField]
        Animation anim;
        [SerializeField]
        Renderer _buttonTop;
        [SerializeField]
        Material _greyedOut;
        Material _normalMat;
        [SerializeField]
        Material _lerpMaterial;

        IEnumerator _unlocking;
        internal override void Open() {
            PopupMachine.Spawn(new QuestPopup(_iconData, false), true);
            AudioPool.Instance.PlaySound(Audio.GetClip("panelWooshOn"));
        }

        internal override void OpenLocked() {
            // A running unlock fade means the tap finishes the unlock instantly instead of taking
            // the locked behaviour.
            if (_unlocking != null) {
                StopCoroutine(_unlocking);
                _buttonTop.material = _normalMat;

                SetLocked(false);
                _unlocking = null;

                Open();
            } else {
                base.OpenLocked();
            }
        }

        internal override void Refresh() {
            // Global is shown 1-based, so a Global of 0 displays "1".
            _text.text = (_iconData.Global + 1).ToString();
            base.Refresh();
        }

        override internal void SetLocked(bool isLock = true) {
            ShowStars(!isLock);
            if (!isLock) {
                CalculateStars();
            }

            // Takes the starting shared material once, before SetMaterial can replace it with
            // _greyedOut, so unlocking has something to restore.
            if (_normalMat == null) {
                _normalMat = _buttonTop.sharedMaterial;
            }

            SetMaterial(isLock);

            base.SetLocked(isLock);
        }

        void SetMaterial(bool isLock) {
            if (isLock && _buttonTop.sharedMaterial != _greyedOut) {
                _buttonTop.sharedMaterial = _greyedOut;
            } else if (!isLock && _buttonTop.sharedMaterial != _normalMat) {
                _buttonTop.sharedMaterial = _normalMat;
            }
        }

        public void FadeUnlock() {
            _unlocking = LerpUnlock();
            StartCoroutine(_unlocking);
        }

        IEnumerator LerpUnlock() {
            yield return new WaitForSeconds(1);
            _buttonTop.material = _lerpMaterial;
            float t = 0;

            while (t < 1) {
                // Clamping makes the last "_Blend" exactly 1 and ends the loop after about one
                // second of frames.
                t = Mathf.Min(t + Time.deltaTime, 1);
                _lerpMaterial.SetFloat("_Blend", t);
                yield return null;
            }
            _buttonTop.material = _normalMat;

            SetLocked(false);
            // Clearing the handle makes later locked taps fall through to the base behaviour.
            _unlocking = null;
        }

        void CalculateStars() {
            int avg = StorageMediator.GetStarsAvg(_iconData.map, _iconData.quest);
            SetStarAmount(avg);
        }

        public void SetCrown(bool isCrown = true) {
            if (_crown == null) {
                return;
            }
            _crown.SetActive(isCrown);
        }

        public void ShowStars(bool isShown = true) {
            if (_starContainer == null) {
                return;
            }

            _starContainer.SetActive(isShown);
        }

        public void SetStarAmount(int score) {
            for (int i = 0; i < _stars.Length; i++) {
                // Stars below the score turn white and the rest black, so a score of 2 on three
                // stars gives white, white, black, and a score of 0 or less darkens all.
                _stars[i].color = (i < score) ? Color.white : Color.black;
            }
        }
        
        internal override void ButtonDown() {
            anim.Play("ButtonDown");
            base.ButtonDown();
        }

        internal override void ButtonUp() {
            anim.Play("ButtonUp");
            base.ButtonUp();
        }
    }
}
