/*
 * At start, activates this object only in the chosen theme, or only outside it when _inverse is
 * set.
 */
using UnityEngine;


public class ThemeDisabler : MonoBehaviour
{
    [SerializeField]
    bool _inverse = false;

    [SerializeField]
    ThemeMediator.Theme _enableInTheme;

	void Start()
    {
        if(ThemeMediator.Current == _enableInTheme)
        {
            gameObject.SetActive( !_inverse );
        }
        else
        {
            gameObject.SetActive( _inverse );
        }
	}
}
