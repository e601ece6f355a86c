/*
 * Shows a star rating: ShowStars writes the star count, clamped, into an animator integer and
 * starts one coroutine that reveals wood and star particle objects star by star, with an optional
 * sound for each. A new call stops any reveal still running. Empty is ShowStars with zero stars,
 * which sets the parameter to 0 and reveals nothing.
 */
using System.Collections;
using UnityEngine;

public class QuestCompleteStars : MonoBehaviour
{
  private const int _MIN_STARS = 0;
  private const int _MAX_STARS = 3;
  private const string _ANIMATOR_TAG = "Stars";
  private const float _START_DELAY = 0.20f;
  private const float _ENTRY = 0.05f;
  private const float _SPACING_DELAY = 0.2f;

  [SerializeField]
  private Animator _starAnimator;
  [SerializeField]
  private GameObject[] _woodParticles;
  [SerializeField]
  private GameObject[] _starParticles;

  private IEnumerator _playingAnimation;

  public void ShowStars( int amount, bool playSound = true )
  {
    if( _starAnimator == null )
    {
      Debug.LogError( "No animator attached to star display!" );
      return;
    }

    if( _playingAnimation != null )
    {
      StopCoroutine( _playingAnimation );
      _playingAnimation = null;
    }

    // Set Stars.
    var star = Mathf.Clamp(amount, _MIN_STARS, _MAX_STARS);
    // Clamping keeps the animator value in 0..3, so 5 becomes 3 and -1 becomes 0.
    _starAnimator.SetInteger( _ANIMATOR_TAG, star );

    _playingAnimation = PlayAnimation( amount, playSound );
    StartCoroutine( _playingAnimation );
  }

  public void Empty()
  {
    ShowStars( 0 );
  }

  private IEnumerator PlayAnimation( int amount, bool playSound )
  {
    yield return new WaitForSeconds( _START_DELAY );

    // With three stars, star particles appear at 0.25, 0.45 and 0.65 seconds, because each step
    // waits 0.05 then 0.15 seconds after the 0.20 start delay.
    for( var i = 0; i < amount; ++i )
    {
      // Play Star Sound.
      if( playSound )
        PlayStarSound( i );

      // Wood Particle System
      if( i < _woodParticles.Length )
        _woodParticles[i].SetActive( true );

      yield return new WaitForSeconds( _ENTRY );

      // Star Particle System.
      if( i < _starParticles.Length )
        _starParticles[i].SetActive( true );

      yield return new WaitForSeconds( 0.15f );
    }

    yield return null;
  }

  private void PlayStarSound(int index)
  {
    // Indices 0 and 1 have their own clips, and every later index uses the third clip. With no
    // audio pool, it only logs.
    if( AudioPool.Instance != null )
      switch (index)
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
    else
      Debug.Log( string.Format("Testing with no audio pool, in game it would play star sound {0} here!", index) );
  }
}
