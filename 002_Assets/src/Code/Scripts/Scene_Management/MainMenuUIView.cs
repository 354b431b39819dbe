/*
 * Builds and animates the main-menu visuals. ShowScenarios creates one transparent hover button
 * per scenario, each with a title, a description and an icon as children, and stores the buttons
 * in scenarioButtons for the controller. ShowIntro schedules a fixed timeline of Invoke calls that
 * fade the disclaimer, credits, title and subtitle in and out, using
 * ChangeOpacityOfCollectionObject for groups and CrossFadeAlpha for single graphics. SwitchMode,
 * SetLoadButtonAvailability and SetSandBoxScenarioActivity toggle panels or alpha values, and
 * FadeIn and FadeOut pass the black overlay to UITools.
 */
using System;
using System.Collections.Generic;
using Boo.Lang;
using Boo.Lang.Runtime;
using UnityEngine;
using UnityEngine.UI;
using UnityScript.Lang;

[Serializable]
public class MainMenuUIView : MonoBehaviour
{
    public virtual void Main()
    {
    }

    public Image greyBackground;


    public Image greyLogo;


    public GameObject disclaimerViewCollectionObject;


    public GameObject creditsViewCollectionObject;


    public GameObject titleViewCollectionObject;


    public GameObject mainViewCollectionObject;


    public GameObject scenarioViewCollectionObject;


    public GameObject scenarioScrollingViewPort;


    public GameObject scenarioAreaObject;


    public GameObject graphicsCollectionObject;


    public GameObject programmingCollectionObject;


    public GameObject musicCollectionObject;


    /// <summary>
    /// Indexed by scenario position in ShowScenarios to load each icon, so its order must match the
    /// scenarios array passed in.
    /// </summary>
    public System.Collections.Generic.List<AssetBundle> scenarioBundles;


    public Image title;


    public Text subtitle;


    public HoverToDelegate newGameButton;


    public HoverToDelegate loadGameButton;


    public HoverToDelegate exitButton;


    public HoverToDelegate sandBoxButton;


    public HoverToDelegate backButton;


    public float spaceBetweenScenarios;


    public float spaceBetweenTitleAndDescription;


    public float distanceBetweenScenarioAndIcon;


    public float scenarioTitleFontSize;


    public float scenarioDescriptionFontSize;


    public Vector2 textBlockSize;


    public float opacityOfMenuItem;


    public float opacityOfTitle;


    public float opacityOfDescription;


    public float disabledScenarioOpacity;


    public Vector2 iconSize;


    /// <summary>
    /// Both values are cross-fade durations in seconds, so the larger "slow" value gives the slower
    /// fade.
    /// </summary>
    public float introSlowFadeSpeed;


    public float introFastFadeSpeed;


    public Image blackBackground;


    public Text linuxWarningText;


    /// <summary>
    /// Set by the controller when x is pressed, and checked only when FadeInCredits runs.
    /// </summary>
    public bool hideCredits;


    [HideInInspector]
    public HoverToDelegate[] scenarioButtons;

    public MainMenuUIView()
    {
        spaceBetweenScenarios = 120f;
        spaceBetweenTitleAndDescription = 45f;
        distanceBetweenScenarioAndIcon = 40f;
        scenarioTitleFontSize = 30f;
        scenarioDescriptionFontSize = 18f;
        textBlockSize = new Vector2(800f, 50f);
        opacityOfMenuItem = 0.75f;
        opacityOfTitle = 0.9f;
        opacityOfDescription = 0.8f;
        disabledScenarioOpacity = 0.2f;
        iconSize = new Vector2(75f, 75f);
        introSlowFadeSpeed = 3f;
        introFastFadeSpeed = 1f;
    }

    public virtual void Start()
    {
        Debug.Log(SystemInfo.operatingSystem.Substring(0, 7));
        // The warning stays visible only when running full screen on a system whose name does not
        // begin with "Windows".
        if ((!Screen.fullScreen || SystemInfo.operatingSystem.Substring(0, 7) == "Windows"))
            linuxWarningText.gameObject.SetActive(false);
    }

