/*
 * Scrolls a RawImage's texture sideways each frame by shifting its UV rect x by _amount per
 * second, keeping y, width and height.
 */
using UnityEngine;
using UnityEngine.UI;

public class GameRawUVScroll : MonoBehaviour
{
    [SerializeField]
    [Header("X Scroll Per Second")]
    private float _amount;

    private RawImage _rawImage;

    void Start()
    {
        _rawImage = GetComponent<RawImage>();
    }

    void Update()
    {
        // The modulo keeps x between -2 and 2, so it never grows without bound.
        float newX = (_rawImage.uvRect.x + (_amount * Time.deltaTime)) % 2.0f;
        _rawImage.uvRect = new Rect(newX, _rawImage.uvRect.y, _rawImage.uvRect.width, _rawImage.uvRect.height);
    }
}
