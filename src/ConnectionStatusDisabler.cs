/*
 * Every frame, keeps the target active or inactive according to login state, using this object
 * when no target is set.
 */
using UnityEngine;

using SocialModule;

public class ConnectionStatusDisabler : MonoBehaviour
{
    [SerializeField] bool _disableWhenUnconnected;
    [SerializeField] GameObject _target;
    [SerializeField] bool _disableOnWeb;

    void Start()
    {
        if(_target == null)
        {
            _target = gameObject;
        }
    }

	void Update ()
    {
	    // Toggles when activeSelf equals flag XOR logged-in, so it ends at the opposite value;
	    // e.g. with _disableWhenUnconnected true and logged out, an active target is switched off.
	    if(_target.activeSelf == _disableWhenUnconnected ^ SocialNetwork.Service.IsLoggedIn)
        {
            _target.SetActive( !_target.activeSelf );
        }
	}
}
