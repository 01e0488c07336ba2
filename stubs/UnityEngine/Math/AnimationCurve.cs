// Stand-in for UnityEngine's AnimationCurve (engine core): keys evaluated by Hermite interpolation, clamped at the ends.
namespace UnityEngine
{
	[System.Serializable]
	public class AnimationCurve
	{
		Keyframe[] _keys;

		public AnimationCurve() : this(new Keyframe[0]) { }

		public AnimationCurve(params Keyframe[] keys)
		{
			_keys = (Keyframe[])keys.Clone();
			System.Array.Sort(_keys, (a, b) => a.time.CompareTo(b.time));
		}

		public int length => _keys.Length;
		public Keyframe this[int index] => _keys[index];

		public float Evaluate(float time)
		{
			if (_keys.Length == 0) return 0f;
			if (time <= _keys[0].time) return _keys[0].value;
			int n = _keys.Length - 1;
			if (time >= _keys[n].time) return _keys[n].value;
			int i = 0;
			while (_keys[i + 1].time < time) i++;
			Keyframe a = _keys[i], b = _keys[i + 1];
			float dt = b.time - a.time, t = (time - a.time) / dt, t2 = t * t, t3 = t2 * t;
			return (2 * t3 - 3 * t2 + 1) * a.value + (t3 - 2 * t2 + t) * dt * a.outTangent
				+ (-2 * t3 + 3 * t2) * b.value + (t3 - t2) * dt * b.inTangent;
		}
	}
}
