/*
 * Drives the main menu. On the first Update it imports the scenarios, has MainMenuUIView lay out
 * their buttons, and wires the hover, click and keyboard handlers from UserInputController and
 * HoverToDelegate. Hover handlers store the current target in hoveredButton and
 * hoveringScenarioButton, and the left-click handler reads that state to decide what to do.
 * Starting or loading a game goes through PrepareScenario, which fades the UI and music and parks
 * the action in delayingFunction. Update runs that action once sceneFadeOutTime has passed; it
 * fires an optional callback and then loads the PlantEditor scene.
 */
using System;
using System.Collections.Generic;
using Boo.Lang;
using Boo.Lang.Runtime;
using UnityEngine;
using UnityEngine.UI;
using UnityScript.Lang;

[Serializable]
public class MainMenuController : MonoBehaviour
{
    public virtual void Main()
    {
    }

    public MainMenuView view;


    public MainMenuMusic music;


    public MainMenuUIView uiView;


    public UserInputController userInputController;


    public SoundEffectController soundEffectController;


    public float sceneFadeOutTime;


    public bool debugModus;


    public string cheatCode;


    /// <summary>
    /// Set at the end of Initialize. While it is false, Update calls Initialize, so setup happens
    /// on the first frame rather than in the constructor.
    /// </summary>
    public bool initialized;


    /// <summary>
    /// AddActionsToButtons reads this only once, when Initialize runs, so changing it later does
    /// not rebind the load button's hover. The click handler, by contrast, checks it on every
    /// click.
    /// </summary>
    public bool loadingAvailable;


    /// <summary>
    /// Passed to ScenarioImporter in Initialize, so it must be filled before the first Update.
    /// </summary>
    [HideInInspector]
    public System.Collections.Generic.List<AssetBundle> scenarioBundles;


    /// <summary>
    /// Parallel to uiView.scenarioButtons. ShowScenarios creates one button per entry in the same
    /// order, and both AddActionsToScenarioButtons and the click handler rely on that shared index.
    /// </summary>
    [HideInInspector]
    public ScenarioDefinition[] scenarios;


    [HideInInspector]
    public HoverToDelegate hoveredButton;


    [HideInInspector]
    public bool hoveringScenarioButton;


    [HideInInspector]
    public ICallable startScenarioCallBack;


    [HideInInspector]
    public ICallable loadSaveGameCallBack;


    /// <summary>
    /// Stays -1 until a scenario is clicked. It then holds the clicked button's position in
    /// scenarioButtons, or 999 for the sandbox button, and is handed to startScenarioCallBack.
    /// </summary>
    [HideInInspector]
    public int indexOfLastHoveredScenario;


    [HideInInspector]
    public ICallable delayingFunction;


    /// <summary>
    /// Time.time at which delayingFunction should run, or -1 while nothing is pending.
    /// </summary>
    [HideInInspector]
    public float delayedFunctionUntil;

    /// <summary>
    /// The -1 values act as the "nothing chosen" and "nothing pending" markers tested elsewhere. A
    /// fade-out of 0.3 s delays a scene change by that much.
    /// </summary>
    public MainMenuController()
    {
        cheatCode = string.Empty;
        indexOfLastHoveredScenario = -1;
        delayedFunctionUntil = -1;
        sceneFadeOutTime = 0.3f;
    }

    /// <summary>
    /// Order matters here. Scenarios must be imported before ShowScenarios builds scenarioButtons,
    /// and AddActionsToScenarioButtons indexes both arrays, so it must run after ShowScenarios.
    /// </summary>
    public virtual void Initialize()
    {
        var scenarioImporter = new ScenarioImporter();
        scenarios = scenarioImporter.ImportAllScenarios(scenarioBundles, true);
        BindAllMouseActions();
        AddActionsToButtons();
        uiView.ShowScenarios(scenarios);
        AddActionsToScenarioButtons();
        // Every letter except x is appended to cheatCode, and the whole accumulated string is
        // compared each time; it is cleared only when it exactly matches one of the two sequences.
        // Pressing x hides the credits immediately and sets hideCredits, so FadeInCredits skips
        // them if the intro has not yet reached that point.
        userInputController.letterKeyDownDetected = new CallableDelegate(delegate(string letter)
        {
            if (letter == "x")
            {
                uiView.hideCredits = true;
                uiView.creditsViewCollectionObject.SetActive(false);
            }
            else
                cheatCode = RuntimeServices.op_Addition(cheatCode, letter);
            // The first sequence turns on debugModus and rebinds the scenario buttons, so locked
            // scenarios also get hover handlers and become clickable.
            string text = cheatCode;
            if ((text != null) && (text == "wesselisthebest"))
            {
                cheatCode = string.Empty;
                Debug.Log("Activating all scenarios");
                debugModus = true;
                AddActionsToScenarioButtons();
            }
            else
            {
                string text2 = cheatCode;
                if ((text2 == null) || (text2 != "togglemenu"))
                    return;
                cheatCode = string.Empty;
                Debug.Log("Toggling menu text visibility");
                // Both branches clear debugModus but do not rebind the scenario buttons, so
                // handlers added by the first sequence stay in place.
                if (uiView.mainViewCollectionObject.activeSelf)
                {
                    uiView.mainViewCollectionObject.SetActive(false);
                    debugModus = false;
                }
                else
                {
                    uiView.mainViewCollectionObject.SetActive(true);
                    debugModus = false;
                }
            }
        });
        initialized = true;
    }

