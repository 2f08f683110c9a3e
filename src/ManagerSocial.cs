/*
 * Shares a screenshot of the game-over screen, with a localized score message, through an Android
 * share intent. Each public method starts a coroutine on GameScene1.instance, so that scene must
 * be loaded. The coroutine hides the button and the game-over container, then waits for the frame
 * to render without them. It copies the screen into a texture, shows the UI again and hands the
 * texture to the share intent. The two coroutines differ only in the last tag ("face" or "twi").
 */
using UnityEngine;
using System.Collections;
using SmartLocalization;

class ManagerSocial
{
    public static ManagerSocial instance = null;
    public ManagerSocial() { instance = this; }

    public void shareFacebook()
    {
        GameScene1.instance.StartCoroutine(_shareFacebook());
    }

    IEnumerator _shareFacebook()
    {
        GameScene1.instance.hideButton.SetActive(false);
        GameScene1.instance.gameOverContainer.SetActive(false);
        // ReadPixels must run after rendering finishes, and the hidden UI only leaves the image
        // once a frame has been drawn without it.
        yield return new WaitForEndOfFrame();

        int _width = Screen.width;
        int _height = Screen.height;
        // RGB24 with no mipmaps, sized to the full screen, matching the ReadPixels rectangle.
        Texture2D _tex = new Texture2D(_width, _height, TextureFormat.RGB24, false);
        _tex.ReadPixels(new Rect(0, 0, _width, _height), 0, 0);
        _tex.Apply();

        GameScene1.instance.hideButton.SetActive(true);
        GameScene1.instance.gameOverContainer.SetActive(true);

        // "%i" in the localized text is replaced by the score; with a score of 42, "%i points"
        // becomes "42 points".
        string _message = LanguageManager.Instance.GetTextValue("SHARE_POST_TXT").Replace("%i", "" + GameScene1.instance.score);
        AndroidSocialGate.StartShareIntent("Stack Heroes", _message, _tex, "face");
        // The texture is destroyed right after the share call returns.
        Object.Destroy(_tex);
    }

    public void shareTwitter()
    {
        GameScene1.instance.StartCoroutine(_shareTwitter());
    }

    IEnumerator _shareTwitter()
    {
        GameScene1.instance.hideButton.SetActive(false);
        GameScene1.instance.gameOverContainer.SetActive(false);
        yield return new WaitForEndOfFrame();

        int _width = Screen.width;
        int _height = Screen.height;
        Texture2D _tex = new Texture2D(_width, _height, TextureFormat.RGB24, false);
        _tex.ReadPixels(new Rect(0, 0, _width, _height), 0, 0);
        _tex.Apply();

        GameScene1.instance.hideButton.SetActive(true);
        GameScene1.instance.gameOverContainer.SetActive(true);

        string _message = LanguageManager.Instance.GetTextValue("SHARE_POST_TXT").Replace("%i", "" + GameScene1.instance.score);
        AndroidSocialGate.StartShareIntent("Stack Heroes", _message, _tex, "twi");
        Object.Destroy(_tex);
    }
}
