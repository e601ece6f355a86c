using System;
using UnityEngine;

/// <summary>
/// The root of a cross-promotion prefab: its close button ends the popup that shows it, and its
/// promotion button opens the promoted game's page.
/// </summary>
public class CrossPromotionSpawn : MonoBehaviour
{
    [SerializeField]
    private string _url;

    private Action _onClose;

    public void Init(Action onClose)
    {
        _onClose = onClose;
    }

    public void ClosePromotion()
    {
        if (_onClose != null)
        {
            _onClose();
        }
    }

    public void OpenPromotion()
    {
        if (!string.IsNullOrEmpty(_url))
        {
            Application.OpenURL(_url);
        }

        ClosePromotion();
    }
}
