/*
 * Animates a dissolve on a UI Image by driving the "_Amount" float of a per-instance copy of the
 * _use material with the base lerp's curved progress. The copy is made and assigned on the first
 * SetAmount call, so this code writes only to the copy.
 */
using UnityEngine;
using UnityEngine.UI;

public class LerpDissolveMaterial : LerpBehaviour {
    [SerializeField]
    private Image _image;

    [SerializeField]
    private Material _use;

    private Material _loaded;

    private bool _overridden;

    private void Start() {
        if (_use == null) {
            return;
        }

        if (_image == null) {
            _image = GetComponent<Image>();
        }
    }

    private void OverrideMaterial() {
        if (_overridden) {
            return;
        }

        if (_use == null) {
            return;
        }

        if (_image == null) {
            _image = GetComponent<Image>();
        }

        if (_image == null) {
            return;
        }

        // Copied once and cached behind _overridden; later calls reuse it.
        _loaded = new Material(_use);
        if (_loaded == null) {
            return;
        }

        _image.material = _loaded;
        _overridden = true;
    }

    protected override void LerpUpdate(float progress) {
        base.LerpUpdate(progress);
        SetAmount(progress);
    }

    private void SetAmount(float amount) {
        OverrideMaterial();

        if (_loaded == null) {
            return;
        }

        if (_image == null) {
            return;
        }

        _loaded.SetFloat("_Amount", amount);
        // Marks the Image's material dirty so the UI redraws with the new value.
        _image.SetMaterialDirty();
    }

    public void Animate() {
        LerpStart();
    }

    public void Return() {
        SetAmount(0f);
    }
}
