// Stand-in for DOTween (DG.Tweening): tweens and sequences that run over the engine stand-in's
// game time, with a linear ease; each tween takes its start value when it starts.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
	public delegate void TweenCallback();

	public enum Ease { Linear }

	public enum LogBehaviour { Default, Verbose, ErrorsOnly }

	public class Tween
	{
		internal object m_id;
		internal int m_loops = 1;
		internal int m_loop;
		internal float m_time;
		internal bool m_paused;
		internal bool m_killed;
		internal bool m_nested;
		internal TweenCallback m_onComplete;

		internal virtual float duration
		{
			get { return 0f; }
		}

		// sets the animated values for a time within one loop
		internal virtual void apply(float a_time)
		{
		}

		// true when the last loop has ended
		internal bool advance(float a_deltaTime)
		{
			m_time += a_deltaTime;
			while (m_time >= duration) {
				apply(duration);
				if ((m_loops >= 0 && m_loop + 1 >= m_loops) || duration <= 0f) {
					return m_loops >= 0;
				}
				m_time -= duration;
				m_loop++;
			}
			apply(m_time);
			return false;
		}
	}

	public class Tweener : Tween
	{
		private float m_duration;
		private Func<Action<float>> m_start;
		private Action<float> m_set;

		internal Tweener(float a_duration, Func<Action<float>> a_start)
		{
			m_duration = a_duration;
			m_start = a_start;
		}

		internal override float duration
		{
			get { return m_duration; }
		}

		internal override void apply(float a_time)
		{
			if (m_set == null) {
				m_set = m_start();
			}
			m_set(m_duration > 0f ? a_time / m_duration : 1f);
		}
	}

	public class Sequence : Tween
	{
		private List<KeyValuePair<float, Tween>> m_items = new List<KeyValuePair<float, Tween>>();
		private float m_duration;

		internal override float duration
		{
			get { return m_duration; }
		}

		internal override void apply(float a_time)
		{
			foreach (KeyValuePair<float, Tween> item in m_items) {
				if (a_time >= item.Key && !item.Value.m_killed) {
					item.Value.apply(Math.Min(a_time - item.Key, item.Value.duration));
				}
			}
		}

		public Sequence Append(Tween a_tween)
		{
			return Insert(m_duration, a_tween);
		}

		public Sequence Insert(float a_at, Tween a_tween)
		{
			a_tween.m_nested = true;
			m_items.Add(new KeyValuePair<float, Tween>(a_at, a_tween));
			m_duration = Math.Max(m_duration, a_at + a_tween.duration);
			return this;
		}

		public Sequence AppendInterval(float a_interval)
		{
			m_duration += a_interval;
			return this;
		}
	}

	public static class TweenSettingsExtensions
	{
		public static T SetId<T>(this T a_tween, object a_id) where T : Tween
		{
			a_tween.m_id = a_id;
			return a_tween;
		}

		public static T SetLoops<T>(this T a_tween, int a_loops) where T : Tween
		{
			a_tween.m_loops = a_loops;
			return a_tween;
		}

		public static T OnComplete<T>(this T a_tween, TweenCallback a_action) where T : Tween
		{
			a_tween.m_onComplete = a_action;
			return a_tween;
		}
	}

	public static class DOTween
	{
		private static List<Tween> m_tweens = new List<Tween>();

		/// <summary>
		/// DOTween's own default ease is OutQuad; this stub has only Linear.
		/// </summary>
		public static Ease defaultEaseType = Ease.Linear;

		/// <summary>
		/// Does nothing here; DOTween's Init applies the recycling, safe-mode and logging choices.
		/// </summary>
		public static void Init(bool? a_recycleAllByDefault = null, bool? a_useSafeMode = null, LogBehaviour? a_logBehaviour = null)
		{
		}

		public static Sequence Sequence()
		{
			return add(new Sequence());
		}

		public static Tweener To(Func<float> a_getter, Action<float> a_setter, float a_endValue, float a_duration)
		{
			return add(new Tweener(a_duration, () => {
				float start = a_getter();
				return p => a_setter(start + (a_endValue - start) * p);
			}));
		}

		internal static Tweener to(Func<Vector3> a_getter, Action<Vector3> a_setter, Vector3 a_endValue, float a_duration)
		{
			return add(new Tweener(a_duration, () => {
				Vector3 start = a_getter();
				return p => a_setter(new Vector3(start.x + (a_endValue.x - start.x) * p, start.y + (a_endValue.y - start.y) * p, start.z + (a_endValue.z - start.z) * p));
			}));
		}

		private static T add<T>(T a_tween) where T : Tween
		{
			m_tweens.Add(a_tween);
			return a_tween;
		}

		private static int each(object a_id, Action<Tween> a_action)
		{
			int count = 0;
			foreach (Tween tween in m_tweens) {
				if (!tween.m_killed && (a_id == null || Equals(tween.m_id, a_id))) {
					a_action(tween);
					count++;
				}
			}
			return count;
		}

		/// <summary>
		/// a_complete is ignored here: the tween just stops, while DOTween with true first sends it
		/// to its end and fires OnComplete; KillAll below does the same.
		/// </summary>
		public static int Kill(object a_id, bool a_complete = false)
		{
			return each(a_id, t => t.m_killed = true);
		}

		public static int KillAll(bool a_complete = false)
		{
			return each(null, t => t.m_killed = true);
		}

		public static int Pause(object a_id)
		{
			return each(a_id, t => t.m_paused = true);
		}

		public static int Play(object a_id)
		{
			return each(a_id, t => t.m_paused = false);
		}

		// called once a frame by the engine stand-in
		internal static void update(float a_deltaTime)
		{
			foreach (Tween tween in m_tweens.ToArray()) {
				// A nested tween is dropped at once and its own OnComplete never fires, while
				// DOTween calls a nested tween's callback when its sequence plays it through.
				if (tween.m_killed || tween.m_nested) {
					m_tweens.Remove(tween);
				} else if (!tween.m_paused && tween.advance(a_deltaTime)) {
					m_tweens.Remove(tween);
					if (tween.m_onComplete != null) {
						tween.m_onComplete();
					}
				}
			}
		}
	}

	public static class ShortcutExtensions
	{
		/// <summary>
		/// a_snapping is ignored in this and the other shortcuts; DOTween rounds to whole values
		/// when it is true.
		/// </summary>
		public static Tweener DOLocalMoveX(this Transform a_target, float a_endValue, float a_duration, bool a_snapping = false)
		{
			return DOTween.To(() => a_target.localPosition.x, x => a_target.localPosition = new Vector3(x, a_target.localPosition.y, a_target.localPosition.z), a_endValue, a_duration);
		}

		public static Tweener DOLocalMoveY(this Transform a_target, float a_endValue, float a_duration, bool a_snapping = false)
		{
			return DOTween.To(() => a_target.localPosition.y, y => a_target.localPosition = new Vector3(a_target.localPosition.x, y, a_target.localPosition.z), a_endValue, a_duration);
		}

		public static Tweener DOScale(this Transform a_target, Vector3 a_endValue, float a_duration)
		{
			return DOTween.to(() => a_target.localScale, v => a_target.localScale = v, a_endValue, a_duration);
		}

		public static Tweener DOScale(this Transform a_target, float a_endValue, float a_duration)
		{
			return a_target.DOScale(new Vector3(a_endValue, a_endValue, a_endValue), a_duration);
		}

		public static Tweener DOSizeDelta(this RectTransform a_target, Vector2 a_endValue, float a_duration, bool a_snapping = false)
		{
			return DOTween.to(() => new Vector3(a_target.sizeDelta.x, a_target.sizeDelta.y), v => a_target.sizeDelta = new Vector2(v.x, v.y), new Vector3(a_endValue.x, a_endValue.y), a_duration);
		}

		public static Tweener DOOrthoSize(this Camera a_target, float a_endValue, float a_duration)
		{
			return DOTween.To(() => a_target.orthographicSize, x => a_target.orthographicSize = x, a_endValue, a_duration);
		}

		public static Tweener DOFloat(this Material a_target, float a_endValue, string a_property, float a_duration)
		{
			return DOTween.To(() => a_target.GetFloat(a_property), x => a_target.SetFloat(a_property, x), a_endValue, a_duration);
		}

		public static Tweener DOFade(this SpriteRenderer a_target, float a_endValue, float a_duration)
		{
			return DOTween.To(() => a_target.color.a, x => a_target.color = new Color(a_target.color.r, a_target.color.g, a_target.color.b, x), a_endValue, a_duration);
		}

		public static Tweener DOFade(this Graphic a_target, float a_endValue, float a_duration)
		{
			return DOTween.To(() => a_target.color.a, x => a_target.color = new Color(a_target.color.r, a_target.color.g, a_target.color.b, x), a_endValue, a_duration);
		}
	}
}
