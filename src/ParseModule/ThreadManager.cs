using System;
using System.Collections.Generic;
using UnityEngine;

namespace ParseModule
{
	/// <summary>
	/// The main-thread dispatcher: server continuations run on worker threads and queue their
	/// callbacks here; the instance in the scene runs them each frame, so callbacks may touch
	/// Unity objects.
	/// </summary>
	public class ThreadManager : MonoBehaviour
	{
		private static readonly Queue<Action> _actions = new Queue<Action>();

		public static void SendToMainThread(Action action)
		{
			lock (_actions)
				_actions.Enqueue(action);
		}

		private void Awake()
		{
			DontDestroyOnLoad(gameObject);
		}

		/// <summary>
		/// Runs the actions queued before this frame; actions they queue run on the next frame.
		/// </summary>
		private void Update()
		{
			int count;
			lock (_actions)
				count = _actions.Count;
			for (int i = 0; i < count; i++)
			{
				Action action;
				lock (_actions)
					action = _actions.Dequeue();
				action();
			}
		}
	}
}
