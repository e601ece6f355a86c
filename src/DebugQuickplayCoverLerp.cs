/*
 * Loops a UI Image's shader "_Amount" value along a curve at a random per-instance speed, through
 * a private material copy that Start creates and OnDestroy destroys.
 */
using UnityEngine;
using UnityEngine.UI;

public class DebugQuickplayCoverLerp : MonoBehaviour
{
    [SerializeField]
    Image _image;
    [SerializeField]
    AnimationCurve _curve;
    [SerializeField]
    Material _use;

    float _ticker;

    Material _loaded;

    float _multAmount = 0.5f;

	// Use this for initialization
	void Start () 
    {
        _loaded = new Material(_use);
        _image.material = _loaded;

        _multAmount = Random.Range(0.1f, 0.4f);
	}
	
	// Update is called once per frame
	void Update () 
	{
        _ticker += (Time.deltaTime * _multAmount);
        // Wraps the phase into [0,1) so the curve replays from its start; for example, 0.95 plus a
        // 0.1 step gives 0.05.
        _ticker = _ticker % 1.0f;
        SetProgress(_ticker);
	}

    private void SetProgress(float progress)
    {
        _loaded.SetFloat("_Amount", _curve.Evaluate(progress));
        _image.SetMaterialDirty();
    }

    void OnDestroy()
    {
        Destroy(_loaded);
    }
}
