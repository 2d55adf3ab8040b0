/*
 * Plays the cutscene chosen by SceneManager.CutSceneIndex one page at a time. Each page
 * cross-fades the image through material blending, swaps the caption at mid-fade, switches music
 * and voice-over, and then waits for Next, Prev, Skip, Return or an automatic turn. When the pages
 * run out or Skip is pressed, the scene is recorded as seen and the next scene loads. Credits
 * scenes instead start menu music and hand over to the Credits object.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class CutSceneHandler : MonoBehaviour
{
    public Image Image;
    public Text Label;

    public Material ImageMaterial;

    /// <summary>
    /// Turns the remember effect on or off, showing or hiding every remember sprite with it.
    /// </summary>
    public bool Remember
    {
        get { return remeber; }
        set
        {
            remeber = value;
            foreach (var sprite in rememberSprites)
            {
                sprite.gameObject.SetActive(value);
            }
        }
    }

    private int currentPage;
    private bool skipped;
    /// <summary>
    /// Set by any page or skip action and by the Return key; WaitForClick returns once it is true,
    /// and while it stays true further actions change no page.
    /// </summary>
    private bool clicked;
    public Button SkipButton;
    public Button PrevButton;
    public Button NextButton;

    private CutScene currentScene;
    private AudioSourceComp CurrentMusic;
    private AudioSourceComp CurrentVoiceOver;
    /// <summary>
    /// True at start and after Next, false after Prev; only when it is true can a page with
    /// voice-over schedule an automatic turn.
    /// </summary>
    private bool eligibleForAutoTurn;
    public GameObject Credits;
    public bool remeber;
    public RawImage[] rememberSprites;
    public Material RememberMaterial;

    /// <summary>
    /// Lazily created 1x1 Alpha8 texture used to blank both image slots, so the first ChangeImage
    /// fades in from nothing.
    /// </summary>
    private Texture2D EmptyTexture
    {
        get
        {
            if (emptyTexture == null)
            {
                emptyTexture = new Texture2D(1, 1, TextureFormat.Alpha8, false);
                emptyTexture.SetPixel(1, 1, Color.clear);
                emptyTexture.Apply();
            }
            return emptyTexture;
        }
    }

    private Texture2D emptyTexture;

    public void Start()
    {
        currentScene = Cutscenes.Instance.Scenes[SceneManager.CutSceneIndex];
        // Credits scenes skip the page flow entirely: this object is deactivated, so
        // SceneCoroutine never starts.
        if (currentScene.Credits)
        {
            StopMusic();
            CurrentMusic = AudioManager.Assets_Sounds_Music_Menu_BrisaBex_MenuMusic_wav.Play();
            CurrentMusic.Play(0.25f, 0.7f);
            Credits.SetActive(true);
            gameObject.SetActive(false);
            return;
        }

        // Copies the material so texture and blend changes stay on this instance instead of the
        // shared asset.
        ImageMaterial = new Material(ImageMaterial);
        Image.material = ImageMaterial;

        ImageMaterial.SetTexture("_MainTex1", EmptyTexture);
        ImageMaterial.SetTexture("_Texture2", EmptyTexture);

        Label.text = string.Empty;
        currentPage = 0;
        skipped = false;
        SkipButton.gameObject.SetActive(false);
        eligibleForAutoTurn = true;
        // StartCoroutine runs the coroutine synchronously up to its first yield, inside the first
        // ChangeImage, before the font sizing below runs.
        StartCoroutine(SceneCoroutine(SceneManager.CutSceneIndex));
        var canvas = GetComponentInParent<Canvas>();
        // Finds one font size for all pages: each description is laid out with best fit, the size
        // is divided by the canvas scale factor, and the smallest is kept. For example, best-fit
        // 48 and 36 at scale 1.5 give 32 and 24, so 24 is used. Best fit is then turned off so
        // captions keep one size; 100 is the ceiling.
        var minFontSize = 100;
        foreach (var sceneElement in currentScene.Elements)
        {
            Label.text = sceneElement.Description.Value;
            Label.Rebuild(CanvasUpdate.PreRender);
            var fontSize = Mathf.FloorToInt(Label.cachedTextGenerator.fontSizeUsedForBestFit / canvas.scaleFactor);
            if (fontSize < minFontSize)
            {
                minFontSize = fontSize;
            }
        }
        Label.text = string.Empty;
        Label.resizeTextForBestFit = false;
        Label.fontSize = minFontSize;
    }

    private IEnumerator SceneCoroutine(int sceneID)
    {
        currentScene = Cutscenes.Instance.Scenes[sceneID];
        // Ends after the last page or a skip; Prev can move currentPage back, but PrevButton is
        // only interactable past page 0.
        while (currentScene.Elements.Count > currentPage && !skipped)
        {
            var page = currentScene.Elements[currentPage];
            PrevButton.interactable = currentPage > 0;
            PlayMusic(page);
            if (eligibleForAutoTurn && page.VoiceOver.Enabled)
            {
                // Schedules a turn one second after the voice-over ends; WaitForClick cancels it
                // under the "AutoNext" key once the page is left.
                CoroutineHandler.Invoke(OnNextButton, page.VoiceOver.Length + 1f, "AutoNext");
            }
            StopVoice();
            yield return StartCoroutine(ChangeImage(page));
            PlayVoice(page);
            // Reset only after the fade, so on later pages any action during the transition finds
            // clicked still true and is ignored.
            clicked = false;
            Remember = page.RememberEffect;
            yield return StartCoroutine(WaitForClick());
        }
        StopVoice();
        Finish();
    }

    public void Finish()
    {
        StopMusic();
        BrisabexData.Instance.SeenCutScenes.Add(currentScene.Name.Key);
        SceneManager.NextScene();
    }
    
    private IEnumerator ChangeImage(CutSceneElement cutSceneElement)
    {
        // The previous incoming texture becomes the outgoing one, so each turn blends from the
        // page currently shown.
        var oldimage = ImageMaterial.GetTexture("_Texture2");
        
        ImageMaterial.SetTexture("_MainTex1", oldimage);
        ImageMaterial.SetTexture("_Texture2", cutSceneElement.ImageTexture);
        ImageMaterial.SetFloat("_Blend", 0);

        AudioManager.Assets_Sounds_SoundSFX_Menu_SFX_PaperScroll_Close_wav.PlayWithVolume(0.5f);

        float alpha = 0f;
        float t = 0;
        bool turned = false;
        // Runs for about one second: _Blend follows t from 0 to 1, and the caption alpha |0.5 - t|
        // * 2 falls from 1 to 0 and back. For example, t = 0.25 gives 0.5 and t = 0.5 gives 0.
        while (t < 1f)
        {
            t += Time.deltaTime;
            ImageMaterial.SetFloat("_Blend", t);
            alpha = Mathf.Abs(0.5f - t) * 2;

            // The text is swapped once, just as the caption has faded to near zero.
            if (!turned && t > 0.5f)
            {
                turned = true;
                Label.text = cutSceneElement.Description.Value;
            }

            Label.GetComponent<CanvasRenderer>().SetAlpha(alpha);
            yield return null;
        }
    }

    private IEnumerator WaitForClick()
    {
        while (!clicked)
        {
            if (Input.GetKeyDown(KeyCode.Return))
            {
                OnNextButton();
                break;
            }

            yield return null;
        }
        // Drops any pending automatic turn so it cannot advance the following page; the skip
        // button appears only after the first page is left.
        CoroutineHandler.CancelMethodInvoke("AutoNext");
        SkipButton.gameObject.SetActive(true);
    }

    private void PlayMusic(CutSceneElement cutSceneElement)
    {
        // Music changes only when the page names a different track and has music enabled; pages
        // with music disabled keep the current track playing.
        if (CurrentMusic == null || CurrentMusic.item.Name != cutSceneElement.Music.Name)
        {
            if (cutSceneElement.Music.Enabled)
            {
                StopMusic();
                CurrentMusic = AudioManager.PlaySound(cutSceneElement.Music.Name);
                CurrentMusic.Play(0.25f, 0.7f);
            }
        }
    }

    private void StopMusic()
    {
        if (CurrentMusic != null)
        {
            CurrentMusic.Stop(0.25f);
        }
    }

    private void PlayVoice(CutSceneElement cutSceneElement)
    {
        if (CurrentVoiceOver == null || CurrentVoiceOver.item.Name != cutSceneElement.VoiceOver.Name)
        {
            if (cutSceneElement.VoiceOver.Enabled)
            {
                StopVoice();
                CurrentVoiceOver = AudioManager.PlaySound(cutSceneElement.VoiceOver.Name);
                CurrentVoiceOver.volume = 0f;
                CurrentVoiceOver.Play(0.25f, 1f);
            }
        }
    }

    private void StopVoice()
    {
        if (CurrentVoiceOver != null)
        {
            CurrentVoiceOver.Stop(0.25f);
        }
    }

    public void OnPrevButton()
    {
        if (!clicked)
        {
            currentPage--;
            clicked = true;
        }
        // Auto turning is disabled even when the press is ignored, so after Prev the voice-over no
        // longer advances pages until Next is used.
        eligibleForAutoTurn = false;
    }

    public void OnNextButton()
    {
        if (!clicked)
        {
            currentPage++;
            clicked = true;
        }
        eligibleForAutoTurn = true;
    }

    public void OnSkipButton()
    {
        if (!clicked)
        {
            // The scene loop sees skipped on its next check and goes straight to Finish.
            skipped = true;
            clicked = true;
        }
    }

    private IEnumerator FadeOut()
    {
        float t = 1f;
        while (t > 0f)
        {
            t -= Time.deltaTime;
            Image.GetComponent<CanvasRenderer>().SetAlpha(t);
            Label.GetComponent<CanvasRenderer>().SetAlpha(t);
            yield return null;
        }
    }

    private void Update()
    {
        if (Remember)
        {
            // Scrolls the distortion texture horizontally with elapsed time while the remember
            // effect is on.
            RememberMaterial.SetTextureOffset("_DistortTex", new Vector2(Time.time, 0));
        }
    }

    private IEnumerator FadeRememberImages(float target)
    {
        // Lerps _Refraction from its current value to target over about one second; Mathf.Lerp
        // clamps t if it passes 1 on the last frame.
        var startDistortion = RememberMaterial.GetFloat("_Refraction");

        float t = 0f;
        while (t < 1f)
        {
            t += Time.deltaTime;
            RememberMaterial.SetFloat("_Refraction", Mathf.Lerp(startDistortion, target, t));
            yield return null;
        }
    }
}
