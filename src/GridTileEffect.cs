/*
 * Fades a copy of a sprite in over a tile, then writes that sprite onto the source renderer and
 * destroys itself. Both Init overloads place the effect just in front of the target and start the
 * fade. Passing an empty element changes the condition under which the sprite is copied across at
 * the end.
 */
using System.Collections;
using UnityEngine;

public class GridTileEffect : MonoBehaviour
{
    [SerializeField]
    private SpriteRenderer _thisSprite;

    private SpriteRenderer _sourceNode;

    private GridEmptyElement _emptyElement;

    public void Init(Sprite sprite, Transform newPos, SpriteRenderer sourceNode)
    {
        _thisSprite.sprite = sprite;
        _sourceNode = sourceNode;
        // The -0.15 z offset puts the effect nearer the camera than the target transform, so it
        // draws over the tile.
        transform.position = new Vector3(newPos.position.x, newPos.position.y, (newPos.position.z - 0.15f));
        StartCoroutine(FadeElementAlpha());
    }

    public void Init(Sprite sprite, Transform newPos, SpriteRenderer sourceNode, GridEmptyElement emptyElement)
    {
        _emptyElement = emptyElement;
        _thisSprite.sprite = sprite;
        _sourceNode = sourceNode;
        transform.position = new Vector3(newPos.position.x, newPos.position.y, (newPos.position.z - 0.15f));
        StartCoroutine(FadeElementAlpha());
    }

    private IEnumerator FadeElementAlpha()
    {
        Color startColor = _thisSprite.color;
        _thisSprite.color = new Color(startColor.r, startColor.g, startColor.b, 0);
        float t = 0f;
        while (t < 1f)
        {
            // Alpha rises from 0 to 1 over about 0.3 seconds; at 60 fps, t grows by about 0.056
            // per frame, about 18 frames. The colour is also forced to white, dropping any
            // starting tint.
            Color newColor = new Color(1f, 1f, 1f, Mathf.Lerp(0.0f, 1f, t));
            _thisSprite.color = newColor;
            // When GridEffects signals a halt the loop exits at once, but the sprite copy and
            // cleanup below still run.
            if (GridEffects.Instance.haltEffect)
            {
                break;
            }
            else
            {
                yield return null;
            }
            t += Time.deltaTime/0.30f;
        }
        if (_emptyElement == null)
        {
            // Without an empty element, the sprite is copied only if the source already has a
            // sprite whose name lacks "FoodPickups".
            if (_sourceNode.sprite != null && !(_sourceNode.sprite.name.Contains("FoodPickups")))
            {
                _sourceNode.sprite = _thisSprite.sprite;
            }
        }
        else
        {
            if (_sourceNode.sprite != null && _emptyElement.GetTileOutput(null) != null)
            {
                _sourceNode.sprite = _thisSprite.sprite;
            }
        }
        // The source is reset to opaque white before the effect object is destroyed.
        _sourceNode.color = new Color(1f, 1f, 1f, 1f);
        Destroy(this.gameObject);
    }
}