    /// <summary>
    /// Changes between main and scenario views.
    /// </summary>
    /// <example>
    /// <code>uiView.SwitchMode(MainMenuMode.Scenario);</code>
    /// </example>
    /// <param name="view">MainMenuMode.Main for main view, MainMenuMode.Scenario to switch to scenario selection view</param>
    public virtual void SwitchMode(MainMenuMode view)
    {
        // Any value other than Main or Scenario leaves both panels unchanged.
        var mainMenuMode = view;
        if (mainMenuMode == MainMenuMode.Main)
        {
            mainViewCollectionObject.SetActive(true);
            scenarioViewCollectionObject.SetActive(false);
        }
        else if (mainMenuMode == MainMenuMode.Scenario)
        {
            mainViewCollectionObject.SetActive(false);
            scenarioViewCollectionObject.SetActive(true);
        }
    }

    /// <summary>
    /// Shows the load button as available or grayed out
    /// </summary>
    /// <example>
    /// <code>uiView.SetLoadButtonAvailability(true);</code>
    /// </example>
    /// <param name="available">True to show load button active, false to gray it out</param>
    public virtual void SetLoadButtonAvailability(bool available)
    {
        // Only the alpha changes here; whether a click works is decided by the controller's
        // loadingAvailable.
        if (available)
        {
            var color = loadGameButton.gameObject.GetComponent<Text>().color;
            color.a = opacityOfMenuItem;
            loadGameButton.gameObject.GetComponent<Text>().color = color;
        }
        else
        {
            var color2 = loadGameButton.gameObject.GetComponent<Text>().color;
            color2.a = disabledScenarioOpacity;
            loadGameButton.gameObject.GetComponent<Text>().color = color2;
        }
    }

