using UnityEngine;
using System.Collections;

/// <summary>
/// Use this for showing how many stars completing a level netted you. Takes an int representing the number of
/// stars to show and displays them with an animation and sound effect.
/// </summary>
public class StarDisplay : MonoBehaviour
{
    /// <summary>
    /// The lowest number of stars you can display. You can't show negative stars!
    /// </summary>
    const int _MIN_STARS = 0; 

    /// <summary>
    /// The highest number of stars you can display. This mostly affects validation.
    /// </summary>
    const int _MAX_STARS = 3; 

    /// <summary>
    /// The tag for the animator to use the star animation state.
    /// </summary>
    const string _ANIMATOR_TAG = "Stars";

    /// <summary>
    /// The amount of time the animations take to complete.
    /// </summary>
    const float _ANIM_TIME = 0.25f;

    /// <summary>
    /// The animator controlling this display (so we can call changes to animation state through this component).
    /// </summary>
    [SerializeField]
    Animator _starAnimator;

    /// <summary>
    /// The sound playing coroutine. We save a reference in case we need to stop it for any reason.
    /// </summary>
    IEnumerator _playingSound;

    /// <summary>
    /// Public method that will show all the specified stars along with the corresponding animation (and sound).
    /// </summary>
    /// <param name="amount">The number of stars to display.</param>
    /// <param name="playSound">Whether to play the sound effect or not.</param>
    public void ShowStars(int amount, bool playSound = true)
    {
        if(_starAnimator == null)
        {
            Debug.LogError("No animator attached to star display!");
            return;
        }

        // Stops an earlier sequence so two star-sound runs never overlap.
        if(_playingSound != null)
        {
            StopCoroutine(_playingSound);
            _playingSound = null;
        }

        // Only the animator value is clamped. A value of 5 shows 3 stars but still plays five
        // sounds.
        int numStars = Mathf.Clamp(amount, _MIN_STARS, _MAX_STARS);

        _starAnimator.SetInteger(_ANIMATOR_TAG, numStars);
        if(playSound)
        {
            // Receives the unclamped amount, so negatives play nothing and large values go on past
            // three.
            _playingSound = PlaySound(amount);
            StartCoroutine( _playingSound );
        }
    }

    /// <summary>
    /// Public method that gets rid of all stars being shown without playing any sounds.
    /// </summary>
    public void Empty()
    {
        // Passes true despite the summary, but the loop for 0 stars plays no sound.
        ShowStars(0, true);
    }

    /// <summary>
    /// Private method that coordinates sound effects with the star animations in an ever-so-ironic way!
    /// </summary>
    /// <param name="amount">The number of stars we want to play the star setting sound for.</param>
    /// <returns>An enumerator that will play the sound individually, which results in a nice campanella like ring.</returns>
    IEnumerator PlaySound(int amount)
    {
        for(int i = 0; i < amount; ++i)
        {
            if(AudioPool.Instance != null)
            {
                // The fourth and later iterations reuse the third star sound.
                switch(i)
                {
                    case 0: 
                        AudioPool.Instance.PlaySound(Audio.GetClip("star1"));
                        break;

                    case 1:
                        AudioPool.Instance.PlaySound(Audio.GetClip("star2"));
                        break;

                    default:
                        AudioPool.Instance.PlaySound(Audio.GetClip("star3"));
                        break;
                }
            }
            else
            {
                Debug.Log("Testing with no audio pool, it would normally play sound here!");
            }
            // Sounds are spaced to match the animation time, one every 0.25 seconds.
            yield return new WaitForSeconds(_ANIM_TIME);
        }
        yield return null;
    }
}
