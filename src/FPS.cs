/*
 * Samples the frame rate every 0.1 seconds in a coroutine and draws it, rounded, as black text
 * over a gray box at the screen's top-left corner.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
public class FPS : MonoBehaviour
{
    float count;

    IEnumerator Start()
    {
        GUI.depth = 2;
        while (true)
        {
            // unscaledDeltaTime ignores timeScale, so 0.016 s gives 62.5, drawn as 62.
            count = 1f / Time.unscaledDeltaTime;
            yield return new WaitForSeconds(0.1f);
        }
    }

    void OnGUI()
    {
        Rect position = new Rect(5, 5, 85, 25);
        string text = string.Format("FPS: {0}", (Mathf.Round(count)));
        Texture texture = Texture2D.linearGrayTexture;
        GUI.DrawTexture(position, texture);
        GUI.color = Color.black;
        GUI.skin.label.fontSize = 18;
        GUI.Label(position, text);
    }
}
