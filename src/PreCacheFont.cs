/*
 * On Awake, if a font is set, a coroutine asks that font to put each listed character into its
 * texture, at the entry's size and style. This is done one character per frame. PreCacheFontData
 * is one inspector entry: a string of characters plus a size and style.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class PreCacheFontData {
    public string chars = string.Empty;
    public int size;
    public FontStyle style;
}

public class PreCacheFont : MonoBehaviour {
    public Font font;
    public PreCacheFontData[] data;

    void Awake()
    {
        if (font != null) {
            StartCoroutine(PrecacheFontGlyphs(font, data));
        }
    }

    IEnumerator PrecacheFontGlyphs(Font theFont, PreCacheFontData[] data)
    {
        for (int i = 0; i < data.Length; i++) {
            for (int j = 0; j < data[i].chars.Length; j++) {
                theFont.RequestCharactersInTexture(data[i].chars[j].ToString(), data[i].size, data[i].style);
                // Yielding after each character spreads texture rebuilds over many frames instead
                // of one spike.
                yield return null;
            }
        }
    }
}
