/*
 * Counts a Text label between integers. The base lerp's curved progress is interpolated from _from
 * to _to, truncated to int and shown, optionally as "value/extra", with a sound each time the
 * shown number changes. LerpTo starts from the currently shown number; SetTo jumps without
 * animating.
 */
using UnityEngine;
using UnityEngine.UI;

public class LerpIntText : LerpBehaviour
{

    [SerializeField]
    private Text _displayText;

    private int _from;
    private int _to;
    private int _current;
    private bool _displayExtra;
    private int _extraAmount;

    public void LerpBetween(int from, int to) {
        _from = from;
        _to = to;
        LerpStart();
    }

    public void LerpTo(int to) {
        _from = _current;
        _to = to;
        LerpStart();
    }

    public void SetTo(int to) {
        // LerpReset first shows the old _to; SetDisplay below then overwrites it with the new
        // value.
        LerpReset();
        _from = to;
        _to = to;
        SetDisplay(to);
    }

    protected virtual void SetDisplay(int newValue) {
        if (_displayText == null) {
            return;
        }

        // _current changes only when a Text is assigned, and both LerpTo and the sound check read
        // it.
        _current = newValue;
        string display;
        if (!_displayExtra) {
            display = newValue.ToString();
        } else {
            display = string.Format("{0}/{1}", newValue, _extraAmount);
        }

        _displayText.text = display;
    }

    protected override void LerpReset() {
        base.LerpReset();
        SetDisplay(_to);
        _from = _to;
    }

    protected override void LerpUpdate(float progress) {
        base.LerpUpdate(progress);
        // The cast truncates, so counting from 0 to 10 at progress 0.35 shows 3.
        int newValue = (int)Mathf.Lerp(_from, _to, progress);
        //Play partial sound only if a new value is set
        if (_current != newValue) {
            AudioClip clip = Audio.GetClip("totemCountUp");
            AudioPool.Instance.PlaySound(clip);
        }
        SetDisplay(newValue);
    }

    public void SetExtra(bool show, int amount = 0) {
        _displayExtra = show;
        _extraAmount = amount;
    }
}