    /// <summary>
    /// One entry per scenario, stacked downward from scenarioAreaObject. Locked scenarios use
    /// disabledScenarioOpacity for the title, the description and the icon.
    /// </summary>
    public virtual void ShowScenarios(ScenarioDefinition[] scenarios)
    {
        var scenarioIndex = 0;
        var areaPosition = scenarioAreaObject.transform.position;
        RectTransform buttonRectTransform = null;
        Text text = null;
        Image image = null;
        var scenarioPosition = new Vector3();
        RectTransform iconRectTransform = null;
        var buttons = new UnityScript.Lang.Array();
        foreach (var scenarioDefinition in scenarios)
        {
            float titleOpacity;
            float descriptionOpacity;
            if (scenarioDefinition.unlocked)
            {
                titleOpacity = opacityOfTitle;
                descriptionOpacity = opacityOfDescription;
            }
            else
            {
                titleOpacity = disabledScenarioOpacity;
                descriptionOpacity = disabledScenarioOpacity;
            }
            // Each entry sits spaceBetweenScenarios lower than the one before; for example, index
            // 2 is 240 units below the area.
            scenarioPosition = areaPosition - new Vector3(0f, scenarioIndex * spaceBetweenScenarios, 0f);
            buttonRectTransform = new GameObject("ScenarioButton").AddComponent<RectTransform>();
            buttonRectTransform.gameObject.AddComponent<Image>().color = new Color(0f, 0f, 0f, 0f);
            buttonRectTransform.anchorMin = new Vector2(0.5f, 0f);
            buttonRectTransform.anchorMax = new Vector2(0.5f, 0f);
            // The button starts 115 units (a 40 gap plus a 75 icon width) to the left of the text
            // so that it also covers the icon. Its height is doubled to 800 by 100 so it spans
            // both the title and the description.
            buttonRectTransform.position = scenarioPosition -
                                     new Vector3(distanceBetweenScenarioAndIcon + iconSize.x, 0f, 0f);
            buttonRectTransform.sizeDelta = textBlockSize + new Vector2(0f, textBlockSize.y);
            buttonRectTransform.pivot = new Vector2(0f, 1f);
            buttonRectTransform.SetParent(scenarioScrollingViewPort.transform, true);
            buttons.Push(buttonRectTransform.gameObject.AddComponent<HoverToDelegate>());
            // Child order is title, description, icon. The controller's GetChild(1) highlight and
            // the layout SetSandBoxScenarioActivity expects both depend on this order.
            text = CreateText("ScenarioTitle", scenarioDefinition.name, scenarioPosition,
                scenarioTitleFontSize, titleOpacity);
            text.transform.SetParent(buttonRectTransform, true);
            text = CreateText("ScenarioDescription", scenarioDefinition.description,
                scenarioPosition - new Vector3(0f, spaceBetweenTitleAndDescription, 0f),
                scenarioDescriptionFontSize, descriptionOpacity);
            text.transform.SetParent(buttonRectTransform, true);
            image = new GameObject("ScenarioIcon").AddComponent<Image>();
            image.sprite =
                scenarioBundles[scenarioIndex].LoadAsset<Sprite>("icon.png");
            image.color = new Color(1f, 1f, 1f, titleOpacity);
            iconRectTransform =
                image.gameObject.GetComponent<RectTransform>();
            // Right-pivoted 40 units left of the area, so the 75-wide icon's left edge lines up
            // with the button's left edge.
            iconRectTransform.position = new Vector3(areaPosition.x - distanceBetweenScenarioAndIcon,
                scenarioPosition.y, 0f);
            iconRectTransform.pivot = new Vector2(1f, 1f);
            iconRectTransform.sizeDelta = iconSize;
            iconRectTransform.SetParent(buttonRectTransform, true);
            scenarioIndex++;
        }
        scenarioButtons = (buttons.ToBuiltin(typeof (HoverToDelegate)) as HoverToDelegate[]);
        // The sandbox entry's dimming follows the second scenario's unlock state, as does its
        // hover wiring in the controller.
        if (sandBoxButton != null)
            SetSandBoxScenarioActivity(scenarios[1].unlocked);
    }

    /// <summary>
    /// Expects the sandbox button to have its title, description and icon as children 0, 1 and 2.
    /// When active, the icon returns to full alpha rather than a title or description opacity.
    /// </summary>
    public virtual void SetSandBoxScenarioActivity(bool active)
    {
        var titleText =
            sandBoxButton.gameObject.transform.GetChild(0).gameObject.GetComponent<Text>();
        var descriptionText =
            sandBoxButton.gameObject.transform.GetChild(1).gameObject.GetComponent<Text>();
        var image =
            sandBoxButton.gameObject.transform.GetChild(2)
                .gameObject.GetComponent<Image>();
        if (active)
        {
            var titleColor = titleText.color;
            titleColor.a = opacityOfTitle;
            titleText.color = titleColor;
            var descriptionColor = descriptionText.color;
            descriptionColor.a = opacityOfDescription;
            descriptionText.color = descriptionColor;
            var iconColor = image.color;
            iconColor.a = 1f;
            image.color = iconColor;
        }
        else
        {
            var titleColor = titleText.color;
            titleColor.a = disabledScenarioOpacity;
            titleText.color = titleColor;
            var descriptionColor = descriptionText.color;
            descriptionColor.a = disabledScenarioOpacity;
            descriptionText.color = descriptionColor;
            var iconColor = image.color;
            iconColor.a = disabledScenarioOpacity;
            image.color = iconColor;
        }
    }

