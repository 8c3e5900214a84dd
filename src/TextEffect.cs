using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// A floating text that TextPool shows for about a second and takes back through StopEffect.
/// </summary>
public class TextEffect : MonoBehaviour
{
    public event Action<TextEffect> StopEffect;
    /// <summary>
    /// Set on the prefab.
    /// </summary>
    public TextMesh textMesh;

    public void SetText(string text, Color color, Vector3 position)
    {
        textMesh.text = text;
        textMesh.color = color;
        transform.position = position;
    }

    /// <summary>
    /// Shows the object first, because a hidden one cannot run the coroutine.
    /// </summary>
    public void ShowWaitClose()
    {
        gameObject.SetActive(true);
        StartCoroutine(WaitClose());
    }

    private IEnumerator WaitClose()
    {
        yield return new WaitForSeconds(1f);

        gameObject.SetActive(false);

        if (StopEffect != null)
        {
            StopEffect(this);
        }
    }
}
