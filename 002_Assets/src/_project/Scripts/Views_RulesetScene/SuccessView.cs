using System;
using UnityEngine;
using UnityScript.Lang;
using Boo.Lang;
using UnityEngine.UI;

/* The view showing the result of the end of a scenario: whether the player won or not. Gives the options to restart the scenario, go to the next scenario (or not if it's the last one), or to go back to menu. */
[System.Serializable()]
public class SuccessView : MonoBehaviour
{
    /* The part of the view that can be moved on and off-screen. */
    public GameObject collectionObject = null;

    public Text title = null;

    public Text description = null;

    public Image backToGameIcon = null;

    public Text backToGameLabel = null;

    public HoverToDelegate backToGameButton = null;

    public Image menuIcon = null;

    public Text menuLabel = null;

    public HoverToDelegate menuButton = null;

    public Image newScenarioIcon = null;

    public Text newScenarioLabel = null;

    public HoverToDelegate newScenarioButton = null;

    public string titleTextSuccess = "Congratulations";

    public string titleTextFail = "Too bad";

    public string descriptionSuccess = "You met the main objective for this scenario, and have unlocked the next scenario.";

    public string descriptionSuccessLastScenario = "You met the main objective for this last scenario. Have fun with the sandbox mode!";

    public string descriptionFail = "You did not meet the main objective for this scenario. If you want to unlock the next scenario, you can start over by clicking the retry button below.";

    public string nextScenarioLabelText = "Next Scenario";

    public string retryScenarioLabelText = "Retry";

    public Sprite nextScenarioIcon = null;

    public Sprite retryScenarioIcon = null;

    /* The time during which buttons are disabled to prevent accidental clicks. */
    public int timeBeforeButtonsAreActive = 6;

    /* Whether buttons can be clicked. */
    public bool buttonsActive = false;

    /* Whether this is the last scenario of the experience. */
    public bool lastScenario = false;

    public SuccessView() : base()
    {
    }

    /* Call this at the end of the scenario.*/
    public virtual void Activate(bool success, bool animated)
    {
        // The next-scenario button is hidden only after success on the last scenario. After a
        // failure it is always shown, relabelled as retry.
        if (success)
        {
            this.newScenarioButton.gameObject.SetActive(!this.lastScenario);
            this.title.text = this.titleTextSuccess;
            if (success && this.lastScenario)
            {
                this.description.text = this.descriptionSuccessLastScenario;
            }
            else
            {
                this.description.text = this.descriptionSuccess;
            }
            this.newScenarioLabel.text = this.nextScenarioLabelText;
            this.newScenarioIcon.sprite = this.nextScenarioIcon;
        }
        else
        {
            this.newScenarioButton.gameObject.SetActive(true);
            this.title.text = this.titleTextFail;
            this.description.text = this.descriptionFail;
            this.newScenarioLabel.text = this.retryScenarioLabelText;
            this.newScenarioIcon.sprite = this.retryScenarioIcon;
        }
        this.collectionObject.SetActive(true);
        UIAnimator.Fade(this.backToGameIcon.gameObject.GetComponent<RectTransform>(), 2, this.timeBeforeButtonsAreActive, null);
        UIAnimator.Fade(this.backToGameLabel.gameObject.GetComponent<RectTransform>(), 2, this.timeBeforeButtonsAreActive, null);
        UIAnimator.Fade(this.menuIcon.gameObject.GetComponent<RectTransform>(), 2, this.timeBeforeButtonsAreActive, null);
        UIAnimator.Fade(this.menuLabel.gameObject.GetComponent<RectTransform>(), 2, this.timeBeforeButtonsAreActive, null);
        // Same condition under which the new-scenario button is active, so a hidden button is
        // never faded.
        if (!success || !this.lastScenario)
        {
            UIAnimator.Fade(this.newScenarioIcon.gameObject.GetComponent<RectTransform>(), 2, this.timeBeforeButtonsAreActive, null);
            UIAnimator.Fade(this.newScenarioLabel.gameObject.GetComponent<RectTransform>(), 2, this.timeBeforeButtonsAreActive, null);
        }
        // The same value serves as the fade delay and, in seconds, as the delay before buttons are
        // enabled, so both finish together. "ActivateButtons" is invoked by name and must keep
        // that name.
        this.Invoke("ActivateButtons", this.timeBeforeButtonsAreActive);
        UIAnimator.Fade(this.collectionObject.GetComponent<RectTransform>(), 1, 0, null);
    }

    /* Call this to make the view disappear.*/
    public virtual void Deactivate()
    {
        this.collectionObject.SetActive(false);
    }

    /// <summary>
    /// Nothing shown here sets buttonsActive back to false. Deactivate leaves it as it is.
    /// </summary>
    public virtual void ActivateButtons()
    {
        this.buttonsActive = true;
    }
}
