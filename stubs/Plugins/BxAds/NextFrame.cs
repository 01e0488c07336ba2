// Stand-in for the plug-ins' asynchronous answers (shared by the BxAds, OpenIAB and GooglePlayGames stand-ins): runs them
// on the next frame. A hidden DontDestroyOnLoad object runs the queue in Update; it is made again
// if the engine destroyed it (Engine.Reset), and its queue goes with it.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace PluginStandIns {
	internal class NextFrame : MonoBehaviour {
		static NextFrame s_runner;
		readonly List<KeyValuePair<int, Action>> _queue = new List<KeyValuePair<int, Action>>();

		public static void Run(Action action)
		{
			if (s_runner == null) {
				GameObject go = new GameObject("PluginStandIns");
				DontDestroyOnLoad(go);
				s_runner = go.AddComponent<NextFrame>();
			}
			s_runner._queue.Add(new KeyValuePair<int, Action>(Time.frameCount, action));
		}

		void Update()
		{
			// Only what was queued in an earlier frame runs now; what it queues waits for the next one.
			List<KeyValuePair<int, Action>> due = _queue.FindAll(e => e.Key < Time.frameCount);
			_queue.RemoveAll(e => e.Key < Time.frameCount);
			foreach (KeyValuePair<int, Action> e in due)
				e.Value();
		}
	}
}
