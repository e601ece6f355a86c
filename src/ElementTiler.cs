using System;
using UnityEngine;

/// <summary>
/// A scrolling list that keeps only a few row objects and reuses them: as the content scrolls,
/// each row is handed the content index it now shows through the update callback (row, content).
/// </summary>
public class ElementTiler : MonoBehaviour
{
    [SerializeField]
    private GameObject _element;

    [SerializeField]
    private RectTransform _content;

    [SerializeField]
    private float _elementHeight = 100f;

    [SerializeField]
    private int _poolSize = 8;

    private GameObject[] _panels = new GameObject[0];
    private Action<int, int> _update;
    private int _count;
    private int _first = -1;

    /// <summary>
    /// Builds the rows for count entries (at most the pool size) from the row template and fills
    /// them. Rows from an earlier set-up are removed.
    /// </summary>
    public GameObject[] SetUp(int count, Action<int, int> update)
    {
        for (int i = 0; i < _panels.Length; i++)
        {
            if (_panels[i] != null)
            {
                Destroy(_panels[i]);
            }
        }

        _update = update;
        _element.SetActive(false);
        _panels = new GameObject[Mathf.Min(_poolSize, count)];
        for (int i = 0; i < _panels.Length; i++)
        {
            _panels[i] = Instantiate(_element);
            _panels[i].transform.SetParent(_content, false);
            _panels[i].name = _element.name + "_" + i;
            _panels[i].SetActive(true);
        }

        UpdatePanels(count);
        return _panels;
    }

    /// <summary>
    /// Sets the number of entries and refills every row; rows past the last entry are hidden.
    /// </summary>
    public void UpdatePanels(int count)
    {
        _count = count;
        _content.sizeDelta = new Vector2(_content.sizeDelta.x, count * _elementHeight);
        _first = -1;
        Refresh();
    }

    private void Update()
    {
        Refresh();
    }

    /// <summary>
    /// Refills the rows only when the first visible entry changed.
    /// </summary>
    private void Refresh()
    {
        int first = Mathf.Clamp((int)(_content.anchoredPosition.y / _elementHeight), 0, Mathf.Max(0, _count - _panels.Length));
        if (first == _first)
        {
            return;
        }

        _first = first;
        for (int i = 0; i < _panels.Length; i++)
        {
            int content = first + i;
            bool show = content < _count;
            _panels[i].SetActive(show);
            if (!show)
            {
                continue;
            }

            RectTransform rect = _panels[i].transform as RectTransform;
            if (rect != null)
            {
                rect.anchoredPosition = new Vector2(rect.anchoredPosition.x, -content * _elementHeight);
            }

            if (_update != null)
            {
                _update(i, content);
            }
        }
    }
}
