using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// The start's hand and eye on the UI, for its commands and the tests (the engine has no such class).
/// An object is visible when it is active in the hierarchy, not scaled to zero, and every enabled CanvasGroup on it
/// or its parents has alpha above 0. It is clickable when visible, every such CanvasGroup is
/// interactable and blocks raycasts, and every Selectable on it is enabled and interactable.
/// The commands act on the first clickable object of the name in scene order (roots, then
/// children depth first in sibling order) and return null on success, else an error text.
/// </summary>
public static class UiDriver
{
    /// <summary>
    /// Sends a click to every enabled IPointerClickHandler on the object (Button,
    /// EventTrigger, the project's own handlers), as the engine's event system does.
    /// </summary>
    public static string Click(string name)
    {
        var target = Find(name, "clickable object", go => Handlers(go).Any(), out var error);
        if (target == null)
        {
            return error;
        }
        var eventData = new PointerEventData(EventSystem.current);
        foreach (var handler in Handlers(target).ToArray())
        {
            handler.OnPointerClick(eventData);
        }
        return null;
    }

    /// <summary>
    /// Types the text into the input field, then ends the edit.
    /// </summary>
    public static string Type(string name, string text)
    {
        var field = Find<TMP_InputField>(name, "input field", out var error);
        if (field == null)
        {
            return error;
        }
        field.text = text;
        field.onEndEdit.Invoke(text);
        return null;
    }

    public static string Toggle(string name, bool on)
    {
        var toggle = Find<UnityEngine.UI.Toggle>(name, "toggle", out var error);
        if (toggle == null)
        {
            return error;
        }
        toggle.isOn = on;
        return null;
    }

    public static string Slide(string name, float value)
    {
        var slider = Find<Slider>(name, "slider", out var error);
        if (slider == null)
        {
            return error;
        }
        slider.value = value;
        return null;
    }

    /// <summary>
    /// One line per visible object that matters under every Canvas root, indented two spaces
    /// per listed ancestor. World-space TextMeshPro texts are not listed here.
    /// </summary>
    public static string Screen()
    {
        var text = new StringBuilder();
        foreach (var root in Roots().Where(root => root.GetComponent<Canvas>() != null))
        {
            Describe(root, 0, text);
        }
        return text.ToString();
    }

    private static void Describe(Transform transform, int depth, StringBuilder text)
    {
        if (!transform.gameObject.activeSelf || transform.localScale.x == 0 || transform.localScale.y == 0
            || transform.GetComponents<CanvasGroup>().Any(group => group.enabled && group.alpha <= 0f))
        {
            return;
        }
        var lines = Lines(transform.gameObject).ToList();
        foreach (var line in lines)
        {
            text.Append(' ', depth * 2).AppendLine(line);
        }
        for (var i = 0; i < transform.childCount; i++)
        {
            Describe(transform.GetChild(i), lines.Count > 0 ? depth + 1 : depth, text);
        }
    }

    private static IEnumerable<string> Lines(GameObject go)
    {
        var name = go.name;
        foreach (var component in go.GetComponents<Component>())
        {
            // A disabled graphic is not drawn.
            if (component is Graphic graphic && !graphic.enabled)
            {
                continue;
            }
            switch (component)
            {
                case TextMeshProUGUI tmp when !string.IsNullOrEmpty(tmp.text):
                    yield return $"text {name}: {Quote(tmp.text)}";
                    break;
                case Button _:
                    yield return $"button {name} ({(Clickable(go) ? "pressable" : "disabled")})";
                    break;
                case UnityEngine.UI.Toggle toggle:
                    yield return $"toggle {name} {(toggle.isOn ? "on" : "off")}";
                    break;
                case Slider slider:
                    yield return $"slider {name} {Number(slider.value)}";
                    break;
                case TMP_InputField input:
                    yield return $"input {name}: {Quote(input.text)}";
                    break;
                case Image image when image.sprite != null || image.type == Image.Type.Filled:
                    yield return $"image {name}"
                        + (image.sprite != null ? " sprite=" + image.sprite.name : "")
                        + (image.type == Image.Type.Filled ? " fill=" + Number(image.fillAmount) : "");
                    break;
            }
        }
    }

    private static T Find<T>(string name, string kind, out string error) where T : Component
    {
        var go = Find(name, kind, candidate => candidate.GetComponent<T>() != null, out error);
        return go == null ? null : go.GetComponent<T>();
    }

    private static GameObject Find(string name, string kind, Func<GameObject, bool> fits, out string error)
    {
        string reason = null;
        foreach (var transform in Roots().SelectMany(Walk))
        {
            var go = transform.gameObject;
            if (go.name != name || !fits(go))
            {
                continue;
            }
            if (Clickable(go))
            {
                error = null;
                return go;
            }
            reason = reason ?? (Visible(go) ? "not interactable" : "hidden");
        }
        error = reason == null ? $"no {kind} named {name}" : $"{name} is {reason}";
        return null;
    }

    private static IEnumerable<IPointerClickHandler> Handlers(GameObject go)
    {
        return go.GetComponents<Component>()
            .Where(component => !(component is Behaviour behaviour) || behaviour.enabled)
            .OfType<IPointerClickHandler>();
    }

    private static bool Visible(GameObject go)
    {
        var scale = go.transform.lossyScale;
        return go.activeInHierarchy && scale.x != 0 && scale.y != 0 && Groups(go).All(group => group.alpha > 0f);
    }

    private static bool Clickable(GameObject go)
    {
        return Visible(go)
            && Groups(go).All(group => group.interactable && group.blocksRaycasts)
            && go.GetComponents<Selectable>().All(selectable => selectable.enabled && selectable.interactable);
    }

    private static IEnumerable<CanvasGroup> Groups(GameObject go)
    {
        for (var transform = go.transform; transform != null; transform = transform.parent)
        {
            foreach (var group in transform.GetComponents<CanvasGroup>())
            {
                if (group.enabled)
                {
                    yield return group;
                }
            }
        }
    }

    // Scene roots in the order FindObjectsOfType returns them (creation order).
    private static IEnumerable<Transform> Roots()
    {
        return UnityEngine.Object.FindObjectsOfType<Transform>(true).Where(transform => transform.parent == null);
    }

    private static IEnumerable<Transform> Walk(Transform transform)
    {
        yield return transform;
        for (var i = 0; i < transform.childCount; i++)
        {
            foreach (var child in Walk(transform.GetChild(i)))
            {
                yield return child;
            }
        }
    }

    private static string Quote(string text)
    {
        return "\"" + text.Replace("\n", "\\n") + "\"";
    }

    private static string Number(float value)
    {
        return value.ToString("0.00", CultureInfo.InvariantCulture);
    }
}
