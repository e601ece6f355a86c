/*
 * Drives the totem lever from a slider: while the player drags, the lever animation is scrubbed to
 * the slider value, and once the value passes 30 percent of the clip length with a spin token
 * available, one token is spent and the full pull plays out. Init must run before Update does
 * anything. allowPlay locks out further input from the moment a pull starts until PlayoutAnimation
 * has waited for the machine's clip and reset the lever.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;


public class TotemLever : MonoBehaviour
{
    public delegate void SpinsUpdated(int spins);
    public static event SpinsUpdated SpinsUpdatedEvent;

    public Slider animSlider;
    public Animation animation;
    private bool allowPlay = false;
    public TotemMachine machine;
    private float threshHold;
    bool _isInit = false;
    bool _hasSpunOnce = false;

    public void Init(Slider slider)
    {
        animation = TotemMachine.Instance.animation;
        animSlider = slider;
        _isInit = true;
        // The slider is measured in seconds of the Lever clip; for a 2 second clip the range is 0
        // to 2 and a pull triggers above 0.6.
        animSlider.maxValue = animation["Lever"].length;
        threshHold = animation["Lever"].length * 0.3f;
        StartCoroutine(ResetAnim());
    }

    void Update()
    {
        if (!_isInit)
            return;
        // Releasing the mouse without a pull snaps the lever back to its rest pose.
        if (Input.GetMouseButtonUp(0) && !allowPlay)
        {
            animSlider.value = 0;
            AudioPool.Instance.LeverPull(false);
            animation["Lever"].time = animSlider.value;
            StartCoroutine(ResetAnim());
        }
        // Full weight on press makes the scrubbed pose visible; ResetAnim sets it back to 0.
        if (Input.GetMouseButtonDown(0)) animation["Lever"].weight = 1f;
        if (!allowPlay)
        {
            if (animSlider.value > threshHold && ParseModule.GameStateController.GameState.SpinTokens > 0)
            {
                AudioPool.Instance.LeverPull(false);
                allowPlay = true;
                StartCoroutine(LeverSound());
                StartCoroutine(PlayoutAnimation());
                AchievementTriggers.ProgressTotemSpin();
                ParseModule.GameStateController.UpdateVirtualGoods(ParseModule.GameStateController.VirtualGoodType.SpinToken, -1, null);

                if (SpinsUpdatedEvent != null)
                {
                    SpinsUpdatedEvent.Invoke(ParseModule.GameStateController.GameState.SpinTokens);
                }
                int completedQuests = AchievementTriggers.GetCompletedQuests();
                // The first-play event fires at most once per TotemLever instance, and only while
                // fewer than 10 quests are done and more are done than totem spins already
                // counted.
                if (FirstPlayAnalytics.IsFirstPlay() && completedQuests < 10 && completedQuests > FirstPlayAnalytics.totemSpins && !_hasSpunOnce)
                {
                    _hasSpunOnce = true;
                    AnalyticsEventHandler.firstPlay.FireEvent("Spun The Totem After Quest " + AchievementTriggers.GetCompletedQuests());
                    FirstPlayAnalytics.totemSpins++;
                }
            }
            else if (animSlider.value > threshHold && ParseModule.GameStateController.GameState.SpinTokens == 0)
            {
                AudioPool.Instance.PlaySingleSound(Audio.GetClip("noSpins"));
                if (animSlider.value > 0)
                    AudioPool.Instance.LeverPull(true);
                animation["Lever"].time = animSlider.value;
            }
            else
            {
                if (animSlider.value > 0)
                    AudioPool.Instance.LeverPull(true);
                animation["Lever"].time = animSlider.value;
            }

        }
    }

    IEnumerator LeverSound()
    {
        AudioPool.Instance.PlaySound(Audio.GetClip("totemLever"));
        yield return new WaitForSeconds(Audio.GetClip("totemLever").length);
        AudioPool.Instance.PlaySound(Audio.GetClip("totemLeverClick"));
    }

    IEnumerator PlayoutAnimation()
    {
        animSlider.interactable = false;
        animSlider.value = 0;
        animation.Play("Lever");
        machine.RevealCovers();
        // PullLever is called halfway through the lever clip, at 1 second for a 2 second clip.
        yield return new WaitForSeconds(animation.GetClip("Lever").length * 0.5f);
        machine.PullLever();
        yield return new WaitForSeconds(machine.GetClipLength());
        StartCoroutine(ResetAnim());
        allowPlay = false;
        animSlider.interactable = true;
    }

    IEnumerator ResetAnim() {
        animation["Lever"].enabled = true;
        // Waiting one frame lets the re-enabled state apply before its weight drops to 0.
        yield return null;
        animation["Lever"].weight = 0;
    }
}
