/*
 * Shows a paged grid of species as spinning 3D example models, each with name and status labels, a
 * hover area and option buttons, and fades a shared background material. Activate resets to page
 * 0, builds that page through ShowSpecies and refreshes the arrows and page indicator; the paging
 * methods change page and rebuild from lastShownSpecies. ShowSpecies fills clickableAreas in slot
 * order, and HighlightClickableArea indexes into it to tint one area and spawn option buttons
 * below it. Update spins the models while active and steps the background toward a limit set by
 * the fade methods. Start must run before ShowSpecies, because it sets the screen sizes, scaled
 * positions and per-page count.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityScript.Lang;
using Array = UnityScript.Lang.Array;

[Serializable]
public class SpeciesListView : MonoBehaviour, IUIView
{
   [HideInInspector]
   public bool active;
   [HideInInspector]
   public int numberOfFramesShowingSpecies;
   [HideInInspector]
   public OrganismObjectFileImporter organismObjectFileImporter;
   [HideInInspector]
   public int numberOfSpeciesPerPage;
   [HideInInspector]
   public float screenWidth;
   [HideInInspector]
   public float screenHeight;
   [HideInInspector]
   public float screenDiagonalLength;
   [HideInInspector]
   public Vector3 clickableAreaSize;
   [HideInInspector]
   public Vector3 normalizedSpeciesExampleModelStartPosition;
   [HideInInspector]
   public int page;
   [HideInInspector]
   public SpeciesDefinition[] lastShownSpecies;
   [HideInInspector]
   public Array clickableAreas;
   [HideInInspector]
   public int[] indicesOfShownSpecies;
   [HideInInspector]
   public HoverToDelegate[] currentSpeciesOptionButtons;
   [HideInInspector]
   public int indexOfClickableAreaCurrentlyHighlighted;
   [HideInInspector]
   public int transparentBackGroundMaterialFadeDirection;
   [HideInInspector]
   public SpeciesDefinition[] allSpecies;
   [HideInInspector]
   public bool[] availabilities;
   public AlertViewController alertViewController;
   public Transform regularCanvas;
   public Transform organismModelsCanvas;
   public Camera worldCamera;
   public bool animated = true;
   public bool lockCreation;
   public AmountVisualizationView pageIndicator;
   public GameObject speciesListViewCollectionObject;
   public GameObject speciesExamplesParent;
   public int numberOfSpeciesPerRow = 3;
   public int numberOfRows = 2;
   /// <summary>
   /// Multiplied by the screen diagonal in pixels to get the model scale; at 1920x1080 the diagonal
   /// is about 2203, so scale is about 6.83.
   /// </summary>
   public float screenToSpeciesExampleModelScaleFactor = 0.0031f;
   public Vector3 speciesExampleModelStartPosition;
   public float tableCellWidth;
   public float tableCellHeight;
   public float modelRotationSpeed = 10;
   public int mainLabelFontSize = 14;
   public float mainLabelFontOpacity = 1f;
   public int statusLabelFontSize = 12;
   public float statusLabelFontOpacity = 0.8f;
   public float highlightedClickableAreaOpacity = 0.05f;
   public float disabledButtonOpacity = 0.5f;
   public float percentageOfScreenSpeciesNameIsBelowOrganismModelCenter = 0.2f;
   public float distanceBetweenStatusAndNameLabel = 30;
   public float distanceBetweenSpeciesOptionButtons = 10;
   /// <summary>
   /// Fractions of screen width and height; UpdateClickableAreaSize turns them into the pixel size
   /// of each hover area.
   /// </summary>
   public Vector3 relativeClickableAreaSize = new Vector3(0.12f, 0.32f, 0);
   public HoverToDelegate closeCross;
   public HoverToDelegate leftArrowButton;
   public HoverToDelegate rightArrowButton;
   public Image notAvailableIconPrefab;
   public Image exterminateIconPrefab;
   public HoverToDelegate[] orderedSpeciesOptionButtonPrefabs = new HoverToDelegate[0];
   public string exterminateWarningText = "Are you sure you want to exterminate this species?";
   public string cannotBeUndoneText = "This cannot be undone.";
   public string naturalString = " natural";
   public string aliveString = " alive";
   public string yearsOldString = "years old";
   public string recentlyIntroducedString = "recently introduced";
   /// <summary>
   /// Not read anywhere in this class.
   /// </summary>
   public int naturalSpeciesAgeThreshold = 50;
   public Material transparantBackGroundMaterial;
   public float minimumBackgroundDarkness = 0.3f;
   public float maximumBackgroundDarkness = 0.9f;
   public bool selectSpeciesModus;
   public bool speciesCanBeUnavailable = true;
   public Color speciesNotClickableColor;
   public bool changeSpeciesStatusColor = true;

   /// <summary>
   /// Sets up empty collections so ShowSpecies, Deactivate and AllClickableAreasBackToNormal can
   /// iterate them before anything has been shown.
   /// </summary>
   public SpeciesListView()
   {
      clickableAreas = new Array();
      currentSpeciesOptionButtons = new HoverToDelegate[0];
      indexOfClickableAreaCurrentlyHighlighted = -1;
   }

   /// <summary>
   /// Screen size is captured once here, so the derived pixel positions and sizes do not follow a
   /// later resolution change unless the Update methods are called again.
   /// </summary>
   public new void Start()
   {
      screenWidth = Screen.width;
      screenHeight = Screen.height;
      organismObjectFileImporter = new OrganismObjectFileImporter();
      // Length of the screen diagonal in pixels, used by ShowSpecies to size models the same
      // relative to the screen on any device.
      screenDiagonalLength = Vector3.Distance(Vector3.zero, new Vector3(Screen.width, Screen.height, 0));
      UpdateNormalizedSpeciesExampleModelStartPosition();
      UpdateClickableAreaSize();
      numberOfSpeciesPerPage = numberOfSpeciesPerRow * numberOfRows;
   }

   public void UpdateNormalizedSpeciesExampleModelStartPosition()
   {
      normalizedSpeciesExampleModelStartPosition = new Vector3(
         speciesExampleModelStartPosition.x * screenWidth,
         speciesExampleModelStartPosition.y * screenHeight,
         speciesExampleModelStartPosition.z);
   }

   public void UpdateClickableAreaSize()
   {
      clickableAreaSize = new Vector3(
         relativeClickableAreaSize.x * screenWidth,
         relativeClickableAreaSize.y * screenHeight,
         relativeClickableAreaSize.z);
   }

   /// <summary>
   /// Spins every model under organismModelsCanvas except the background, and runs one step of any
   /// background fade.
   /// </summary>
   public new void Update()
   {
      if (active && organismModelsCanvas != null)
      {
         foreach (Transform tr in organismModelsCanvas.transform)
         {
            if (tr.gameObject.name == "DarkTransparentBackground")
               continue;
            // At the default speed of 10 each model turns 10 degrees per second about the world up
            // axis.
            tr.transform.Rotate(Vector3.up * Time.deltaTime * modelRotationSpeed);
         }
      }

      if (transparentBackGroundMaterialFadeDirection != 0)
      {
         float darknessFactor = GetTransparentBackGroundDarkness();

         float fadeSpeed = 2;
         // The value moves 2 units per second, so a fade from 0.9 down to 0.3 takes 0.3 seconds.
         float newDarkness = darknessFactor + fadeSpeed * transparentBackGroundMaterialFadeDirection * Time.deltaTime;
         // On overshoot the value is clamped to the limit and the fade stops; reaching the maximum
         // also hides the background object, and Activate turns it back on.
         if (transparentBackGroundMaterialFadeDirection == 1 &&
            !(newDarkness < maximumBackgroundDarkness))
         {
            transparentBackGroundMaterialFadeDirection = 0;
            newDarkness = maximumBackgroundDarkness;
            organismModelsCanvas.transform.Find("DarkTransparentBackground").gameObject.SetActive(false);
         }
         else if (transparentBackGroundMaterialFadeDirection == -1 &&
            !(newDarkness > minimumBackgroundDarkness))
         {
            transparentBackGroundMaterialFadeDirection = 0;
            newDarkness = minimumBackgroundDarkness;
         }

         SetTransparentBackGroundDarkness(newDarkness);
      }
   }

   /// <summary>
   /// Clears the previous page, then builds the page selected by page: for each slot a model, a
   /// name label, a status label, a transparent hover area and, if the species is unavailable, a
   /// marker icon. Destroy is deferred to the end of the frame, so removing children while looping
   /// over a transform does not disturb the loop.
   /// </summary>
   public void ShowSpecies(SpeciesDefinition[] allSpecies, bool[] availabilities)
   {
      foreach (HoverToDelegate hoverOnlyButton in clickableAreas)
         if (hoverOnlyButton != null)
            Destroy(hoverOnlyButton.gameObject);
      clickableAreas = new Array();
      // Sized to one page; the loop breaks once a full page is filled, so arrayIndex stays within
      // this array.
      indicesOfShownSpecies = new int[numberOfSpeciesPerRow * numberOfRows];
      lastShownSpecies = allSpecies;
      numberOfFramesShowingSpecies = 1;
      // Uniform model scale derived from the screen diagonal, as described for
      // screenToSpeciesExampleModelScaleFactor.
      float deviceDependentModelScaleFactor = screenToSpeciesExampleModelScaleFactor * screenDiagonalLength;
      GameObject modelCollectionObject = null;

      int arrayIndex = 0;
      int currentRowIndex = 0;
      int currentColumnIndex = 0;

      if (organismModelsCanvas != null)
      {
         foreach (Transform tr in organismModelsCanvas.transform)
         {
            if (tr.gameObject.name == "DarkTransparentBackground")
               continue;
            // The background child is kept so it can go on fading across page changes.
            Destroy(tr.gameObject);
         }
      }

      if (speciesListViewCollectionObject != null)
      {
         foreach (Transform tr in speciesListViewCollectionObject.transform)
         {
            // Only the label objects are removed here; hover areas are removed through
            // clickableAreas above.
            if (tr.gameObject.GetComponent<Text>() != null)
            {
               Destroy(tr.gameObject);
            }
         }
      }

      // With no species only the clearing is done, and allSpecies and availabilities are not
      // stored.
      if (allSpecies.Length == 0)
         return;

      // Example: with 6 per page, page 1 starts at species index 6.
      int firstIndex = page * numberOfSpeciesPerPage;
      SpeciesDefinition species = null;
      bool speciesIsAvailable;
      GameObject clickableArea = null;
      for (int n = firstIndex; n <= firstIndex + numberOfSpeciesPerPage; n++)
      {
         indicesOfShownSpecies[arrayIndex] = n;
         species = allSpecies[n];
         // A species past the end of availabilities counts as available.
         if (n < availabilities.Length)
            speciesIsAvailable = availabilities[n];
         else
            speciesIsAvailable = true;
         
         // The exact runtime type is compared, so only PlantDefinition and AnimalDefinition
         // themselves pick a builder.
         if (species.exampleOrganism.GetType() == typeof(PlantDefinition))
         {
            PlantObjectBuilder plantObjectBuilder = new PlantObjectBuilder(
               (PlantDefinition)species.exampleOrganism
            );
            plantObjectBuilder.plantMeshBuilder.organismObjectFileImporter =
               organismObjectFileImporter;
            plantObjectBuilder.addLODGroup = false;
            modelCollectionObject = plantObjectBuilder.Run(true, true, false);
         }
         else if (species.exampleOrganism.GetType() == typeof(AnimalDefinition))
         {
            AnimalObjectBuilder animalObjectBuilder = new AnimalObjectBuilder(
               (AnimalDefinition)species.exampleOrganism
            );
            animalObjectBuilder.animalMeshBuilder.organismObjectFileImporter =
              organismObjectFileImporter;
            animalObjectBuilder.animalMeshBuilder.centerMeshes = true;
            animalObjectBuilder.addLODGroup = false;
            modelCollectionObject = animalObjectBuilder.Run(false, false);
         }

         // Position in screen pixels. Rows are laid out top down: with 2 rows, row 0 is shifted up
         // by one tableCellHeight of the screen height and row 1 by none. Depth 9 is the distance
         // in front of worldCamera used by ScreenToWorldPoint.
         Vector3 unscaledPosition = new Vector3(
            normalizedSpeciesExampleModelStartPosition.x +
            screenWidth * currentColumnIndex * tableCellWidth,
            normalizedSpeciesExampleModelStartPosition.y +
            screenHeight * (numberOfRows - currentRowIndex - 1) * tableCellHeight,
            9.0f
         );

         Vector3 position = worldCamera.ScreenToWorldPoint(unscaledPosition);

         modelCollectionObject.transform.position = position;

         modelCollectionObject.transform.parent = organismModelsCanvas;
         // Each model takes the camera's rotation so that it faces the viewer the same way before
         // Update starts spinning it.
         modelCollectionObject.transform.rotation = worldCamera.transform.rotation;

         modelCollectionObject.transform.localScale = new Vector3(
            deviceDependentModelScaleFactor,
            deviceDependentModelScaleFactor,
            deviceDependentModelScaleFactor
         );

         // Shadows are turned off on the root renderer and on renderers one and two levels below
         // it.
         modelCollectionObject.GetComponent<SkinnedMeshRenderer>().shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.Off;
         SkinnedMeshRenderer sk = null;
         foreach (Transform lod in modelCollectionObject.transform)
         {
            sk = lod.gameObject.GetComponent<SkinnedMeshRenderer>();
            if (sk != null)
               sk.shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.Off;

            foreach (Transform tr in lod)
            {
               sk = tr.gameObject.GetComponent<SkinnedMeshRenderer>();
               if (sk != null)
                  sk.shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.Off;
            }
         }

         // Pixel distance of the name label below the model centre; at a screen height of 1080 and
         // the default 0.2 this is 216.
         float newYPosition = screenHeight * percentageOfScreenSpeciesNameIsBelowOrganismModelCenter;

         ShowText(
            "SpeciesListViewSpeciesLabel",
            species.name,
            unscaledPosition - new Vector3(0, newYPosition, 0),
            mainLabelFontOpacity,
            mainLabelFontSize
         );

         string statusText = null;
         // Example: with 10 living and 7 natural organisms and the default strings this gives "7
         // natural (and 3 recently introduced)"; the other branch gives text such as "10 alive, 40
         // years old".
         if (selectSpeciesModus)
         {
            int recentlyIntroducedCountOnEarth =
               species.numberOfLivingOrganisms -
               species.numberOfNaturallyOccurringOrganisms;
            statusText = species.numberOfNaturallyOccurringOrganisms +
               naturalString +
               " (and " + recentlyIntroducedCountOnEarth + " " +
               recentlyIntroducedString +
               ")";
         }
         else
            statusText = species.numberOfLivingOrganisms + aliveString + ", " + species.numberOfYearsNotExtinct + " " + yearsOldString;

         GameObject speciesStatusLabel = ShowText(
            "SpeciesListViewSpeciesStatusLabel",
            statusText,
            unscaledPosition - new Vector3(
               0,
               newYPosition + distanceBetweenStatusAndNameLabel,
               0
            ),
            statusLabelFontOpacity,
            statusLabelFontSize
         );

         // Created at the unscaled pixel position under the UI collection object, centred 0.4
         // times the label offset below the model, about 86 pixels at 1080 high.
         clickableArea = new GameObject("Clickable area");
         clickableArea.transform.parent = speciesListViewCollectionObject.transform;
         clickableArea.transform.position =
            unscaledPosition -
            new Vector3(0, newYPosition * 0.4f, 0);

         clickableArea.AddComponent<RectTransform>().sizeDelta =
            clickableAreaSize;
         // Starts fully transparent; HighlightClickableArea raises the alpha to show the hover
         // state.
         clickableArea.AddComponent<Image>().color =
            new Color(1, 1, 1, 0);

         clickableAreas.Push(clickableArea.AddComponent(
            typeof(HoverToDelegate)));

         // The marker is parented to the hover area so it is removed together with it.
         if (speciesIsAvailable == false && speciesCanBeUnavailable)
         {
            if (changeSpeciesStatusColor)
               speciesStatusLabel.GetComponent<Text>().color = speciesNotClickableColor;
            Image notClickableIndicator = Instantiate(notAvailableIconPrefab);
            notClickableIndicator.transform.position = unscaledPosition;
            notClickableIndicator.transform.SetParent(clickableArea.transform);
         }

         arrayIndex++;
         currentColumnIndex++;

         if (currentColumnIndex == numberOfSpeciesPerRow)
         {
            currentColumnIndex = 0;
            currentRowIndex++;
         }
         
         // Stops after a full page or at the last species, so a partial last page shows only the
         // remaining species.
         if (currentRowIndex == numberOfRows || n == allSpecies.Length - 1)
         {
            break;
         }
      }

      // Stored last, so these fields still hold the previous arrays if the method returns early.
      this.allSpecies = allSpecies;
      this.availabilities = availabilities;
   }

   /// <summary>
   /// Moves one page forward, clamps the page to an upper bound computed from lastShownSpecies,
   /// then refreshes the controls and rebuilds the grid.
   /// </summary>
   public void GoToNextPage()
   {
      page++;
      int maxPageNumber = (int)Mathf.Ceil((float)(lastShownSpecies.Length /
         (numberOfRows * numberOfSpeciesPerRow))
      );
      if (page > maxPageNumber)
         page = maxPageNumber;

      UpdateArrowButtonsAndPageIndicator();
      ShowSpecies(lastShownSpecies, availabilities);
   }

   /// <summary>
   /// Moves one page back, not below page 0, then refreshes the controls and rebuilds the grid.
   /// </summary>
   public void GoToPreviousPage()
   {
      page--;
      if (page < 0)
         page = 0;

      UpdateArrowButtonsAndPageIndicator();
      ShowSpecies(lastShownSpecies, availabilities);
   }

   /// <summary>
   /// Example: 13 species at 6 per page give 3 pages; the right arrow is hidden on page 2 and the
   /// left arrow on page 0. With a single page the indicator is hidden.
   /// </summary>
   public void UpdateArrowButtonsAndPageIndicator()
   {
      int maxPageNumber = (int)Mathf.Ceil(1f * lastShownSpecies.Length /
         (1f * numberOfSpeciesPerPage));

      if (pageIndicator != null)
         if (maxPageNumber == 1)
            pageIndicator.gameObject.SetActive(false);
         else
         {
            pageIndicator.gameObject.SetActive(true);
            pageIndicator.indexToHighlight = page;
            pageIndicator.amount = maxPageNumber;
            pageIndicator.UpdateView();
         }
      if (rightArrowButton != null)
      {
         // The left arrow is only updated when a right arrow is assigned, so both must be set for
         // the left arrow to be handled.
         if (page == maxPageNumber - 1)
            rightArrowButton.gameObject.SetActive(false);
         else
            rightArrowButton.gameObject.SetActive(true);

         if (page == 0)
            leftArrowButton.gameObject.SetActive(false);
         else
            leftArrowButton.gameObject.SetActive(true);
      }
   }

   /// <summary>
   /// Creates a white, centred 200 by 30 label at the given pixel position under the UI collection
   /// object and returns it so the caller can change it later.
   /// </summary>
   public GameObject ShowText(string name, string text, Vector3 position,
      float opacity, int fontSize)
   {
      GameObject textObject = new GameObject(name);

      textObject.transform.parent = speciesListViewCollectionObject.transform;

      RectTransform rectTransform = (RectTransform)textObject.AddComponent(
         typeof(RectTransform));
      rectTransform.position = position;
      rectTransform.sizeDelta = new Vector3(200, 30, 1);

      Text textElement = (Text)textObject.AddComponent(typeof(Text));
      textElement.text = text;
      // The font is loaded from Resources each time a label is made.
      textElement.font = Resources.Load("Fonts/Muli") as Font;
      textElement.fontSize = fontSize;
      textElement.color = new Color(1, 1, 1, opacity);
      textElement.alignment = TextAnchor.MiddleCenter;

      return textObject;
   }

   public void ActivityToggle(bool animated, SpeciesDefinition[] allSpecies, bool[] availabilities)
   {
      if (active)
         Deactivate(animated);
      else
         Activate(animated, allSpecies, availabilities);
   }

   /// <summary>
   /// Turns all children of organismModelsCanvas back on, including the background hidden by a
   /// finished fade, before ShowSpecies builds page 0.
   /// </summary>
   public void Activate(bool animated, SpeciesDefinition[] allSpecies, bool[] availabilities)
   {
      active = true;

      if (speciesListViewCollectionObject != null)
      {
         speciesListViewCollectionObject.SetActive(true);
      }

      if (organismModelsCanvas != null)
      {
         foreach (Transform tr in organismModelsCanvas.transform)
            tr.gameObject.SetActive(true);
      }
      page = 0;
      ShowSpecies(allSpecies, availabilities);
      UpdateArrowButtonsAndPageIndicator();

      if (animated) FadeInTransparentBackGround();
   }

   /// <summary>
   /// Removes hover areas, option buttons and models but keeps the background so the fade out can
   /// still be seen.
   /// </summary>
   public void Deactivate(bool animated)
   {
      foreach (HoverToDelegate hoverOnlyButton in clickableAreas)
         if (hoverOnlyButton != null)
            Destroy(hoverOnlyButton.gameObject);

      foreach (HoverToDelegate hoverOnlyButton in currentSpeciesOptionButtons)
         if (hoverOnlyButton != null)
            Destroy(hoverOnlyButton.gameObject);

      if (organismModelsCanvas != null)
      {
         foreach (Transform tr in organismModelsCanvas.transform)
         {
            if (tr.gameObject.name == "DarkTransparentBackground")
               continue;
            Destroy(tr.gameObject);
         }
      }

      active = false;
      if (speciesListViewCollectionObject != null)
      {
         speciesListViewCollectionObject.SetActive(false);
      }

      if (animated) FadeOutTransparentBackGround();
   }

   public bool GetActivity()
   {
      return active;
   }

   /// <summary>
   /// Tints the area at the given slot and, unless selecting species, spawns the option buttons
   /// below it; a repeated index does nothing, so the buttons are not rebuilt on every hover event.
   /// </summary>
   public void HighlightClickableArea(int index)
   {
      if (index == indexOfClickableAreaCurrentlyHighlighted)
         return;
      AllClickableAreasBackToNormal();

      indexOfClickableAreaCurrentlyHighlighted = index;
      HoverToDelegate highlightedArea = clickableAreas[index] as HoverToDelegate;

      highlightedArea.gameObject.GetComponent<Image>().color =
         new Color(1, 1, 1, highlightedClickableAreaOpacity);


      HoverToDelegate speciesOptionButton = null;
      currentSpeciesOptionButtons = new HoverToDelegate[orderedSpeciesOptionButtonPrefabs.Length];

      RectTransform parentRectTransform = highlightedArea.gameObject.GetComponent<RectTransform>();
      // Anchor for the buttons: the area's position moved by half its size on both axes.
      Vector3 parentPosition = parentRectTransform.position +
         new Vector3(parentRectTransform.sizeDelta.x * 0.5f, parentRectTransform.sizeDelta.y * 0.5f, 0);
      if (!selectSpeciesModus)
      {
         int i = 0; Vector3 position = Vector3.zero;
         foreach (HoverToDelegate speciesOptionButtonPrefab in orderedSpeciesOptionButtonPrefabs)
         {
            // Buttons are stacked downward, the i-th one (i+1) spacing units below the anchor and
            // half a spacing to the left.
            position = new Vector3(
               parentPosition.x - distanceBetweenSpeciesOptionButtons * 0.5f,
               parentPosition.y - (i + 1) * distanceBetweenSpeciesOptionButtons,
               parentPosition.z
            );

            speciesOptionButton = Instantiate(speciesOptionButtonPrefab, position, Quaternion.identity);
            speciesOptionButton.gameObject.transform.parent = regularCanvas.transform;

            currentSpeciesOptionButtons[i] = speciesOptionButton;

            // Each button's grow starts 0.1 seconds after the one before it.
            if (animated) UIAnimator.Grow(
               currentSpeciesOptionButtons[i].gameObject.GetComponent
               <RectTransform>(), false, 0.5f, i * 0.1f, null);
            i++;
         }

         // With creation locked, the first button is dimmed to disabledButtonOpacity.
         if (lockCreation)
         {
            Color buttonInteractableColor = currentSpeciesOptionButtons[0].gameObject.GetComponent<Image>().color;
            buttonInteractableColor.a = disabledButtonOpacity;
            currentSpeciesOptionButtons[0].gameObject.GetComponent<Image>().color =
               buttonInteractableColor;
         }
      }
   }

   /// <summary>
   /// Clears every tint, destroys the option buttons and resets the highlight index, so the next
   /// HighlightClickableArea call always rebuilds.
   /// </summary>
   public void AllClickableAreasBackToNormal()
   {
      foreach (HoverToDelegate hoverOnlyButton in clickableAreas)
      {
         hoverOnlyButton.gameObject.GetComponent<Image>().color = new Color(1, 1, 1, 0);
      }

      foreach (HoverToDelegate hoverOnlyButton in currentSpeciesOptionButtons)
         if (hoverOnlyButton != null)
            Destroy(hoverOnlyButton.gameObject);
      currentSpeciesOptionButtons = new HoverToDelegate[0];
      indexOfClickableAreaCurrentlyHighlighted = -1;
   }

   public void ShowExterminationWarning()
   {
      alertViewController.ShowExterminateSpeciesAlert();
   }

   /// <summary>
   /// Jumps the background's HSV value to the maximum and starts it moving down to the minimum;
   /// nothing happens if it already sits at the minimum.
   /// </summary>
   public void FadeInTransparentBackGround()
   {
      if (GetTransparentBackGroundDarkness() == minimumBackgroundDarkness)
         return;

      SetTransparentBackGroundDarkness(maximumBackgroundDarkness);
      transparentBackGroundMaterialFadeDirection = -1;
      transparantBackGroundMaterial.SetInt("_Size", 50);
   }

   /// <summary>
   /// Starts the background's HSV value moving up to the maximum, where Update hides the
   /// background; nothing happens if it is already at the maximum.
   /// </summary>
   public void FadeOutTransparentBackGround()
   {
      if (GetTransparentBackGroundDarkness() == maximumBackgroundDarkness)
         return;
      transparentBackGroundMaterialFadeDirection = 1;
      transparantBackGroundMaterial.SetInt("_Size", 0);
   }

   /// <summary>
   /// The darkness level is the HSV value of the material's colour; hue and saturation are ignored.
   /// </summary>
   public float GetTransparentBackGroundDarkness()
   {
      float hue, saturation, value;
      Color.RGBToHSV(transparantBackGroundMaterial.color, out hue,
         out saturation, out value);
      return value;
   }

   /// <summary>
   /// Sets only the HSV value and keeps the hue and saturation. HSVToRGB returns an opaque colour,
   /// so the original alpha is copied back afterward.
   /// </summary>
   public void SetTransparentBackGroundDarkness(float darkness)
   {
      float hue, saturation, value;
      Color originalColor = transparantBackGroundMaterial.color;
      Color.RGBToHSV(originalColor, out hue,
         out saturation, out value);
      transparantBackGroundMaterial.color = Color.HSVToRGB(hue, saturation,
         darkness);
      float alpha = originalColor.a;
      Color materialColor = transparantBackGroundMaterial.color;
      materialColor.a = alpha;
      transparantBackGroundMaterial.color = materialColor;
   }
}
