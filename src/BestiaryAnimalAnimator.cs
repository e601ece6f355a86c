/*
 * Plays "Idle" on this object's Animation component at start; PlaySpecial cross-fades to "Home",
 * then a coroutine waits until playback stops and fades back to "Idle".
 */
using UnityEngine;
using System.Collections;

public class BestiaryAnimalAnimator : MonoBehaviour
{
    private Animation _animator;
    private IEnumerator _resume;

    private void Start()
    {
        _animator = GetComponent<Animation>();
        PlayStand();
    }

    public void PlayStand()
    {
        if (_animator == null) return;
        _animator.Play("Idle");
    }

    public void PlaySpecial()
    {
        if (_animator == null) return;

        _animator.CrossFade("Home");

        // Stops the pending wait from an earlier PlaySpecial call, so only one resume coroutine
        // runs at a time.
        if (_resume != null) StopCoroutine(_resume);
        _resume = ResumeIdle(_animator);
        StartCoroutine(_resume);
    }

    private IEnumerator ResumeIdle(Animation anim)
    {
        while (anim.isPlaying) yield return null;
        // Reached on the first frame where isPlaying is false.
        anim.CrossFade("Idle");
    }
}
