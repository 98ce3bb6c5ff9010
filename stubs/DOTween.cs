// Stand-in for DOTween (DG.Tweening): the tweens the game starts, every one run linear in Engine.Step's frames.
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening {

	public enum Ease { InOutElastic }

	public delegate void TweenCallback ();

	public class Tween {
		internal object target;
		internal float duration, elapsed;
		internal int loops = 1;
		internal bool paused;
		internal Ease ease;
		internal System.Action<float> apply;
		internal TweenCallback onComplete;
	}

	public class Sequence : Tween { }

	public static class DOTween {
		static List<Tween> tweens = new List<Tween> ();

		internal static Tween To (object target, float duration, System.Action<float> apply){
			var tween = new Tween { target = target, duration = duration, apply = apply };
			tweens.Add (tween);
			return tween;
		}

		internal static void Update (float dt){
			foreach (Tween tween in tweens.ToArray ()){
				if (tween.paused || !tweens.Contains (tween)) continue;
				tween.elapsed += dt;
				// Each loop restarts from the start value.
				while (tween.loops > 1 && tween.duration > 0f && tween.elapsed >= tween.duration){
					tween.loops--;
					tween.elapsed -= tween.duration;
				}
				if (tween.elapsed >= tween.duration) Complete (tween);
				else tween.apply (tween.elapsed / tween.duration);
			}
		}

		static void Complete (Tween tween){
			tweens.Remove (tween);
			tween.apply (1f);
			if (tween.onComplete != null) tween.onComplete ();
		}

		/// <summary>
		/// A live tween, playing or paused, on that target.
		/// </summary>
		public static bool IsTweening (object target){
			return tweens.Exists (tween => tween.target == target);
		}

		public static void PauseAll (){ tweens.ForEach (tween => tween.paused = true); }
		public static void PlayAll (){ tweens.ForEach (tween => tween.paused = false); }
		public static void KillAll (){ tweens.Clear (); }
		public static int Kill (object target){ return tweens.RemoveAll (tween => tween.target == target); }

		public static void CompleteAll (){
			foreach (Tween tween in tweens.ToArray ())
				if (tweens.Contains (tween)) Complete (tween);
		}
	}

	public static class ShortcutExtensions {
		public static Tween DOFade (this SpriteRenderer sprite, float to, float duration){
			float from = sprite.color.a;
			return DOTween.To (sprite, duration, k => {
				Color c = sprite.color;
				c.a = from + (to - from) * k;
				sprite.color = c;
			});
		}

		public static Tween DOMove (this Transform tf, Vector3 to, float duration){
			Vector3 from = tf.position;
			return DOTween.To (tf, duration, k => tf.position = Vector3.Lerp (from, to, k));
		}

		public static Tween DOLocalMoveX (this Transform tf, float to, float duration){
			Vector3 from = tf.localPosition;
			return DOTween.To (tf, duration, k => tf.localPosition = new Vector3 (from.x + (to - from.x) * k, tf.localPosition.y, tf.localPosition.z));
		}

		public static Tween DOLocalMoveY (this Transform tf, float to, float duration){
			Vector3 from = tf.localPosition;
			return DOTween.To (tf, duration, k => tf.localPosition = new Vector3 (tf.localPosition.x, from.y + (to - from.y) * k, tf.localPosition.z));
		}

		public static Tween DOScale (this Transform tf, Vector3 to, float duration){
			Vector3 from = tf.localScale;
			return DOTween.To (tf, duration, k => tf.localScale = Vector3.Lerp (from, to, k));
		}

		/// <summary>
		/// Random jitter of up to strength, fading out, ending at the start scale.
		/// </summary>
		public static Tween DOShakeScale (this Transform tf, float duration, float strength, int vibrato, float randomness){
			// Vibrato and randomness are ignored here, while DOTween uses them to set how often
			// and how widely the scale shakes.
			Vector3 from = tf.localScale;
			return DOTween.To (tf, duration, k => tf.localScale = from + Vector3.one * (Random.Range (-strength, strength) * (1f - k)));
		}

		/// <summary>
		/// The ease is stored but nothing reads it, unlike DOTween, which shapes each tween's
		/// progress by its ease.
		/// </summary>
		public static T SetEase<T> (this T tween, Ease ease) where T : Tween {
			tween.ease = ease;
			return tween;
		}

		public static T SetLoops<T> (this T tween, int loops) where T : Tween {
			tween.loops = loops;
			return tween;
		}

		public static T OnComplete<T> (this T tween, TweenCallback action) where T : Tween {
			tween.onComplete = action;
			return tween;
		}
	}
}
