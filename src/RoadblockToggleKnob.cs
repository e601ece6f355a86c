using UnityEngine;

public class RoadblockToggleKnob : MonoBehaviour
{
    [SerializeField]
    Animator _animator;

    void Start()
    {
        //Will only get null if it's not specified in the inspector (animation on same object)
        if (_animator == null)
        {
            _animator = GetComponent<Animator>();
        }
    }

    public void SetAnimationToggle(bool newToggle)
    {
        // The animator controller needs a bool parameter named Toggle.
        _animator.SetBool("Toggle", newToggle);
    }
}
