// Stand-in for DOTween: tweens run on the stand-in engine's frames with their ease, on unscaled time
// when SetUpdate(true), and call OnComplete once when they end; not the real plug-in.
using System;
using UnityEngine;

namespace DG.Tweening
{
	public enum Ease { Linear, InCubic }

	public delegate void TweenCallback();

	public class TweenParams
	{
		internal Ease ease;
		internal bool isIndependentUpdate;
		internal TweenCallback onComplete;

		public TweenParams SetEase(Ease ease)
		{
			this.ease = ease;
			return this;
		}

		public TweenParams SetUpdate(bool isIndependentUpdate)
		{
			this.isIndependentUpdate = isIndependentUpdate;
			return this;
		}

		public TweenParams OnComplete(TweenCallback action)
		{
			onComplete = action;
			return this;
		}
	}

	public class Tweener
	{
		readonly Action<float> apply;
		readonly float duration;
		float elapsed;
		/// <summary>
		/// Without SetAs, or SetEase on the given params, a tween here runs linearly, Ease's first
		/// value; DOTween's own default ease is OutQuad.
		/// </summary>
		TweenParams settings = new TweenParams();

		internal Tweener(Action<float> apply, float duration)
		{
			this.apply = apply;
			this.duration = duration;
			Engine.AddStep(Step);
		}

		public Tweener SetAs(TweenParams tweenParams)
		{
			settings = tweenParams;
			return this;
		}

		bool Step()
		{
			elapsed += settings.isIndependentUpdate ? Time.unscaledDeltaTime : Time.deltaTime;
			var t = duration <= 0 ? 1 : Math.Min(1, elapsed / duration);
			apply(settings.ease == Ease.InCubic ? t * t * t : t);
			if (t < 1)
				return true;
			settings.onComplete?.Invoke();
			return false;
		}
	}

	public static class ShortcutExtensions
	{
		public static Tweener DOScale(this Transform target, float endValue, float duration)
		{
			var start = target.localScale;
			var end = Vector3.one * endValue;
			return new Tweener(t => target.localScale = start + (end - start) * t, duration);
		}
	}
}