    public virtual void Update()
    {
        if (!initialized)
            Initialize();
        // Runs the pending action once and resets the marker. For example, PrepareScenario called
        // at Time.time 10.0 with a 0.3 s fade runs the action on the first frame after 10.3.
        if (delayedFunctionUntil != -1)
            if (!(Time.time <= delayedFunctionUntil))
            {
                delayingFunction.Call(new object[0]);
                delayedFunctionUntil = -1;
            }
    }

    public virtual void BindAllMouseActions()
    {
        // Clicks act on whatever the hover handlers last stored. For a scenario button, the index
        // comes from scanning scenarioButtons for a reference match; clicking the third button,
        // for example, gives index 2.
        userInputController.leftButtonDownDetected = new CallableDelegate(delegate(Vector3 position)
        {
            var scenarioIndex = 0;
            if (hoveringScenarioButton)
            {
                foreach (var scenarioButton in uiView.scenarioButtons)
                {
                    if (scenarioButton == hoveredButton)
                    {
                        indexOfLastHoveredScenario = scenarioIndex;
                        PrepareScenario(new CallableMethod(StartScenario));
                        break;
                    }
                    scenarioIndex++;
                }
            }
            else if (hoveredButton != null)
            {
                // All other buttons are matched by reference against the view's fields, and a
                // click on none of them does nothing.
                var hoveredButtonLocal = hoveredButton;
                if (hoveredButtonLocal == uiView.newGameButton)
                {
                    uiView.SwitchMode(MainMenuMode.Scenario);
                    UITools.RemoveMoreOpaqueHoverEffectToText(hoveredButton.GetComponent<Text>());
                    soundEffectController.Click();
                }
                else if (hoveredButtonLocal == uiView.loadGameButton)
                {
                    // Clicking load while loadingAvailable is false is ignored, and unlike the
                    // other branches this one plays no click sound.
                    if (loadingAvailable)
                        PrepareScenario(new CallableMethod(LoadSaveGame));
                }
                else if (hoveredButtonLocal == uiView.backButton)
                {
                    uiView.SwitchMode(MainMenuMode.Main);
                    UITools.RemoveMoreOpaqueHoverEffectToText(hoveredButton.GetComponent<Text>());
                    soundEffectController.Click();
                }
                else if (hoveredButtonLocal == uiView.sandBoxButton)
                {
                    // The sandbox button is not in scenarioButtons, so it passes 999 as the index
                    // instead of a position.
                    indexOfLastHoveredScenario = 999;
                    PrepareScenario(new CallableMethod(StartScenario));
                    soundEffectController.Click();
                }
                else if (hoveredButtonLocal == uiView.exitButton)
                    Application.Quit();
            }
        });
        userInputController.leftButtonUpDetected = new CallableDelegate(delegate()
        {
        });
    }

    /// <summary>
    /// Only the four fixed menu buttons get hover handlers here; the sandbox button is wired in
    /// AddActionsToScenarioButtons. When loading is unavailable the load button is skipped, so it
    /// never becomes hoveredButton and cannot be clicked.
    /// </summary>
    public virtual void AddActionsToButtons()
    {
        foreach (var hoverToDelegate in new[]
        {
            uiView.newGameButton, uiView.backButton, uiView.loadGameButton,
            uiView.exitButton
        })
        {
            if (hoverToDelegate == uiView.loadGameButton && !loadingAvailable)
                continue;
            hoverToDelegate.cursorEntered = new CallableDelegate(delegate(HoverToDelegate sender)
            {
                hoveredButton = sender;
                UITools.AddMoreOpaqueHoverEffectToText(sender.gameObject.GetComponent<Text>());
            });
            hoverToDelegate.cursorLeft = new CallableDelegate(delegate(HoverToDelegate sender)
            {
                hoveredButton = null;
                UITools.RemoveMoreOpaqueHoverEffectToText(sender.gameObject.GetComponent<Text>());
            });
        }
    }

