// Replacement of DOTween (DG.Tweening), the members the game calls: Transform/Component shortcuts, Tween/Tweener/Sequence settings, DOTween.Sequence, DOVirtual.DelayedCall; tweens advance each frame by Time.deltaTime.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
	public delegate void TweenCallback();

	public enum Ease
	{
		OutQuad, Linear, InBack, OutBack, InCubic, OutCubic, InOutSine
	}

	public abstract class Tween
	{
		internal UnityEngine.Object Target;
		internal TweenCallback Completed;
		internal bool Dead;

		// Advances by dt; returns the time left over once the tween has ended, or -1 while it runs.
		internal abstract float Run(float dt);

		internal abstract void Finish();

		internal void End(bool complete)
		{
			if (Dead)
			{
				return;
			}
			Dead = true;
			if (complete)
			{
				Finish();
				Completed?.Invoke();
			}
		}

		public void Kill()
		{
			End(false);
		}
	}

	public class Tweener : Tween
	{
		internal float Duration, Elapsed;
		internal int Loops = 1, Loop;
		internal Ease EaseType;
		internal AnimationCurve Curve;
		internal Action Begin;
		internal Action<float> Apply;
		private bool _started;

		internal override float Run(float dt)
		{
			if (!_started)
			{
				_started = true;
				Begin?.Invoke();
			}
			Elapsed += dt;
			while (Elapsed >= Duration)
			{
				// A negative Loops, as in SetLoops(-1), ends after the first pass in this stub,
				// unlike DOTween, where -1 loops forever.
				if (Duration <= 0 || ++Loop >= Loops)
				{
					Apply?.Invoke(1f);
					return Duration > 0 ? Elapsed - Duration : dt;
				}
				Elapsed -= Duration;
			}
			Apply?.Invoke(Evaluate(Elapsed / Duration));
			return -1;
		}

		internal override void Finish()
		{
			if (!_started)
			{
				_started = true;
				Begin?.Invoke();
			}
			Apply?.Invoke(1f);
		}

		private float Evaluate(float t)
		{
			if (Curve != null)
			{
				return Curve.Evaluate(t);
			}
			switch (EaseType)
			{
				case Ease.Linear: return t;
				// InBack and OutBack are plain cubics here without overshoot, unlike DOTween's
				// Back eases, which overshoot.
				case Ease.InBack:
				case Ease.InCubic: return t * t * t;
				case Ease.OutBack:
				case Ease.OutCubic: return 1 - (1 - t) * (1 - t) * (1 - t);
				case Ease.InOutSine: return (float)(1 - Math.Cos(Math.PI * t)) / 2;
				default: return t * (2 - t);
			}
		}
	}

	public class Sequence : Tween
	{
		private readonly List<Tween> _items = new List<Tween>();
		private int _index;

		public Sequence Append(Tween tween)
		{
			DOTween.Remove(tween);
			_items.Add(tween);
			return this;
		}

		internal override float Run(float dt)
		{
			for (; _index < _items.Count; _index++)
			{
				dt = _items[_index].Dead ? dt : _items[_index].Run(dt);
				if (dt < 0)
				{
					return -1;
				}
				_items[_index].End(false);
				_items[_index].Completed?.Invoke();
			}
			return dt;
		}

		internal override void Finish()
		{
			for (; _index < _items.Count; _index++)
			{
				_items[_index].End(true);
			}
		}
	}

	public static class TweenSettingsExtensions
	{
		public static T SetEase<T>(this T t, Ease ease) where T : Tweener
		{
			t.EaseType = ease;
			return t;
		}

		public static T SetEase<T>(this T t, AnimationCurve curve) where T : Tweener
		{
			t.Curve = curve;
			return t;
		}

		public static T SetLoops<T>(this T t, int loops) where T : Tweener
		{
			t.Loops = loops;
			return t;
		}

		public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
		{
			t.Completed = action;
			return t;
		}
	}

	public static class DOTween
	{
		private static readonly List<Tween> _tweens = new List<Tween>();
		private static Updater _updater;

		public static Sequence Sequence()
		{
			return Add(new Sequence());
		}

		internal static T Add<T>(T tween) where T : Tween
		{
			if (_updater == null)
			{
				var go = new GameObject("[DOTween]");
				UnityEngine.Object.DontDestroyOnLoad(go);
				_updater = go.AddComponent<Updater>();
			}
			_tweens.Add(tween);
			return tween;
		}

		internal static Tweener To(UnityEngine.Object target, float duration, Action begin, Action<float> apply)
		{
			return Add(new Tweener { Target = target, Duration = duration, Begin = begin, Apply = apply });
		}

		internal static void Remove(Tween tween)
		{
			_tweens.Remove(tween);
		}

		internal static int Kill(UnityEngine.Object target, bool complete)
		{
			var found = _tweens.FindAll(t => !t.Dead && ReferenceEquals(t.Target, target));
			found.ForEach(t => t.End(complete));
			_tweens.RemoveAll(t => t.Dead);
			return found.Count;
		}

		internal static void Update(float dt)
		{
			foreach (var tween in _tweens.ToArray())
			{
				if (tween.Dead)
				{
					continue;
				}
				if (!ReferenceEquals(tween.Target, null) && tween.Target == null)
				{
					tween.End(false);
				}
				else if (tween.Run(dt) >= 0)
				{
					tween.End(false);
					tween.Completed?.Invoke();
				}
			}
			_tweens.RemoveAll(t => t.Dead);
		}

		internal class Updater : MonoBehaviour
		{
			private void Update()
			{
				DOTween.Update(Time.deltaTime);
			}

			private void OnDestroy()
			{
				_tweens.Clear();
			}
		}
	}

	public static class DOVirtual
	{
		/// <summary>
		/// Stub delays advance by scaled Time.deltaTime, unlike DOTween's DelayedCall, which
		/// ignores time scale by default.
		/// </summary>
		public static Tween DelayedCall(float delay, TweenCallback callback)
		{
			return DOTween.To(null, delay, null, null).OnComplete(callback);
		}
	}

	public static class ShortcutExtensions
	{
		public static int DOKill(this Component target, bool complete = false)
		{
			return DOTween.Kill(target, complete);
		}

		/// <summary>
		/// The snapping argument is ignored here, unlike DOTween.
		/// </summary>
		public static Tweener DOMove(this Transform t, Vector3 to, float duration, bool snapping = false)
		{
			var from = Vector3.zero;
			return DOTween.To(t, duration, () => from = t.position, p => t.position = from + (to - from) * p);
		}

		public static Tweener DOLocalMove(this Transform t, Vector3 to, float duration)
		{
			var from = Vector3.zero;
			return DOTween.To(t, duration, () => from = t.localPosition, p => t.localPosition = from + (to - from) * p);
		}

		public static Tweener DOLocalMoveY(this Transform t, float to, float duration)
		{
			var from = 0f;
			return DOTween.To(t, duration, () => from = t.localPosition.y, p =>
			{
				var v = t.localPosition;
				v.y = from + (to - from) * p;
				t.localPosition = v;
			});
		}

		public static Tweener DOLocalMoveZ(this Transform t, float to, float duration)
		{
			var from = 0f;
			return DOTween.To(t, duration, () => from = t.localPosition.z, p =>
			{
				var v = t.localPosition;
				v.z = from + (to - from) * p;
				t.localPosition = v;
			});
		}

		public static Tweener DOScale(this Transform t, float to, float duration)
		{
			var from = Vector3.one;
			return DOTween.To(t, duration, () => from = t.localScale, p => t.localScale = from + (new Vector3(to, to, to) - from) * p);
		}

		public static Tweener DOShakePosition(this Transform t, float duration, float strength = 1, int vibrato = 10,
			float randomness = 90, bool snapping = false, bool fadeOut = true)
		{
			var from = Vector3.zero;
			// Follows a fixed sine and cosine path and ignores randomness, snapping and fadeOut,
			// always fading. DOTween instead shakes in random directions and honours those
			// arguments.
			return DOTween.To(t, duration, () => from = t.localPosition, p =>
			{
				var a = p * vibrato * 2 * Math.PI;
				var s = strength * (1 - p);
				t.localPosition = from + new Vector3((float)Math.Sin(a) * s, (float)Math.Cos(a * 1.3) * s, 0);
			}).SetEase(Ease.Linear);
		}
	}
}
