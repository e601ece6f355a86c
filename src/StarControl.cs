/*
 * Colours up to three star images to show a score, then, if animation is enabled, runs a coroutine
 * that fires each animator's "Pop" trigger a quarter second apart, with a rising sound for each
 * earned star.
 */
using UnityEngine;
using UnityEngine.UI;

using System.Collections;

public class StarControl : MonoBehaviour
{
    [SerializeField]
    Image[] _stars;

    [SerializeField]
    bool _useAnimation;

    [SerializeField]
    Animator[] _animations;
    
    [SerializeField]
    Color _showColor = Color.white;

    [SerializeField]
    Color _hideColor = new Color(1, 1, 1, 0);

    public void Display(int score)
    {
        // Star i shows when score is at least i+1, so a score of 2 shows stars 0 and 1 and hides
        // star 2; this needs at least three images.
        _stars[2].color = score < 3 ? _hideColor : _showColor;
        _stars[1].color = score < 2 ? _hideColor : _showColor;
        _stars[0].color = score < 1 ? _hideColor : _showColor;

        if(!_useAnimation)
        {
            return;
        }

        StartCoroutine( PlayAnimation(score) );
    }

    IEnumerator PlayAnimation(int score)
    {
        if(!_useAnimation)
        {
            yield break;
        }
        int index = 0;
        for(int i = 0; i < _animations.Length; ++i)
        {
            Animator anim = _animations[i];

            yield return new WaitForSeconds(0.25f);
            // index equals i, so only the first score animators get a sound while every animator
            // pops; e.g. score 1 with three animators gives one sound and three pops.
            if(index <= score - 1)
            {
                switch((index + 1))
                {
                    case 1:
                        AudioPool.Instance.PlaySound(Audio.GetClip("star1"));
                        break;

                    case 2:
                        AudioPool.Instance.PlaySound(Audio.GetClip("star2"));
                        break;

                    case 3:
                        AudioPool.Instance.PlaySound(Audio.GetClip("star3"));
                        break;
                }
            }

            index++;

            anim.SetTrigger("Pop");

        }

    }

    public void Empty()
    {
        for(int i = 0; i < _stars.Length; ++i)
        {
            Image curStar = _stars[i];
            // Empty uses opaque black rather than _hideColor.
            curStar.color = Color.black;
        }
    }
}