    /// <summary>
    /// Each call replaces every button's handlers rather than adding to them, which is why the
    /// first key sequence can call it again. Locked scenarios get empty handlers, so hovering them
    /// leaves hoveringScenarioButton false and clicking them does nothing.
    /// </summary>
    public virtual void AddActionsToScenarioButtons()
    {
        var scenarioIndex = 0;
        foreach (var scenarioButton in uiView.scenarioButtons)
        {
            if (scenarios[scenarioIndex].unlocked || debugModus)
            {
                // Highlights child 1 of the button, which is the description text that
                // ShowScenarios creates second.
                scenarioButton.GetComponent<HoverToDelegate>().cursorEntered = new CallableDelegate(delegate(HoverToDelegate sender)
                    {
                        hoveringScenarioButton = true;
                        hoveredButton = sender as HoverToDelegate;
                        UITools.AddMoreOpaqueHoverEffectToText(
                            hoveredButton.gameObject.transform.GetChild(1)
                                .gameObject.GetComponent<Text>());
                    });
                // Reads hoveredButton rather than the sender, so it depends on the entered handler
                // having run first for this button.
                scenarioButton.GetComponent<HoverToDelegate>().cursorLeft = new CallableDelegate(delegate()
                    {
                        UITools.RemoveMoreOpaqueHoverEffectToText(
                            hoveredButton.gameObject.transform.GetChild(1)
                                .gameObject.GetComponent<Text>());
                        hoveringScenarioButton = false;
                        hoveredButton = null;
                    });
            }
            else
            {
                scenarioButton.GetComponent<HoverToDelegate>().cursorEntered = new CallableDelegate(delegate()
                    {
                    });
                scenarioButton.GetComponent<HoverToDelegate>().cursorLeft = new CallableDelegate(delegate()
                    {
                    });
            }
            scenarioIndex++;
        }
        // The sandbox button is wired only when the second scenario is unlocked, which matches the
        // dimming ShowScenarios applies; this needs at least two scenarios. Its entered handler
        // leaves hoveringScenarioButton false, so a click reaches the sandBoxButton branch instead
        // of the scenario scan.
        if (scenarios[1].unlocked)
        {
            uiView.sandBoxButton.cursorEntered = new CallableDelegate(delegate()
            {
                hoveredButton = uiView.sandBoxButton;
                UITools.AddMoreOpaqueHoverEffectToText(
                    hoveredButton.gameObject.transform.GetChild(1)
                        .gameObject.GetComponent<Text>());
            });
            uiView.sandBoxButton.cursorLeft = new CallableDelegate(delegate()
            {
                UITools.RemoveMoreOpaqueHoverEffectToText(
                    hoveredButton.gameObject.transform.GetChild(1)
                        .gameObject.GetComponent<Text>());
                hoveringScenarioButton = false;
                hoveredButton = null;
            });
        }
    }

    /// <summary>
    /// Schedules ActivateMainMenu at 33 s, the same moment MainMenuUIView.ShowIntro starts fading
    /// out the title screen. The intro clip starts without a fade-in.
    /// </summary>
    public virtual void ShowIntro()
    {
        Invoke("ActivateMainMenu", 33f);
        music.StartBackgroundMusic(true, false);
        uiView.ShowIntro();
    }

    /// <summary>
    /// Skips the intro: activates the menu at once and fades in both the main music loop and the
    /// screen.
    /// </summary>
    public virtual void StartWithoutShowingIntro()
    {
        view.ActivateMainMenu();
        music.StartBackgroundMusic(false, true);
        uiView.FadeIn();
    }

    public virtual void ActivateMainMenu()
    {
        view.ActivateMainMenu();
    }

    /// <summary>
    /// Starts the UI and music fade-out and defers f by sceneFadeOutTime, so the scene loads after
    /// the fade; the music fade gets no callback. A second call before the deadline replaces both
    /// the pending action and the deadline.
    /// </summary>
    public virtual void PrepareScenario(ICallable f)
    {
        uiView.FadeOut();
        delayingFunction = f;
        delayedFunctionUntil = Time.time + sceneFadeOutTime;
        music.FadeOutBackgroundMusic(null);
    }

    /// <summary>
    /// The callback, if set, receives the chosen index before the PlantEditor scene loads.
    /// </summary>
    public virtual void StartScenario()
    {
        if (!RuntimeServices.EqualityOperator(startScenarioCallBack, null))
            startScenarioCallBack.Call(new object[] { indexOfLastHoveredScenario });
        Application.LoadLevel("PlantEditor");
    }

    public virtual void LoadSaveGame()
    {
        if (!RuntimeServices.EqualityOperator(loadSaveGameCallBack, null))
            loadSaveGameCallBack.Call(new object[0]);
        Application.LoadLevel("PlantEditor");
    }

    /// <summary>
    /// Adapts a parameterless method to ICallable so it can be stored in delayingFunction. Call
    /// ignores its arguments and returns null.
    /// </summary>
    private sealed class CallableMethod : ICallable
    {
        private readonly Action method;

        public CallableMethod(Action method)
        {
            this.method = method;
        }

        public object Call(object[] args)
        {
            method();
            return null;
        }
    }
}
