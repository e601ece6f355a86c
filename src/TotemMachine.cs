/*
 * Drives a totem slot-machine display: Start spawns the totem prefab, looks up its booster-plane
 * renderers by child path, builds four spin clips with their timings and gives every plane a
 * random material. PullLever copies three slot results, picks a clip (the fourth for a large win,
 * else a random one of the first three) and starts TotemRun. TotemRun fires the start action,
 * plays audio, animation and camera shake, and drives row stop effects and delayed material swaps
 * that land each row's result on its front plane. It then applies a glow on a win and calls the
 * end action on a loss. Static setters locate the live instance so outside code can register start
 * and end callbacks.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Collections;
using System;

public class TotemMachine : MonoBehaviour
{
	/// <summary>
	/// Set in Start so the static callback methods reach the most recently started machine;
	/// FindInstance searches the scene if it is still null.
	/// </summary>
	public static TotemMachine Instance;

	public GameObject totemPrefab;
	public Animation animation;
	public AnimationClip[] spinClips;
	/// <summary>
	/// Built at the end of Start; index 3 is kept for large wins and never chosen at random.
	/// </summary>
	private AnimationInfo[] spinAnimationClips;
	public CameraShake cameraShake;
	public FadeCovers fadeCovers;
	/// <summary>
	/// Start appends the Extra planes under each row to this list; they are only ever given random
	/// materials.
	/// </summary>
	public List<MeshRenderer> obscuredMats;


	//these are the regular mats
	public MeshRenderer topLeft;
	public MeshRenderer topRight;
	public MeshRenderer midLeft;
	public MeshRenderer midRight;
	public MeshRenderer lowLeft;
	public MeshRenderer lowRight;


	//these are the center mats
	public MeshRenderer topFocus;
	public MeshRenderer middleFocus;
	public MeshRenderer lowFocus;

	/// <summary>
	/// Holds the top, middle and low results in that order; the row delay helpers index 0 to 2, so
	/// PullLever must fill it before any spin plays.
	/// </summary>
	private List<int> _machineDisplayResults;

	private AnimationClip currentClip;

	public ParticleSystem topStop;
	public ParticleSystem midStop;
	public ParticleSystem lowStop;

	public GameObject[] winObject;

	private bool _haveWon = false;

	private Action _endAction;
	private Action _startAction;

	/// <summary>
	/// True from PullLever until TotemRun has finished its final half-second wait.
	/// </summary>
	public bool spinning = false;

	void Start ()
	{
		//this is so i can find the currently ative instance. I would use a singleton but we share the same prefab between machine and buffett :(
		Instance = this;
		totemPrefab = Instantiate (ParseModule.AssetLibrary.Load<GameObject> ("TotemPrefab"));
		animation = totemPrefab.GetComponent<Animation> ();

		topLeft = (totemPrefab.transform.FindChild ("Dummy004/Totem_BoosterPlane_Top_Left")).GetComponent<MeshRenderer> ();
		topRight = (totemPrefab.transform.FindChild ("Dummy004/Totem_BoosterPlane_Top_Right")).GetComponent<MeshRenderer> ();

		midLeft = (totemPrefab.transform.FindChild ("Dummy005/Totem_BoosterPlane_Mid_Left")).GetComponent<MeshRenderer> ();
		midRight = (totemPrefab.transform.FindChild ("Dummy005/Totem_BoosterPlane_Mid_Right")).GetComponent<MeshRenderer> ();

		lowLeft = (totemPrefab.transform.FindChild ("Dummy006/Totem_BoosterPlane_Low_Left")).GetComponent<MeshRenderer> ();
		lowRight = (totemPrefab.transform.FindChild ("Dummy006/Totem_BoosterPlane_Low_Right")).GetComponent<MeshRenderer> ();

		topFocus = (totemPrefab.transform.FindChild ("Dummy004/Totem_BoosterPlane_Top_Front")).GetComponent<MeshRenderer> ();
		middleFocus = (totemPrefab.transform.FindChild ("Dummy005/Totem_BoosterPlane_Mid_Front")).GetComponent<MeshRenderer> ();
		lowFocus = (totemPrefab.transform.FindChild ("Dummy006/Totem_BoosterPlane_Low_Front")).GetComponent<MeshRenderer> ();

		//find obscured mesh renderers
		foreach (Transform obscurdMatTransform in totemPrefab.transform.FindChild("Dummy004").transform) {
			if (obscurdMatTransform.name == "Totem_BoosterPlane_Top_Extra") {
				obscuredMats.Add (obscurdMatTransform.GetComponent<MeshRenderer> ());
			}
		}
		foreach (Transform obscurdMatTransform in totemPrefab.transform.FindChild("Dummy006").transform) {
			if (obscurdMatTransform.name == "Totem_BoosterPlane_Low_Extra") {
				obscuredMats.Add (obscurdMatTransform.GetComponent<MeshRenderer> ());
			}
		}
		foreach (Transform obscurdMatTransform in totemPrefab.transform.FindChild("Dummy005").transform) {
			if (obscurdMatTransform.name == "Totem_BoosterPlane_Mid_Extra") {
				obscuredMats.Add (obscurdMatTransform.GetComponent<MeshRenderer> ());
			}
		}

		// Clip names must exist on the prefab's Animation component, or the entry is null and the
		// matching AnimationInfo has no length.
		spinClips = new AnimationClip[] {
			animation.GetClip ("Spin 1"),
			animation.GetClip ("Spin 2"),
			animation.GetClip ("Spin 3"),
			animation.GetClip ("Spin 4")
		};
			
		RandomStart ();
		RandomizeObscuredMats ();
		// Constructor order is three row waits, then three lock times: for Spin 1 the rows take
		// their results at 1, 1.5 and 2 seconds and their stop effects play at 3.16, 4 and 5.5
		// seconds.
		spinAnimationClips = new AnimationInfo[] {
			new AnimationInfo (spinClips [0], 1f, 1.5f, 2f, 3.16f, 4f, 5.5f),
			new AnimationInfo (spinClips [1], 1f, 1f, 1f, 3.5f, 4.1f, 3.5f),
			new AnimationInfo (spinClips [2], 2.5f, 1.5f, 1f, 3.55f, 3.1f, 2.6f),
			new AnimationInfo (spinClips [3], 1.5f, 1.5f, 2.5f, 2.3f, 3.1f, 5.3f)
		};

	}

	/// <summary>
	/// Only valid after PullLever has set currentClip.
	/// </summary>
	public float GetClipLength ()
	{
		return currentClip.length;
	}

	public void RevealCovers ()
	{
		fadeCovers.CoversOff ();
	}

	/// <summary>
	/// This is called initially when the users pulls the lever
	/// Stores off the slot results for the current spin
	/// uses them to start the wait chains and pick an animation
	/// </summary>
	public void PullLever ()
	{
		spinning = true;
		_machineDisplayResults = new List<int> ();
		// Three results, one per row; the prize state comes from Slots.slotPrize, which this call
		// is expected to have set.
		List<int> slotResults = Slots.GetSlotResults (3);
		for (int i = 0; i < slotResults.Count; i++) {
			_machineDisplayResults.Add (slotResults [i]);
		}

		if (Slots.slotPrize == null) {
			_haveWon = false;
		}
		else if (Slots.slotPrize != null) {
			_haveWon = true;
		}
		
		// A large win always plays the fourth clip, so its longer final lock gives the win more
		// build-up.
		if (_haveWon && Slots.IsLargeWin ()) {
			AnimationInfo clipInfo = spinAnimationClips [3];
			currentClip = clipInfo.clip;
			StartCoroutine (TotemRun (clipInfo));
		} else {
			StartCoroutine (TotemRun (GetSpinClip ()));
		}
	}

	private AnimationInfo GetSpinClip ()
	{
		// Random.Range with ints excludes the upper bound, so with four clips this returns index
		// 0, 1 or 2.
		AnimationInfo randomAnim = spinAnimationClips [UnityEngine.Random.Range (0, spinAnimationClips.Length - 1)];
		currentClip = randomAnim.clip;
		return randomAnim;
	}

	private void PlayMachineSpin (AnimationInfo newClip)
	{
		// Audio receives the same lock times as the stop effects, so sound and particles line up
		// with each row stopping.
		AudioPool.Instance.StartTotemSpin (newClip.clip.length, newClip.lock1, newClip.lock2, newClip.lock3);
		animation.clip = newClip.clip;
		animation.Play ();
		// Obscured planes are reshuffled on every spin; only the front planes are given actual
		// results.
		RandomizeObscuredMats ();
		DelayTopRow (newClip.group1Wait);
		DelayMidRow (newClip.group2Wait);
		DelayLowRow (newClip.group3Wait);
	}

	/// <summary>
	/// Sets all mats to a random value, to get a fluid looking spin
	/// </summary>
	private void RandomStart ()
	{
		StartCoroutine (DelayMatChange (0, topLeft));
		StartCoroutine (DelayMatChange (0, topRight));
		StartCoroutine (DelayMatChange (0, midLeft));
		StartCoroutine (DelayMatChange (0, midRight));
		StartCoroutine (DelayMatChange (0, lowLeft));
		StartCoroutine (DelayMatChange (0, lowRight));
		StartCoroutine (DelayMatChange (0, topFocus));
		StartCoroutine (DelayMatChange (0, middleFocus));
		StartCoroutine (DelayMatChange (0, lowFocus));
	}

	/// <summary>
	/// Sets all obscured mats with a random value, to get a fluid looking spin
	/// </summary>
	private void RandomizeObscuredMats ()
	{
		for (int i = 0; i < obscuredMats.Count; i++) {
			Material material = Slots.GetRandomMat ();
			obscuredMats [i].material = material;
		}
	}

	/// <summary>
	/// A targetId of -1 means pick a random material; any other value loads that result's material.
	/// Side planes use -1 and front planes use the result id.
	/// </summary>
	IEnumerator DelayMatChange (float delay, MeshRenderer target, int targetId = -1)
	{
		yield return new WaitForSeconds (delay);
		if (targetId != -1) {
			target.material = Slots.GetMatById (targetId);
		} else {
			target.material = Slots.GetRandomMat ();
		}
	}

	IEnumerator TotemRun (AnimationInfo clipInfo)
	{
		CallStartActions ();
		float length = clipInfo.clip.length;
		// The integer range gives 0 or 1, so one of two laugh clips is played.
		AudioPool.Instance.PlaySound (Audio.GetClip ("totemLaugh" + UnityEngine.Random.Range (0, 2)));
		PlayMachineSpin (clipInfo);
		StartCoroutine (SpinHaltEffect (clipInfo.lock1, clipInfo.lock2, clipInfo.lock3, clipInfo.clip.length));

		// The three waits add up to the whole clip: with a 5-second clip, shaking starts at 1 s,
		// ends at 3.5 s, and the win handling runs at 5 s.
		yield return new WaitForSeconds (length * .2f);
		cameraShake.StartShake (1f, 2f / 100f);
		yield return new WaitForSeconds (length * .5f);
		cameraShake.EndShake (2f);
		yield return new WaitForSeconds (length * .3f);

		// Prize processing and the glow run only after the animation ends, so they override the
		// result materials the delayed swaps already set.
		if (_haveWon) {
			Slots.ProcessSlotPrize ();
			SetGlowCounterpart ();

			foreach (GameObject newObject in winObject) {
				newObject.SetActive (true);
			}
			AudioPool.Instance.PlaySound (Audio.GetClip ("totemWinSparkle"));
			AudioPool.Instance.PlaySound (Audio.GetClip ("totemWinWoosh"));
		}


		fadeCovers.CoversOn ();
		yield return new WaitForSeconds (.5f);
		// The end action is called here only on a loss; after a win it must come through the
		// public CallEnd.
		if (!_haveWon) {
			CallEndActions ();
		}
		spinning = false;

	}

	/// <summary>
	/// Lets the static entry points work even if they run before Start has assigned Instance.
	/// </summary>
	private static void FindInstance ()
	{
		if (Instance != null) {
			return;
		}
		Instance = FindObjectOfType<TotemMachine> ();
	}

	/// <summary>
	/// Replaces any earlier callback; registering with no machine in the scene is silently ignored.
	/// </summary>
	public static void SetEndActions (Action endAction)
	{
		FindInstance ();
		if (Instance == null) {
			return;
		}
		Instance._endAction = endAction;
	}

	public static void CallEnd ()
	{
		FindInstance ();
		if (Instance == null) {
			return;
		}
		Instance.CallEndActions ();
	}

	private void CallEndActions ()
	{
		if (_endAction != null) {
			_endAction ();
		}
	}

	public static void SetStartActions (Action startAction)
	{
		FindInstance ();
		if (Instance == null) {
			return;
		}
		Instance._startAction = startAction;
	}

	private void CallStartActions ()
	{
		if (_startAction != null) {
			_startAction ();
		}
	}

	#region Delay Helpers

	/// <summary>
	/// Side planes get random materials and the front plane gets result 0, all after the same
	/// delay.
	/// </summary>
	void DelayTopRow (float time)
	{
		StartCoroutine (DelayMatChange (time, topLeft));
		StartCoroutine (DelayMatChange (time, topRight));
		StartCoroutine (DelayMatChange (time, topFocus, _machineDisplayResults [0]));
	}

	void DelayMidRow (float time)
	{
		StartCoroutine (DelayMatChange (time, midLeft));
		StartCoroutine (DelayMatChange (time, midRight));
		StartCoroutine (DelayMatChange (time, middleFocus, _machineDisplayResults [1]));
	}

	void DelayLowRow (float time)
	{
		StartCoroutine (DelayMatChange (time, lowLeft));
		StartCoroutine (DelayMatChange (time, lowRight));
		StartCoroutine (DelayMatChange (time, lowFocus, _machineDisplayResults [2]));
	}

	#endregion

	// Plays each row's stop effect once its lock time is reached
	IEnumerator SpinHaltEffect (float topTim, float midTim, float lowTim, float time)
	{
		bool top = false;
		bool mid = false;
		bool low = false;
		// progress rises from 0 to 1 over the clip length, so currentTime follows elapsed seconds. A
		// lock time longer than the clip never fires its effect.
		float degradeRate = 1 / time;
		float progress = 0;
		float currentTime = 0;			
		while (progress < 1) {
			// Because progress is scaled by 1/time, currentTime tracks real elapsed seconds; a 5 s
			// clip at 60 fps advances about 0.083 s per frame.
			progress += degradeRate * Time.deltaTime;
			currentTime = Mathf.Lerp (0, time, progress);
			if (topTim <= currentTime && top == false) {
				top = true;
				topStop.Play ();
			}

			if (midTim <= currentTime && mid == false) {
				mid = true;
				midStop.Play ();
			}

			if (lowTim <= currentTime && low == false) {
				low = true;
				lowStop.Play ();
			}
			yield return null;
		}
	}

	/// <summary>
	/// Every front plane gets the prize item's glow material, so a win shows three matching glowing
	/// symbols whatever the earlier results were.
	/// </summary>
	public void SetGlowCounterpart ()
	{
		topFocus.material = Slots.GetMatGlowById (Slots.slotPrize.SlotItemId);
		middleFocus.material = Slots.GetMatGlowById (Slots.slotPrize.SlotItemId);
		lowFocus.material = Slots.GetMatGlowById (Slots.slotPrize.SlotItemId);
		Slots.GetMatGlowById (Slots.slotPrize.SlotItemId);
	}

	/// <summary>
	/// Timing data for one spin clip: the group waits give when each row's front plane takes its
	/// result, and the locks give when each row's stop effect plays, all measured in seconds from
	/// the start of the clip.
	/// </summary>
	public class AnimationInfo
	{
		public AnimationClip clip;
		public float lock1 = 0;
		public float lock2 = 0;
		public float lock3 = 0;
		public float group1Wait = 0;
		public float group2Wait = 0;
		public float group3Wait = 0;

		public AnimationInfo (AnimationClip cl, float w1, float w2, float w3, float l1, float l2, float l3)
		{
			clip = cl;
			lock1 = l1;
			lock2 = l2;
			lock3 = l3;
			group1Wait = w1;
			group2Wait = w2;
			group3Wait = w3;
		}
	}

}