    /// <summary>
    /// Anchored bottom-centre with a top-left pivot, so position marks the text's top-left corner.
    /// Opacity arrives boxed and is unboxed as a float, so callers must pass a float. The font is
    /// loaded from Resources on every call.
    /// </summary>
    public virtual Text CreateText(string name, string text, Vector3 position, float fontSize, object opacity)
    {
        var gameObject = new GameObject(name);
        Text textComponent = null;
        RectTransform rectTransform = null;
        rectTransform = gameObject.AddComponent<RectTransform>();
        rectTransform.anchorMin = new Vector2(0.5f, 0f);
        rectTransform.anchorMax = new Vector2(0.5f, 0f);
        rectTransform.position = position;
        rectTransform.sizeDelta = textBlockSize;
        rectTransform.pivot = new Vector2(0f, 1f);
        textComponent = gameObject.AddComponent<Text>();
        textComponent.text = text;
        textComponent.font = Resources.Load("Fonts/Muli") as Font;
        textComponent.fontSize = (int) fontSize;
        textComponent.color = new Color(1f, 1f, 1f,
            RuntimeServices.UnboxSingle(opacity));
        return textComponent;
    }

    /// <summary>
    /// First hides the disclaimer and the single graphics at once, then schedules the timeline in
    /// seconds from now. The controller schedules ActivateMainMenu at 33 s alongside
    /// FadeOutTitleScreen, and DisableAllScreens ends the sequence at 36 s.
    /// </summary>
    public virtual void ShowIntro()
    {
        greyBackground.gameObject.SetActive(true);
        disclaimerViewCollectionObject.SetActive(true);
        ChangeOpacityOfCollectionObject(0f, disclaimerViewCollectionObject, 0f);
        greyLogo.GetComponent<CanvasRenderer>().SetAlpha(0f);
        title.GetComponent<CanvasRenderer>().SetAlpha(0f);
        subtitle.GetComponent<CanvasRenderer>().SetAlpha(0f);
        Invoke("FadeInDisclaimer", 1f);
        Invoke("FadeOutDisclaimer", 8f);
        Invoke("FadeOutLogo", 10f);
        Invoke("FadeInCredits", 12f);
        Invoke("FadeInGraphics", 12f);
        Invoke("FadeOutGraphics", 14f);
        Invoke("FadeInProgramming", 15f);
        Invoke("FadeOutProgramming", 17f);
        Invoke("FadeInMusic", 18f);
        Invoke("FadeOutMusic", 20f);
        Invoke("FadeOutCredits", 20f);
        Invoke("FadeInTitleScreen", 22f);
        Invoke("FadeInTitle", 26f);
        Invoke("FadeInSubtitle", 29f);
        Invoke("FadeOutTitleScreen", 33f);
        Invoke("FadeOutTitle", 35f);
        Invoke("DisableAllScreens", 36f);
    }

    /// <summary>
    /// Acts on direct children only. Each child with a CanvasRenderer first jumps to the opposite
    /// alpha (1 minus goal) and then cross-fades to goalOpacity over speed seconds, so a fade-in
    /// always starts from transparent and a fade-out from opaque. Any child without an Image is
    /// treated as a Text.
    /// </summary>
    public virtual void ChangeOpacityOfCollectionObject(float goalOpacity, GameObject collectionObject, float speed)
    {
        foreach (Transform child in collectionObject.transform)
        {
            var canvasRenderer = child.GetComponent<CanvasRenderer>();
            if (canvasRenderer != null)
            {
                canvasRenderer.SetAlpha(-goalOpacity + 1f);
                var image = child.gameObject.GetComponent<Image>();
                if (image != null)
                {
                    image.CrossFadeAlpha(goalOpacity, speed, false);
                }
                else
                {
                    var text = child.gameObject.GetComponent<Text>();
                    text.CrossFadeAlpha(goalOpacity, speed, false);
                }
            }
        }
    }

    public virtual void FadeInDisclaimer()
    {
        greyLogo.gameObject.SetActive(true);
        greyLogo.CrossFadeAlpha(1f, 1f, false);
        ChangeOpacityOfCollectionObject(1f, disclaimerViewCollectionObject,
            introSlowFadeSpeed);
    }

