// Stand-in for the NGUI UI kit: labels, sprites, buttons, the current touch and the position and
// rotation tweens, with the members the scripts call and what the host sets as the kit's inspector
// would.
using System;
using UnityEngine;

public class UILabel : MonoBehaviour
{
    public string text = "";
}

public class UISprite : MonoBehaviour
{
    public float fillAmount = 1;
    public Color color = Color.white;
}

public class UIButton : MonoBehaviour
{
    public Color defaultColor = Color.white;
}

public class UICamera : MonoBehaviour
{
    public class MouseOrTouch
    {
        public Vector2 delta;
    }

    // The host sets the touch's delta.
    public static MouseOrTouch currentTouch = new MouseOrTouch();
}

// Runs from its start to its end over duration on scaled time while enabled; when a Once tween
// ends it disables itself and sends finishMethod to finishTarget.
public abstract class UITweener : MonoBehaviour
{
    public enum Style { Once, Loop, PingPong }

    public Style style;
    public float duration = 1;
    public GameObject finishTarget;
    public string finishMethod;
    [NonSerialized] float _factor;
    [NonSerialized] int _direction = 1;

    public void PlayForward()
    {
        _direction = 1;
        enabled = true;
    }

    public void ResetToBeginning()
    {
        _factor = 0;
        sample(0);
    }

    void Update()
    {
        _factor += _direction * Time.deltaTime / Math.Max(duration, 0.0001f);
        if (style == Style.Loop && _factor > 1) _factor -= 1;
        if (style == Style.PingPong && (_factor > 1 || _factor < 0))
        {
            _factor = _factor > 1 ? 2 - _factor : -_factor;
            _direction = -_direction;
        }
        sample(Mathf.Clamp01(_factor));
        if (style == Style.Once && _factor >= 1)
        {
            enabled = false;
            if (finishTarget != null) finishTarget.SendMessage(finishMethod);
        }
    }

    protected abstract void sample(float factor);
}

public class TweenPosition : UITweener
{
    public Vector3 from, to;

    protected override void sample(float factor) => transform.localPosition = Vector3.Lerp(from, to, factor);
}

public class TweenRotation : UITweener
{
    public Vector3 from, to;

    protected override void sample(float factor) => transform.localEulerAngles = Vector3.Lerp(from, to, factor);
}
