/*
 * Text element that takes a string and exposes its Unity gameObject and transform.
 */
using UnityEngine;


public interface ILocalisedText
{
    void SetText(string text);
    GameObject gameObject { get; }
    Transform transform { get; }
}
