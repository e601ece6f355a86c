using System.Collections;
using UnityEngine;
using UserInterface.System;

/// <summary>
/// A popup control that animates in after BeginPopup and out on Close. IsAnimating is true
/// while either animation runs; the hooks run before and after the opening animation and after
/// the closing one, which ends the popup.
/// </summary>
public class AnimatedPopupControl : PopupControl
{
	[SerializeField]
	private float _animationTime = 0.25f;

	public bool IsAnimating { get; private set; }

	public override void BeginPopup()
	{
		base.BeginPopup();
		StartCoroutine(AnimateIn());
	}

	public override void Close()
	{
		if (IsAnimating)
			return;
		StartCoroutine(AnimateOut());
	}

	public virtual void BeginPreAnimation()
	{
	}

	public virtual void BeginPostAnimation()
	{
	}

	public virtual void ClosePostAnimation()
	{
		base.Close();
	}

	/// <summary>
	/// True when the opening animation waits a frame for content spawned in BeginPopup.
	/// </summary>
	protected virtual bool WaitForLoad()
	{
		return false;
	}

	/// <summary>
	/// True when the popup shades the screen behind it.
	/// </summary>
	protected virtual bool OverrideBackgroundFaceAmount()
	{
		return true;
	}

	private IEnumerator AnimateIn()
	{
		IsAnimating = true;
		if (WaitForLoad())
			yield return null;
		Animator animator = GetComponent<Animator>();
		if (animator != null)
		{
			animator.SetBool("ShadeBackground", OverrideBackgroundFaceAmount());
			animator.SetTrigger("Open");
		}
		BeginPreAnimation();
		yield return new WaitForSeconds(_animationTime);
		IsAnimating = false;
		BeginPostAnimation();
	}

	private IEnumerator AnimateOut()
	{
		IsAnimating = true;
		Animator animator = GetComponent<Animator>();
		if (animator != null)
			animator.SetTrigger("Close");
		yield return new WaitForSeconds(_animationTime);
		IsAnimating = false;
		ClosePostAnimation();
	}
}
