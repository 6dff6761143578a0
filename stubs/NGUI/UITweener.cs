// Stand-in for NGUI's tweens: while enabled, a tween moves its value from `from` to `to` (or back)
// over `duration` seconds of real time (they run while the game is paused), then disables itself. TweenAlpha moves the alpha of the
// widget (else the panel) on its object, TweenPosition the local position, TweenScale the local
// scale, TweenWidth and TweenHeight the widget's size.
using System;
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
	public float duration = 1f;
	[NonSerialized] float factor;
	[NonSerialized] bool forward = true;

	void Update ()
	{
		factor = Mathf.Clamp01(factor + (forward ? 1f : -1f) * (duration > 0f ? Engine.unscaledDeltaTime / duration : 1f));
		Sample(factor);
		if (forward ? factor >= 1f : factor <= 0f) enabled = false;
	}

	public void Play () { Play(true); }
	public void Play (bool playForward)
	{
		forward = playForward;
		enabled = true;
	}
	public void PlayForward () { Play(true); }
	public void PlayReverse () { Play(false); }
	public void ResetToBeginning ()
	{
		factor = forward ? 0f : 1f;
		Sample(factor);
	}

	protected abstract void Sample (float f);
}

public class TweenAlpha : UITweener
{
	public float from = 1f, to = 1f;

	protected override void Sample (float f)
	{
		UIWidget widget = (UIWidget)GetComponent(typeof(UIWidget));
		if (widget != null) widget.alpha = Mathf.Lerp(from, to, f);
		else ((UIPanel)GetComponent(typeof(UIPanel))).alpha = Mathf.Lerp(from, to, f);
	}
}

public class TweenPosition : UITweener
{
	public Vector3 from, to;

	protected override void Sample (float f) { transform.localPosition = Vector3.Lerp(from, to, f); }
}

public class TweenScale : UITweener
{
	public Vector3 from = Vector3.one, to = Vector3.one;

	protected override void Sample (float f) { transform.localScale = Vector3.Lerp(from, to, f); }
}

public class TweenWidth : UITweener
{
	public int from = 100, to = 100;

	protected override void Sample (float f) { ((UIWidget)GetComponent(typeof(UIWidget))).width = Mathf.RoundToInt(Mathf.Lerp(from, to, f)); }
}

public class TweenHeight : UITweener
{
	public int from = 100, to = 100;

	protected override void Sample (float f) { ((UIWidget)GetComponent(typeof(UIWidget))).height = Mathf.RoundToInt(Mathf.Lerp(from, to, f)); }
}