    public virtual void FadeOutDisclaimer()
    {
        ChangeOpacityOfCollectionObject(0f, disclaimerViewCollectionObject, introSlowFadeSpeed);
    }

    public virtual void FadeOutLogo()
    {
        greyLogo.CrossFadeAlpha(0f, 1f, false);
    }

    /// <summary>
    /// Runs at 12 s, after FadeOutLogo at 10 s has dimmed the logo, so the logo object can now be
    /// disabled.
    /// </summary>
    public virtual void FadeInCredits()
    {
        greyLogo.gameObject.SetActive(false);
        if (!hideCredits)
        {
            creditsViewCollectionObject.SetActive(true);
            ChangeOpacityOfCollectionObject(1f, creditsViewCollectionObject,
                introFastFadeSpeed);
        }
    }

    public virtual void FadeInGraphics()
    {
        ChangeOpacityOfCollectionObject(1f, graphicsCollectionObject, introFastFadeSpeed);
    }

    public virtual void FadeOutGraphics()
    {
        ChangeOpacityOfCollectionObject(0f, graphicsCollectionObject, introFastFadeSpeed);
    }

    public virtual void FadeInProgramming()
    {
        programmingCollectionObject.SetActive(true);
        ChangeOpacityOfCollectionObject(1f, programmingCollectionObject,
            introFastFadeSpeed);
    }

    public virtual void FadeOutProgramming()
    {
        ChangeOpacityOfCollectionObject(0f, programmingCollectionObject, introFastFadeSpeed);
    }

    public virtual void FadeInMusic()
    {
        musicCollectionObject.SetActive(true);
        ChangeOpacityOfCollectionObject(1f, musicCollectionObject, introFastFadeSpeed);
    }

    public virtual void FadeOutMusic()
    {
        ChangeOpacityOfCollectionObject(0f, musicCollectionObject, introFastFadeSpeed);
    }

    public virtual void FadeOutCredits()
    {
        ChangeOpacityOfCollectionObject(0f, creditsViewCollectionObject, introFastFadeSpeed);
    }

    public virtual void FadeInTitleScreen()
    {
        titleViewCollectionObject.SetActive(true);
        ChangeOpacityOfCollectionObject(1f, titleViewCollectionObject, introSlowFadeSpeed);
    }

    /// <summary>
    /// The grey background is removed as the title starts to appear. The title fade lasts twice the
    /// slow duration, 6 s by default.
    /// </summary>
    public virtual void FadeInTitle()
    {
        greyBackground.gameObject.SetActive(false);
        title.CrossFadeAlpha(1f, introSlowFadeSpeed * 2f, false);
    }

    public virtual void FadeInSubtitle()
    {
        subtitle.CrossFadeAlpha(1f, introFastFadeSpeed, false);
    }

    public virtual void FadeOutTitleScreen()
    {
        ChangeOpacityOfCollectionObject(0f, titleViewCollectionObject, introSlowFadeSpeed);
        subtitle.CrossFadeAlpha(0f, introSlowFadeSpeed, false);
    }

    public virtual void FadeOutTitle()
    {
        title.CrossFadeAlpha(0f, introFastFadeSpeed, false);
    }

    /// <summary>
    /// Deactivates the intro panels once their fades have ended; the main and scenario panels are
    /// left as they are.
    /// </summary>
    public virtual void DisableAllScreens()
    {
        foreach (var gameObject in new[]
        {
            creditsViewCollectionObject, musicCollectionObject,
            programmingCollectionObject, titleViewCollectionObject,
            disclaimerViewCollectionObject
        })
            gameObject.SetActive(false);
    }

    /// <summary>
    /// Both fades do nothing when no black overlay is assigned.
    /// </summary>
    public virtual void FadeIn()
    {
        if (blackBackground != null)
            UITools.FadeInScene(blackBackground);
    }

    public virtual void FadeOut()
    {
        if (blackBackground != null)
            UITools.FadeOutScene(blackBackground);
    }
}
