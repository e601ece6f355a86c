using UnityEngine;
using System.Collections;

public class GridEffects : MonoBehaviour 
{
	private static GridEffects _instance = null;
	public Transform parentObject;
	
	public static GridEffects Instance 
	{
		get 
		{
			// Lazily looked up on first access and cached; returns null while no GridEffects
			// exists in the scene.
			if (_instance != null) return _instance;
			
			_instance = FindObjectOfType(typeof(GridEffects)) as GridEffects;
			
			return _instance;
		}
	}
	
	public bool haltEffect;
	#region Effects
	
	/// <summary>
	/// Spawned effect tiles that are tied with the Undo animation, also spawns an empty tile.
	/// </summary>
	/// <param name="targetSprite">The target to change to after it spawns.</param>
	/// <param name="newTrans">The tile.</param>
	/// <param name="sourceSprite">The last tile.</param>
	public void SpawnTileEffect(Sprite targetSprite, Transform newTrans, SpriteRenderer sourceSprite)
	{
		// Loaded from Resources on every call, so an "EffectTile" prefab must exist under a
		// Resources folder or Instantiate receives null.
		GameObject undoTile = Instantiate(Resources.Load<GameObject>("EffectTile"),Vector3.zero, Quaternion.identity);
		// Assigning parent directly keeps the spawn world position at the origin rather than
		// re-deriving it relative to parentObject.
		undoTile.transform.parent = parentObject;
		GridTileEffect tileEffect = undoTile.GetComponent<GridTileEffect>();

		tileEffect.Init(targetSprite,newTrans,sourceSprite);
	}
	
	/// <summary>
		/// Spawned effect tiles at Blockades that are tied with the Undo animation, also spawns an empty tile.
		/// </summary>
		/// <param name="targetSprite">The target to change to after it spawns.</param>
		/// <param name="newTrans">The tile.</param>
		/// <param name="sourceSprite">The last tile.</param>
	public void SpawnTileEffect(Sprite targetSprite, Transform newTrans, SpriteRenderer sourceSprite, GridEmptyElement emptyElement)
	{
		GameObject undoTile = Instantiate(Resources.Load<GameObject>("EffectTile"),Vector3.zero, Quaternion.identity);
		undoTile.transform.parent = parentObject;
		GridTileEffect tileEffect = undoTile.GetComponent<GridTileEffect>();

		tileEffect.Init(targetSprite, newTrans, sourceSprite, emptyElement);
	}
	
	public bool lowerParticleDepth;
	/// <summary>
	/// Custom trail effect from AnimalTrail sprite map.
	/// </summary>
	/// <param name="element">The Element to spawn the trail at.</param>
	/// <param name="id">The Sprite ID for the Animal trail being used.</param>
	public void PlayTrailEffect(GridElement element, int id)
	{
		//check if element should be faded in.
		if (element.node.AllowAlphaFade())
		{
			StartCoroutine(FadeElementAlpha(element));
		}
		
		// Pulls the particle toward the camera so it draws over the tile; 1.2 by default, 0.5 when
		// lowerParticleDepth is set.
		float zValue = 1.2f;
		if (lowerParticleDepth)
			zValue = 0.5f;
		//create the custom trail particle
		GameObject newParticle = 
			Instantiate(GridSprites.Instance.GetParticle(id), new Vector3(element.transform.position.x,element.transform.position.y, element.transform.position.z - zValue), Quaternion.Euler(270,0,0));
		
		//play the trail loop effect.
		if (newParticle != null)
			StartCoroutine(HandleParticle(newParticle));
		
		// lowerParticleDepth only affects the next trail spawned, so callers must set it again
		// before each call that needs it.
		lowerParticleDepth = false;
	}
	
	/// <summary>
	/// Plays the break effect for Blockades when breaking path.
	/// </summary>
	/// <param name="element">The element at which to spawn the break effect.</param>
	public void PlayBreakEffect(GridElement element)
	{
		// Placed one unit in front of the element on z, between the two trail depths.
		GameObject newParticle = 
			Instantiate(GridSprites.Instance.GetPathBreakParticle(), new Vector3(element.transform.position.x,element.transform.position.y, element.transform.position.z - 1.0f), Quaternion.Euler(270,0,0));
		
		//play the trail loop effect.
		if (newParticle != null)
			StartCoroutine(HandleParticle(newParticle));
	}
	
	/// <summary>
	/// Fades In the SpriteRenderer's alpha from 0 to 1.
	/// </summary>
	/// <param name="renderer">The SPriteRenderer to fade In.</param>
	public void FadeAlphaForTile(SpriteRenderer renderer)
	{
		StartCoroutine(FadeElementAlpha(renderer));
	}
	
	IEnumerator FadeElementAlpha(SpriteRenderer renderer)
	{
		Color startColor = renderer.color;
		// Only the first frame keeps the original RGB; every later frame forces white, so any tint
		// on the renderer is lost after the fade.
		renderer.color = new Color(startColor.r,startColor.g,startColor.b,0);
		
		float t = 0.0f;
		while (t < 1.0f)
		{
			Color c = new Color(1.0f,1.0f,1.0f,Mathf.Lerp(0.0f,1.0f,t));
			renderer.color = c;
			
			yield return null;
			// Dividing by 0.3 makes the fade last about 0.3 seconds regardless of frame rate; at
			// 60 fps that is roughly 18 frames.
			t += Time.deltaTime / 0.3f;
		}
		
		// Sets full opacity explicitly because the loop exits with t at or above 1 before writing
		// the last value.
		renderer.color = new Color(1.0f,1.0f,1.0f,1.0f);
	}
	
	/// <summary>
		/// If for some reason the player is highlighting the same tiles back and forth
		/// End the Frame. Next Frame disable "haltEffect".
		/// </summary>
	public void HaltEffect()
	{
		haltEffect = true;
		StartCoroutine(HaltEffectCoroutine());
	}
	
	IEnumerator HaltEffectCoroutine()
	{
		// Waits two frames, not one, before clearing haltEffect, so the flag stays set across the
		// whole next frame of input.
		yield return null;
		yield return null;
		haltEffect = false;
	}
	
	/// <summary>
	/// Fades In the GridElement sprite's alpha from 0 to 1.
	/// </summary>
	/// <param name="element">The GridElement to fade In.</param>
	IEnumerator FadeElementAlpha(GridElement element)
	{
		Color startColor = element.node.Sprite.color;
		element.node.Sprite.color = new Color(startColor.r,startColor.g,startColor.b,0);
		
		float t = 0.0f;
		while (t < 1.0f)
		{
			Color c = new Color(1.0f,1.0f,1.0f,Mathf.Lerp(0.0f,1.0f,t));
			element.node.Sprite.color = c;

			yield return null;
			t += Time.deltaTime / 0.3f;
		}
		
		element.node.Sprite.color = new Color(1.0f,1.0f,1.0f,1.0f);
	}
	
	IEnumerator HandleParticle(GameObject newParticle)
	{
		// Particles are destroyed after a fixed 2 seconds, so effects longer than that are cut
		// off.
		yield return new WaitForSeconds(2.0f);
		
		//destroy the loop effect.
		Destroy(newParticle.gameObject);
	}
	#endregion
}
