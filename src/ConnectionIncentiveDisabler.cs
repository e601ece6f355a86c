/*
 * Polls every frame and shows the incentive canvas group only while the sign-up bonus value is
 * zero and the user is not logged in.
 */
using UnityEngine;

using ParseModule;

using SocialModule;

public class ConnectionIncentiveDisabler : MonoBehaviour
{
    [SerializeField] CanvasGroup _incentiveGroup;
	
    bool _current;
    bool _init;

	void Update ()
    {
	    var isEnabled = SocialController.Social.FacebookSignUpBonus == 0;

        if(SocialNetwork.Service.IsLoggedIn)
        {
            isEnabled = false;
        }

        // _init forces the first frame to apply the state even when isEnabled matches _current's
        // default of false, so later frames write only on change.
        if(!_init || isEnabled != _current)
        {
            _current = isEnabled;
            _incentiveGroup.alpha = isEnabled ? 1f : 0f;
            _incentiveGroup.interactable = isEnabled;
            _incentiveGroup.blocksRaycasts = isEnabled;

            _init = true;
        }
	}
}
