// Plain stand-in for the Unity engine (UnityEngine.UI): UI components that only hold values and events.
using UnityEngine.Events;

namespace UnityEngine.UI;

public class Graphic : Behaviour
{
    public Color color { get; set; } = Color.white;
}

public class Text : Graphic
{
    /// <summary>
    /// Setting null stores null in this stub, unlike Unity, whose Text turns a null text into an
    /// empty string.
    /// </summary>
    public string text { get; set; } = "";
}

public class Image : Graphic
{
    float fill = 1f;
    public Sprite sprite { get; set; }
    public float fillAmount { get => fill; set => fill = Mathf.Clamp01(value); }
}

public class RawImage : Graphic
{
    public Texture texture { get; set; }
}

public class Button : Behaviour
{
    public bool interactable { get; set; } = true;
    public UnityEvent onClick { get; set; } = new UnityEvent();
}

public class InputField : Behaviour
{
    public string text { get; set; } = "";
}

// value stays between minValue and maxValue; onValueChanged fires when it changes.
public class Slider : Behaviour
{
    float min, max = 1f, current;

    public UnityEvent<float> onValueChanged { get; set; } = new UnityEvent<float>();
    public float minValue { get => min; set { min = value; this.value = current; } }
    public float maxValue { get => max; set { max = value; this.value = current; } }
    public float value
    {
        get => current;
        set
        {
            float v = Mathf.Clamp(value, min, max);
            if (v == current) return;
            current = v;
            onValueChanged.Invoke(v);
        }
    }
}
