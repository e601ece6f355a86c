/*
 * Creates a slide from the MessageSlide prefab in Resources, puts it under the given parent and
 * initializes it with the data. If loading or creating it fails, an error is logged and null is
 * returned.
 */
using UnityEngine;

namespace UserInterface.MessageSlide
{
	public static class MessageSpawner
	{
		public static GameObject SpawnMessage(MessageSlideData data, Transform parentTransform)
		{
			MessageSlideControl prefab = Resources.Load<MessageSlideControl>("MessageSlide");

			if(prefab == null)
			{
				Debug.LogError("Could not find message slide in resources!");
				return null;
			}

			MessageSlideControl slide = Object.Instantiate(prefab);
			if(slide == null)
			{
				Debug.LogError("Failed to spawn message slide!");
				return null;
			}

			// Passing false keeps the prefab's local layout under the new parent.
			slide.transform.SetParent(parentTransform, false);

			slide.Init(data);

			return slide.gameObject;
		}
	}
}
