/*
 * Draws a simulated world of plants and animals on a scenario terrain, and drives the camera over
 * it as a Unity component. LoadWorldModel creates the terrain and reads its named children into
 * area corners, cell sizes, camera presets and effects. ShowState turns each WorldState into plant
 * and animal views per area and cell, reusing earlier views and cached template objects where it
 * can; UpdateAnimationsBetweenWorldStates then moves animals along their travels between two
 * states. Camera input (rotate, pan, zoom, focus, presets) only sets a goal through
 * GraduallyMoveCameraTo, and Update moves the camera toward that goal each frame. Update also
 * drives dropping organisms, rising icons and the day-night lerps. Grid mapping, terrain raycasts
 * and heat maps read what LoadWorldModel set up, so it must run before them.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Boo.Lang.Runtime;
using UnityEngine;

/// <summary>
/// Each area is a 10 by 10 grid, so a cell index runs from 0 to 99, with column = index % 10 and
/// row = index / 10. Every per-area array here holds 100 entries. The per-area get and set helpers
/// recognise area indices 0, 1 and 2 only.
/// </summary>
[Serializable]
public class WorldView : MonoBehaviour
{
	public virtual void Start()
	{
		this.debugAreas = false;
		this.debugCameraFocusPoint = false;
		// Both rotates an animal toward its travel heading and tilts it to the terrain slope; see
		// UpdateAnimationsBetweenWorldStates.
		this.animalRotationDebugModus = AnimalRotationDebugModus.Both;
		this.timeSpeed = TimeSpeedModus.Normal;
		this.cameraIntroAnimationStage = CameraIntroAnimationStage.None;
		// One view slot per cell. A null slot means nothing is shown on that cell, and the loops
		// below skip null slots.
		this.plantViewsArea0 = new PlantView[100];
		this.plantViewsArea1 = new PlantView[100];
		this.plantViewsArea2 = new PlantView[100];
		this.animalViewsArea0 = new AnimalView[100];
		this.animalViewsArea1 = new AnimalView[100];
		this.animalViewsArea2 = new AnimalView[100];
		// This one importer is shared by every plant view, animal view and builder created here,
		// and it receives the body-part bundles.
		this.organismObjectFileImporter = new OrganismObjectFileImporter();
		this.organismObjectFileImporter.bodyPartBundles = this.bodyPartBundles;
		this.predefinedLocationVariationArea0 = new Vector3[100];
		this.predefinedLocationVariationArea1 = new Vector3[100];
		this.predefinedLocationVariationArea2 = new Vector3[100];
		// A zero vector marks a cell as having no stored location. WorldAreaIndexToLocationOnPlane
		// then computes the location from the grid.
		for (int i = 0; i < 100; i++)
		{
			this.SetPredefinedLocationVariation(0, i, Vector3.zero);
			this.SetPredefinedLocationVariation(1, i, Vector3.zero);
			this.SetPredefinedLocationVariation(2, i, Vector3.zero);
		}
		// One table per area, mapping a cell index to the last end position computed for an animal
		// travelling to that cell. CalculatePositionBasedOnTravel fills it.
		this.latestAnimalLocationsOnCellWithIndex[0] = new Hashtable();
		this.latestAnimalLocationsOnCellWithIndex[1] = new Hashtable();
		this.latestAnimalLocationsOnCellWithIndex[2] = new Hashtable();
		this.plantViewInFocus = null;
		this.animalViewInFocus = null;
		if (this.worldCamera != null)
		{
			HighlightingSystem.HighlightingRenderer component = this.worldCamera.GetComponent<HighlightingSystem.HighlightingRenderer>();
			if (component != null)
			{
				component.iterations = 4;
			}
		}
		// Keys are camera-to-focus distance thresholds and values are pan speeds.
		// MoveCameraRelative uses the largest speed whose threshold the distance exceeds, so a
		// distance of 50 exceeds 0, 30 and 40 and gets speed 30.
		this.translationSpeedsPerCameraHeight = new Hashtable();
		this.translationSpeedsPerCameraHeight[0] = 15;
		this.translationSpeedsPerCameraHeight[30] = 20;
		this.translationSpeedsPerCameraHeight[40] = 30;
		this.translationSpeedsPerCameraHeight[70] = 45;
		this.translationSpeedsPerCameraHeight[100] = 60;
		// The screen width is read once at start and is not refreshed when the window size
		// changes.
		this.screenWidth = (float)Screen.width;
	}

	public virtual void Update()
	{
		// The intro stages take precedence over everything else. Only one camera mover runs per
		// frame, so vertical movement waits until a gradual move has finished.
		if (this.cameraIntroAnimationStage == CameraIntroAnimationStage.Rotating)
		{
			this.UpdateCameraPositionDuringIntroRotatingStage(Time.deltaTime);
		}
		else if (this.cameraIntroAnimationStage == CameraIntroAnimationStage.Zooming)
		{
			this.UpdateCameraPositionDuringIntroZoomingStage(Time.deltaTime);
		}
		else if (this.movingCamera)
		{
			this.UpdateCameraPositionDuringGeneralMovement(Time.deltaTime);
		}
		else if (this.movingCameraVerticallyWithDelta != 0f)
		{
			this.MoveCameraVertically(Time.deltaTime);
		}
		// Plant views get a per-frame Update in all three areas; animal views get none here.
		foreach (PlantView plantView in this.plantViewsArea0)
		{
			if (plantView != null)
			{
				plantView.Update();
			}
		}
		foreach (PlantView plantView in this.plantViewsArea1)
		{
			if (plantView != null)
			{
				plantView.Update();
			}
		}
		foreach (PlantView plantView in this.plantViewsArea2)
		{
			if (plantView != null)
			{
				plantView.Update();
			}
		}
		// An organism being dropped falls by speed times deltaTime each frame until it reaches the
		// goal height set by DropCarriedOrganism.
		if (this.droppingCarriedOrganism != null)
		{
			float droppedHeight = this.droppingCarriedOrganism.transform.position.y - this.currentOrganismDroppingSpeed * Time.deltaTime;
			Vector3 droppingPosition = this.droppingCarriedOrganism.transform.position;
			droppingPosition.y = droppedHeight;
			this.droppingCarriedOrganism.transform.position = droppingPosition;
			if (this.droppingCarriedOrganism.transform.position.y <= this.goalHeightOfOrganismBeingDropped)
			{
				Vector3 landedPosition = this.droppingCarriedOrganism.transform.position;
				// On landing, y is set to the carry hover distance, not to the goal height; the
				// dust effect below is placed at the goal height.
				landedPosition.y = this.distancePlantBeingCarriedAroundAboveGroundPlane;
				this.droppingCarriedOrganism.transform.position = landedPosition;
				if (this.dustEffectWhenLandingPrefab != null)
				{
					Vector3 dustPosition = this.droppingCarriedOrganism.transform.position;
					dustPosition.y = this.goalHeightOfOrganismBeingDropped;
					Quaternion dustRotation = Quaternion.identity;
					// The dust prefab is tilted -90 degrees around x.
					dustRotation.eulerAngles = new Vector3(-90f, 0f, 0f);
					UnityEngine.Object.Instantiate<GameObject>(this.dustEffectWhenLandingPrefab, dustPosition, dustRotation);
				}
				// The landing callback is called with no arguments and must be assigned before any
				// drop starts, because it is called without a null check.
				this.organismBeingDroppedTouchedGroundCallBack.Call(new object[0]);
				UnityEngine.Object.Destroy(this.droppingCarriedOrganism);
			}
			// The fall speed doubles each frame until it reaches the maximum, then is clamped to
			// it. Starting from a quarter of a maximum of 30, it goes 7.5, 15, 30.
			if (this.currentOrganismDroppingSpeed < this.maximumOrganismDroppingSpeed)
			{
				this.currentOrganismDroppingSpeed *= 2f;
			}
			else if (this.currentOrganismDroppingSpeed > this.maximumOrganismDroppingSpeed)
			{
				this.currentOrganismDroppingSpeed = this.maximumOrganismDroppingSpeed;
			}
		}
		RisingIconView risingIconView = null;
		// Null entries are skipped. Each icon's rotation is set to look along the camera-to-icon
		// direction, so it keeps facing the view.
		foreach (object icon in this.risingIcons)
		{
			if (RuntimeServices.EqualityOperator(icon, null))
			{
				continue;
			}
			risingIconView = (icon as RisingIconView);
			risingIconView.gameObject.transform.rotation = Quaternion.LookRotation(risingIconView.gameObject.transform.position - this.worldCamera.transform.position);
		}
		// A stage of 1 means idle; UpdateColorsForNightCycle resets it to 0. Each frame lerps the
		// current colour toward the goal by the growing stage, so the change speeds up, and the
		// last step (stage of 1 or more) lands exactly on the goal. At speed 0.25 the stage
		// reaches 1 after about 4 seconds.
		if (this.nightCycleColorLerpingStage < 1f)
		{
			this.nightCycleColorLerpingStage += Time.deltaTime * this.nightCycleColorLerpingSpeed;
			this.sunLight.color = Color.Lerp(this.sunLight.color, this.goalSunColor, this.nightCycleColorLerpingStage);
			// The settings value is read, changed and assigned back as a whole, so the profile
			// picks up the new log offset.
			UnityEngine.PostProcessing.ColorGradingModel.Settings currentSettings = this.profile.colorGrading.settings;
			Color offset = Color.Lerp(currentSettings.colorWheels.log.offset, this.goalColorGradingColor, this.nightCycleColorLerpingStage);
			UnityEngine.PostProcessing.ColorGradingModel.Settings newSettings = this.profile.colorGrading.settings;
			newSettings.colorWheels.log.offset = offset;
			this.profile.colorGrading.settings = newSettings;
		}
		// Sun intensity lerps the same way, restarted by SetSunLightFactor.
		if (this.sunLightIntensityLerpingStage < 1f)
		{
			this.sunLightIntensityLerpingStage += Time.deltaTime * this.sunLightIntensityLerpingSpeed;
			this.sunLight.intensity = Mathf.Lerp(this.sunLight.intensity, this.goalSunIntensity, this.sunLightIntensityLerpingStage);
		}
		// The debug ball hovers 10 units above the focus point. The frame that creates it returns
		// early, and later frames move it.
		if (this.debugCameraFocusPoint && this.debugBall != null)
		{
			if (this.currentDebugBallForFocusPoint == null)
			{
				this.currentDebugBallForFocusPoint = UnityEngine.Object.Instantiate<GameObject>(this.debugBall, this.cameraFocusPointOnPlane + new Vector3(0f, 10f, 0f), Quaternion.identity);
				return;
			}
			this.currentDebugBallForFocusPoint.transform.position = this.cameraFocusPointOnPlane + new Vector3(0f, 10f, 0f);
		}
	}

	public virtual void LoadWorldModel(int scenarioIndex)
	{
		// A scenario loads only once. The mainland object found during loading blocks any later
		// call.
		if (this.mainLandObject != null)
		{
			return;
		}
		// Scenario index 999 is treated as scenario 0. Any other index must be valid for
		// scenarioBundles.
		if (scenarioIndex == 999)
		{
			scenarioIndex = 0;
		}
		AssetBundle assetBundle = this.scenarioBundles[scenarioIndex];
		GameObject terrain = UnityEngine.Object.Instantiate<GameObject>(assetBundle.LoadAsset<GameObject>("terrain"));
		terrain.layer = this.terrainLayerIndex;
		// The terrain prefab is given a fixed scale of 73 and a fixed offset, and the grow areas
		// are measured after that transform is applied.
		terrain.transform.localScale = new Vector3(73f, 73f, 73f);
		terrain.transform.position = new Vector3(22f, -15f, 22f);
		global::UnityScript.Lang.Array lowerLeftCornerList = new global::UnityScript.Lang.Array();
		global::UnityScript.Lang.Array centerList = new global::UnityScript.Lang.Array();
		global::UnityScript.Lang.Array presetLocationList = new global::UnityScript.Lang.Array();
		global::UnityScript.Lang.Array presetRotationList = new global::UnityScript.Lang.Array();
		global::UnityScript.Lang.Array cellSizeList = new global::UnityScript.Lang.Array();
		// Each child of the terrain is handled by the first branch whose name test it matches. The
		// Event0 test after the chain runs separately, so an Event0 object can also match an
		// earlier branch.
		foreach (object obj in terrain.transform)
		{
			Transform child = (Transform)obj;
			// The main camera pose is also the target of the intro zoom stage. It is only taken
			// when a camera is assigned.
			if (child.gameObject.name == "CameraMainPosition" && this.worldCamera != null)
			{
				this.cameraMainPosition = child.gameObject.transform.position;
				this.cameraMainRotation = child.gameObject.transform.rotation;
				this.worldCamera.transform.position = this.cameraMainPosition;
				this.worldCamera.transform.rotation = this.cameraMainRotation;
			}
			else if (child.gameObject.name == "CameraOverviewPosition")
			{
				// This overwrites the inspector default start position for the intro animation.
				this.cameraIntroAnimationStartPosition = child.gameObject.transform.position;
				this.cameraIntroStartRotation = child.gameObject.transform.rotation;
			}
			else if (child.gameObject.name == "CameraPreset.001" || child.gameObject.name == "CameraPreset.002" || child.gameObject.name == "CameraPreset.003")
			{
				// Presets are kept in the order the children are found.
				// MoveCameraToPresetPositionWithIndex uses that order, and so does the area index
				// it passes on.
				presetLocationList.Push(child.gameObject.transform.position);
				presetRotationList.Push(child.gameObject.transform.rotation);
			}
			else if (child.gameObject.name == "GrowArea.001" || child.gameObject.name == "GrowArea.002" || child.gameObject.name == "GrowArea.003")
			{
				// The area's lower-left corner comes from the renderer bounds minimum, and its
				// center from the transform position. The list order defines the area indices 0, 1
				// and 2.
				lowerLeftCornerList.Push(child.gameObject.GetComponent<Renderer>().bounds.min);
				centerList.Push(child.gameObject.transform.position);
				child.gameObject.SetActive(false);
				Vector3 size = child.gameObject.GetComponent<Renderer>().bounds.size;
				// Cell size is the mean of the x and z extents divided by 10, giving one grid step
				// across a 10 by 10 grid. Extents of 50 and 70 give 6.
				cellSizeList.Push((size.x + size.z) / 20f);
			}
			else if (child.gameObject.name == "Sea" || child.gameObject.name == "River")
			{
				child.gameObject.GetComponent<Renderer>().material = this.waterMaterial;
				child.gameObject.GetComponent<Renderer>().castShadows = false;
				// The water views are kept so SetTimeSpeed can scale their animation speed.
				this.animatedWaterViews.Add((AnimatedWaterView)child.gameObject.AddComponent(typeof(AnimatedWaterView)));
			}
			else if (this.GameObjectNameStartsWith(child.gameObject, "SurfaceRock") || this.GameObjectNameStartsWith(child.gameObject, "SideRock"))
			{
				child.gameObject.GetComponent<Renderer>().material = this.greyRockMaterial;
			}
			else if (this.GameObjectNameStartsWith(child.gameObject, "Mainland"))
			{
				child.gameObject.GetComponent<Renderer>().material = this.brownRockMaterial;
				// The mesh collider on the terrain layer is what every terrain raycast in this
				// class hits. Storing mainLandObject also marks the scenario as loaded.
				child.gameObject.layer = this.terrainLayerIndex;
				child.gameObject.AddComponent<MeshCollider>();
				this.mainLandObject = child.gameObject;
			}
			else if (this.GameObjectNameStartsWith(child.gameObject, "CloudsPosition") && this.weatherView != null)
			{
				// A cloud marker only passes its height to the weather view and is then hidden.
				this.weatherView.SetCloudHeight(child.gameObject.transform.position.y);
				child.gameObject.SetActive(false);
			}
			else if (this.GameObjectNameEndsWith(child.gameObject, "Meteorite"))
			{
				child.gameObject.GetComponent<Renderer>().material = this.greyRockMaterial;
			}
			else if (this.GameObjectNameEndsWith(child.gameObject, "Fire"))
			{
				// Fire and smoke are parented to the marker child and placed at its position.
				// Their particle systems are tracked so SetAnimationsToSpeedWithIndex can pause
				// them.
				GameObject fire = UnityEngine.Object.Instantiate<GameObject>(this.firePrefab);
				fire.transform.SetParent(child, false);
				fire.transform.position = child.position;
				this.particleSystems.Add(fire.GetComponent<ParticleSystem>());
				GameObject smoke = UnityEngine.Object.Instantiate<GameObject>(this.smokePrefab);
				smoke.transform.SetParent(child, false);
				smoke.transform.position = child.position;
				this.particleSystems.Add(smoke.GetComponent<ParticleSystem>());
			}
			else if (this.GameObjectNameEndsWith(child.gameObject, "SmokeCloud"))
			{
				// Smoke clouds are not added to particleSystems, so time speed changes do not
				// pause them.
				GameObject smokeCloud = UnityEngine.Object.Instantiate<GameObject>(this.smokeCloudPrefab);
				smokeCloud.transform.SetParent(child, false);
				smokeCloud.transform.position = child.position;
			}
			if (this.GameObjectNameStartsWith(child.gameObject, "Event0"))
			{
				// Event objects start hidden until ActivateEventRelatedObjects shows them.
				child.gameObject.SetActive(false);
				this.event0GameObjects.Add(child.gameObject);
			}
		}
		this.areaLowerLeftCorners = (lowerLeftCornerList.ToBuiltin(typeof(Vector3)) as Vector3[]);
		this.areaCenters = (centerList.ToBuiltin(typeof(Vector3)) as Vector3[]);
		this.cameraPresetLocations = (presetLocationList.ToBuiltin(typeof(Vector3)) as Vector3[]);
		this.cameraPresetRotations = (presetRotationList.ToBuiltin(typeof(Quaternion)) as Quaternion[]);
		this.cellSizesPerArea = (cellSizeList.ToBuiltin(typeof(float)) as float[]);
		// This order matters: the focus point and the restricted area both read the corner and
		// cell-size arrays assigned just above.
		this.MoveCameraFocusPointToCenterOfAreaWithIndex(0);
		this.SetCameraFocusPointRestrictedArea();
		if (this.debugAreas)
		{
			int areaIndex = 0;
			foreach (Vector3 corner in this.areaLowerLeftCorners)
			{
				UnityEngine.Object.Instantiate<GameObject>(this.debugBall, corner, Quaternion.identity);
				// The debug balls mark each area's four corners at 0 and 10 cell sizes along x and
				// z.
				UnityEngine.Object.Instantiate<GameObject>(this.debugBall, corner + new Vector3(10f * this.cellSizesPerArea[areaIndex], 0f, 0f), Quaternion.identity);
				UnityEngine.Object.Instantiate<GameObject>(this.debugBall, corner + new Vector3(0f, 0f, 10f * this.cellSizesPerArea[areaIndex]), Quaternion.identity);
				UnityEngine.Object.Instantiate<GameObject>(this.debugBall, corner + new Vector3(10f * this.cellSizesPerArea[areaIndex], 0f, 10f * this.cellSizesPerArea[areaIndex]), Quaternion.identity);
				areaIndex++;
			}
		}
	}

	public virtual void CreateSoftnessTexture(float[] area0, float[] area1, float[] area2)
	{
		// Each Create...Texture method builds a texture from the three areas' per-cell values
		// through one gradient and keeps it until the matching Show...HeatMap applies it to the
		// mainland.
		this.softnessTexture = HeatTexture.CreateHeatTextureForAreaValues(area0, area1, area2, this.softnessGradient);
	}

	public virtual void CreateShallowGroundwaterTexture(float[] area0, float[] area1, float[] area2)
	{
		this.shallowGroundwaterTexture = HeatTexture.CreateHeatTextureForAreaValues(area0, area1, area2, this.shallowGroundWaterGradient);
	}

	public virtual void CreateDeepGroundwaterTexture(float[] area0, float[] area1, float[] area2)
	{
		this.deepGroundwaterTexture = HeatTexture.CreateHeatTextureForAreaValues(area0, area1, area2, this.deepGroundWaterGradient);
	}

	public virtual void CreateTemperatureTexture(float[] area0, float[] area1, float[] area2)
	{
		this.temperatureTexture = HeatTexture.CreateHeatTextureForAreaValues(area0, area1, area2, this.temperatureGradient);
	}

	public virtual void CreateWindStrengthTexture(float[] area0, float[] area1, float[] area2)
	{
		this.windStrengthTexture = HeatTexture.CreateHeatTextureForAreaValues(area0, area1, area2, this.windStrengthGradient);
	}

	public virtual GameObject ShowState(WorldState state)
	{
		// A fresh container collects every view of this state, so the previous state's leftovers
		// can be dropped as a whole.
		GameObject worldStateGameObject = new GameObject("worldStateGameObject");
		this.gameObjectsNewlyGenerated = new global::UnityScript.Lang.Array();
		// The area index is also the index into the state's travel and arrival tables.
		for (int i = 0; i < state.areas.Length; i++)
		{
			this.ShowLifeFormsInArea(state.areas[i], i, worldStateGameObject, (Hashtable)state.travelsPerAreaBySource[i], (Hashtable)state.sourcesOfArrivalsAtCellIndices[i]);
		}
		if (this.pollenParticleSystem != null)
		{
			// Pollen capacity depends only on the plant count of area 0; for example, 20 pollen
			// per plant and 15 plants allow 300 particles.
			this.pollenParticleSystem.maxParticles = this.pollenPerPlant * state.areas[0].allPlants.Length;
		}
		// The old container is handled only after ShowLifeFormsInArea has moved the reused views
		// into the new container, so reused views survive when the old one is destroyed or hidden.
		if (this.lastWorldStateGameObject != null)
		{
			if (this.useContinuousCleaning)
			{
				UnityEngine.Object.Destroy(this.lastWorldStateGameObject);
			}
			else
			{
				this.lastWorldStateGameObject.name = "Old worldstate game object";
				this.lastWorldStateGameObject.SetActive(false);
				// Unless continuous cleaning is on, old containers are kept inactive. Once more
				// than 25 pile up, all are destroyed and unused assets are unloaded in one batch.
				this.oldWorldStateObjects.Push(this.lastWorldStateGameObject);
				if (this.oldWorldStateObjects.Count > 25)
				{
					foreach (object obj in this.oldWorldStateObjects)
					{
						GameObject oldObject = (GameObject)obj;
						UnityEngine.Object.Destroy(oldObject);
					}
					Resources.UnloadUnusedAssets();
					this.oldWorldStateObjects = new global::UnityScript.Lang.Array();
				}
			}
		}
		this.lastWorldStateGameObject = worldStateGameObject;
		// Marks the next state as following this one, which lets the next ShowLifeFormsInArea
		// reuse views per cell.
		this.lastWorldStateWasYesterday = true;
		return worldStateGameObject;
	}

	/// <summary>
	/// Rebuilds the view arrays of one area: each plant or animal either keeps its previous view on
	/// the same cell, or gets a view built from the description cache. Age, fruit, walking, eating
	/// and crying state are then applied. The arrays built here replace the stored ones, so a cell
	/// with no organism in this state ends up null.
	/// </summary>
	public virtual void ShowLifeFormsInArea(WorldArea area, int areaIndex, GameObject newWorldStateGameObject, Hashtable travels, Hashtable arrivals)
	{
		float animationSpeed;
		if (this.windAnimationSpeeds != null)
		{
			// The wind animation speed is indexed by the numeric time-speed mode, and falls back
			// to 0.1 when no speeds are configured.
			animationSpeed = this.windAnimationSpeeds[(int)this.timeSpeed];
		}
		else
		{
			animationSpeed = 0.1f;
		}
		int organismIndex = 0;
		PlantView[] newPlantViews = new PlantView[100];
		AnimalView[] newAnimalViews = new AnimalView[100];
		int cellIndex = 0;
		PlantView[] plantViewsForArea = this.GetPlantViewsForArea(areaIndex);
		foreach (LivingPlant livingPlant in area.allPlants)
		{
			// cellIndicesOfPlants runs in step with allPlants, so organismIndex picks the cell of
			// the current plant.
			cellIndex = area.cellIndicesOfPlants[organismIndex];
			// A plant keeps its old view only when the states follow each other, a view already
			// sits on that cell, and the plant is older than 0 or an organism is being carried.
			// Otherwise, for example for a new plant of age 0, the view is rebuilt.
			if (this.lastWorldStateWasYesterday && (livingPlant.age > 0 || this.organismCarryingAround != null) && !RuntimeServices.EqualityOperator(plantViewsForArea[cellIndex], null))
			{
				newPlantViews[cellIndex] = plantViewsForArea[cellIndex];
				if (this.currentWorldViewModus != WorldViewModus.Models)
				{
					newPlantViews[cellIndex].UseAbstractedForm(true);
				}
			}
			else
			{
				// The minified description is the key for every cache of template objects and stem
				// centers.
				string minifiedDescription = livingPlant.definition.CreateMinifiedDescription();
				newPlantViews[cellIndex] = new PlantView(this.plantModelScale);
				Vector3 plantLocation = this.WorldAreaIndexToLocationOnPlane(cellIndex, areaIndex, this.takeTerrainHeightIntoAccount, this.randomRotationAndPlaceForPlants);
				// The computed location is stored for the cell. Later calls for this cell then
				// return it instead of a new random position, until the cell's entry is
				// overwritten.
				this.SetPredefinedLocationVariation(areaIndex, cellIndex, plantLocation);
				// When the description is cached, the view is given the cached young and old
				// objects and stem centers instead of building new meshes.
				if (this.gameObjectsOldVersionForMinifiedDescriptions.ContainsKey(minifiedDescription))
				{
					newPlantViews[cellIndex].gameObjectYoungVersion = (this.gameObjectsYoungVersionForMinifiedDescriptions[minifiedDescription] as GameObject);
					newPlantViews[cellIndex].gameObjectOldVersion = (this.gameObjectsOldVersionForMinifiedDescriptions[minifiedDescription] as GameObject);
					newPlantViews[cellIndex].centerPointOfStem = (Vector3)this.centerPointsOfStemForMinifiedDescriptions[minifiedDescription];
					newPlantViews[cellIndex].centerPointOfStemOldVersion = (Vector3)this.centerPointsOfStemForMinifiedDescriptionsOldVersion[minifiedDescription];
					newPlantViews[cellIndex].Start(livingPlant.definition, plantLocation, this.builderSubdividerIterations, animationSpeed);
					if (this.randomRotationAndPlaceForPlants)
					{
						// A stored rotation of 0 means none has been recorded yet, so the first
						// build picks a random angle and keeps it; later rebuilds on the cell
						// reuse that angle.
						if (this.GetRecentRotation(areaIndex, cellIndex) == 0f)
						{
							this.SetRecentRotation(areaIndex, cellIndex, newPlantViews[cellIndex].RotateRandomly());
						}
						else
						{
							newPlantViews[cellIndex].SetRotation(this.GetRecentRotation(areaIndex, cellIndex));
						}
					}
				}
				else
				{
					// On a cache miss the view builds its meshes from the definition. Copies of
					// the detailed object, with their own material, are hidden and stored as
					// templates for later plants with the same description.
					newPlantViews[cellIndex].organismObjectFileImporter = this.organismObjectFileImporter;
					newPlantViews[cellIndex].Start(livingPlant.definition, plantLocation, this.builderSubdividerIterations, animationSpeed);
					GameObject copyOfDetailedGameObject = newPlantViews[cellIndex].GetCopyOfDetailedGameObject(false);
					WorldView.CloneMaterialForGameObject(copyOfDetailedGameObject);
					copyOfDetailedGameObject.SetActive(false);
					this.gameObjectsOldVersionForMinifiedDescriptions[minifiedDescription] = copyOfDetailedGameObject;
					this.centerPointsOfStemForMinifiedDescriptions[minifiedDescription] = newPlantViews[cellIndex].centerPointOfStem;
					this.centerPointsOfStemForMinifiedDescriptionsOldVersion[minifiedDescription] = newPlantViews[cellIndex].centerPointOfStemOldVersion;
					if (this.useYoungVersions)
					{
						copyOfDetailedGameObject = newPlantViews[cellIndex].GetCopyOfDetailedGameObject(true);
						WorldView.CloneMaterialForGameObject(copyOfDetailedGameObject);
						copyOfDetailedGameObject.SetActive(false);
						this.gameObjectsYoungVersionForMinifiedDescriptions[minifiedDescription] = copyOfDetailedGameObject;
					}
					if (this.randomRotationAndPlaceForPlants)
					{
						this.SetRecentRotation(areaIndex, cellIndex, newPlantViews[cellIndex].RotateRandomly());
					}
				}
				// The names get the cell index appended, so objects from different cells can be
				// told apart.
				newPlantViews[cellIndex].gameObjectYoungVersion.transform.name = newPlantViews[cellIndex].gameObjectYoungVersion.transform.name + cellIndex.ToString();
				newPlantViews[cellIndex].gameObjectOldVersion.transform.name = newPlantViews[cellIndex].gameObjectOldVersion.transform.name + cellIndex.ToString();
				newPlantViews[cellIndex].SetAnimationSpeed(newPlantViews[cellIndex].gameObjectYoungVersion.GetComponent<Animator>(), animationSpeed);
				newPlantViews[cellIndex].SetAnimationSpeed(newPlantViews[cellIndex].gameObjectOldVersion.GetComponent<Animator>(), animationSpeed);
				if (this.useStylisticFog)
				{
					this.UpdateStylisticFogForPlantView(newPlantViews[cellIndex]);
				}
				// Both objects are listed as newly generated for this state.
				this.gameObjectsNewlyGenerated.Push(newPlantViews[cellIndex].gameObjectYoungVersion);
				this.gameObjectsNewlyGenerated.Push(newPlantViews[cellIndex].gameObjectOldVersion);
				if (this.currentWorldViewModus != WorldViewModus.Models)
				{
					newPlantViews[cellIndex].UseAbstractedForm(true);
				}
			}
			// A manually added plant that still shows its young version is grown old at once;
			// every other plant's look follows its age.
			if (newPlantViews[cellIndex].currentlyShowingYoungVersion && livingPlant.manuallyAdded)
			{
				newPlantViews[cellIndex].GrowOld();
			}
			else
			{
				newPlantViews[cellIndex].UpdateAppearanceForAge(livingPlant.age);
			}
			newPlantViews[cellIndex].gameObjectYoungVersion.transform.parent = newWorldStateGameObject.transform;
			newPlantViews[cellIndex].gameObjectOldVersion.transform.parent = newWorldStateGameObject.transform;
			int fruitIndex = 0;
			float fruitProgress = default(float);
			foreach (float energySaved in livingPlant.energySavedPerFruit)
			{
				// An energy value of -1 means the fruit slot has nothing stored yet, so its
				// progress is 0. Otherwise progress is energy saved over energy needed, so 3 of 12
				// gives 0.25.
				if (energySaved == -1f)
				{
					fruitProgress = 0f;
				}
				else
				{
					fruitProgress = energySaved / livingPlant.energyNeededForFruitProduction;
				}
				newPlantViews[cellIndex].AnimateFruitProgress(fruitIndex, fruitProgress);
				fruitIndex++;
			}
			organismIndex++;
		}
		this.SetPlantViewsForArea(areaIndex, newPlantViews);
		organismIndex = 0;
		AnimalView[] animalViewsForArea = this.GetAnimalViewsForArea(areaIndex);
		foreach (LivingAnimal livingAnimal in area.allAnimals)
		{
			// Animals reuse the view on the same cell without the age rule that plants have.
			cellIndex = area.cellIndicesOfAnimals[organismIndex];
			if (this.lastWorldStateWasYesterday && !RuntimeServices.EqualityOperator(animalViewsForArea[cellIndex], null))
			{
				newAnimalViews[cellIndex] = animalViewsForArea[cellIndex];
				if (this.currentWorldViewModus != WorldViewModus.Models)
				{
					newAnimalViews[cellIndex].UseAbstractedForm(true);
				}
			}
			else if (this.lastWorldStateWasYesterday && !RuntimeServices.EqualityOperator(arrivals[cellIndex], null))
			{
				newAnimalViews[cellIndex] = animalViewsForArea[RuntimeServices.UnboxInt32(arrivals[cellIndex])];
				// The Organism prefix is what GetCellIndexOfOrganismUnderCursor looks for when
				// picking objects under the cursor.
				newAnimalViews[cellIndex].gameObject.name = "Organism" + cellIndex;
			}
			else
			{
				string minifiedDescription = livingAnimal.definition.CreateMinifiedDescription();
				newAnimalViews[cellIndex] = new AnimalView(this.animalModelScale);
				// Animals get no random placement. The lift is sizeFactorWhenYoung times the sink
				// correction; with the defaults 0.5 times (0, 0.5, 0) gives 0.25 up.
				Vector3 animalLocation = this.WorldAreaIndexToLocationOnPlane(cellIndex, areaIndex, this.takeTerrainHeightIntoAccount, false) + this.sizeFactorWhenYoung * this.animalsSinkInGroundCorrection;
				// Animals share the same description-keyed template caches as plants.
				if (this.gameObjectsOldVersionForMinifiedDescriptions.ContainsKey(minifiedDescription))
				{
					newAnimalViews[cellIndex].gameObjectYoungVersion = (this.gameObjectsYoungVersionForMinifiedDescriptions[minifiedDescription] as GameObject);
					newAnimalViews[cellIndex].gameObjectYoungVersion.name = "Organism" + cellIndex;
					newAnimalViews[cellIndex].gameObjectOldVersion = (this.gameObjectsOldVersionForMinifiedDescriptions[minifiedDescription] as GameObject);
					newAnimalViews[cellIndex].gameObjectOldVersion.name = "Organism" + cellIndex;
					newAnimalViews[cellIndex].centerPointOfTorso = (Vector3)this.centerPointsOfTorsoForMinifiedDescriptions[minifiedDescription];
					newAnimalViews[cellIndex].Start(livingAnimal.definition, animalLocation, this.builderSubdividerIterations, this.animalAnimatorController);
				}
				else
				{
					newAnimalViews[cellIndex].organismObjectFileImporter = this.organismObjectFileImporter;
					newAnimalViews[cellIndex].Start(livingAnimal.definition, animalLocation, this.builderSubdividerIterations, this.animalAnimatorController);
					GameObject copyOfDetailedGameObject = newAnimalViews[cellIndex].GetCopyOfDetailedGameObject(false);
					// Animations are created on each template copy so that later animals built
					// from the cache can play them.
					newAnimalViews[cellIndex].CreateAnimations(copyOfDetailedGameObject, copyOfDetailedGameObject.GetComponent<Animation>(), null);
					copyOfDetailedGameObject.SetActive(false);
					this.gameObjectsOldVersionForMinifiedDescriptions[minifiedDescription] = copyOfDetailedGameObject;
					this.centerPointsOfTorsoForMinifiedDescriptions[minifiedDescription] = newAnimalViews[cellIndex].centerPointOfTorso;
					WorldView.CloneMaterialForGameObject(copyOfDetailedGameObject);
					if (this.useYoungVersions)
					{
						copyOfDetailedGameObject = newAnimalViews[cellIndex].GetCopyOfDetailedGameObject(true);
						newAnimalViews[cellIndex].CreateAnimations(copyOfDetailedGameObject, copyOfDetailedGameObject.GetComponent<Animation>(), null);
						WorldView.CloneMaterialForGameObject(copyOfDetailedGameObject);
						copyOfDetailedGameObject.SetActive(false);
						this.gameObjectsYoungVersionForMinifiedDescriptions[minifiedDescription] = copyOfDetailedGameObject;
					}
				}
				// The view is tilted to the terrain slope at its spawn location before any walking
				// rotation is applied.
				newAnimalViews[cellIndex].gameObject.transform.rotation = this.GetTerrainSlopeOnLocation(animalLocation) * newAnimalViews[cellIndex].gameObject.transform.rotation;
				newAnimalViews[cellIndex].gameObject.transform.name = newAnimalViews[cellIndex].gameObject.transform.name + cellIndex.ToString();
				this.gameObjectsNewlyGenerated.Push(newAnimalViews[cellIndex].gameObjectOldVersion);
				this.gameObjectsNewlyGenerated.Push(newAnimalViews[cellIndex].gameObjectYoungVersion);
				if (this.currentWorldViewModus != WorldViewModus.Models)
				{
					newAnimalViews[cellIndex].UseAbstractedForm(true);
				}
				// Slow animals get an extra speed correction. With factor 7 and correction 5,
				// speed 0.5 gives 3.5, and speed 0.2 gives 0.2 times 12 = 2.4.
				if (livingAnimal.speed > 0.25f)
				{
					newAnimalViews[cellIndex].SetWalkingSpeed(livingAnimal.speed * this.animationSpeedFactor);
				}
				else
				{
					newAnimalViews[cellIndex].SetWalkingSpeed(livingAnimal.speed * (this.animationSpeedFactor + this.slowWalkingAnimationsSpeedCorrection));
				}
				if (this.timeSpeed == TimeSpeedModus.Fastest)
				{
					newAnimalViews[cellIndex].SetAnimationSpeed(this.windAnimationSpeeds[this.TimeSpeedToWindSpeedIndex(this.timeSpeed)] * this.animationSpeedFactor);
				}
			}
			// Animals switch to their old version once their age passes ageWhereAnimalsGrowOld (50
			// by default) or when they were added by hand.
			if (newAnimalViews[cellIndex].currentlyShowingYoungVersion && (livingAnimal.age > this.ageWhereAnimalsGrowOld || livingAnimal.manuallyAdded))
			{
				newAnimalViews[cellIndex].GrowOld();
			}
			newAnimalViews[cellIndex].gameObjectOldVersion.transform.parent = newWorldStateGameObject.transform;
			newAnimalViews[cellIndex].gameObjectYoungVersion.transform.parent = newWorldStateGameObject.transform;
			Travel travel = (Travel)travels[cellIndex];
			if (!RuntimeServices.EqualityOperator(travel, null))
			{
				// Walking starts only when a travel has just begun (progress 0), or when this
				// state does not follow the previous one, so views that are already walking are
				// not restarted.
				if (travel.progress == 0 || !this.lastWorldStateWasYesterday)
				{
					newAnimalViews[cellIndex].StartWalking();
				}
			}
			if (livingAnimal.eating)
			{
				if (livingAnimal.eatingFromOtherCell)
				{
					// Animals eating from another cell first turn toward that cell.
					newAnimalViews[cellIndex].RotateInTravelDirection(livingAnimal.eatDirection);
				}
				newAnimalViews[cellIndex].AnimateEating();
			}
			if (livingAnimal.crying)
			{
				// A crying animal raises the cry icon, labelled with the high-temperature text.
				this.LetIconRiseFromLocation(cellIndex, areaIndex, this.cryIcon, this.risingHighTemperatureIconLabel);
				newAnimalViews[cellIndex].AnimateCrying();
			}
			organismIndex++;
		}
		this.SetAnimalViewsForArea(areaIndex, newAnimalViews);
	}

	/// <summary>
	/// Builds and caches at most one missing plant description per call and returns false, and
	/// returns true once every plant in the state is cached. A caller can repeat it until true,
	/// splitting the build work over several calls before ShowState. Animals are not prepared here.
	/// </summary>
	public virtual bool PrepareForShowingState(WorldState state)
	{
		foreach (WorldArea worldArea in state.areas)
		{
			foreach (LivingPlant livingPlant in worldArea.allPlants)
			{
				string minifiedDescription = livingPlant.definition.CreateMinifiedDescription();
				if (!this.gameObjectsOldVersionForMinifiedDescriptions.ContainsKey(minifiedDescription))
				{
					PlantView plantView = new PlantView(this.plantModelScale);
					plantView.organismObjectFileImporter = this.organismObjectFileImporter;
					// The preparatory view is built at the origin with animation speed 0, and its
					// object is hidden at once.
					plantView.Start(livingPlant.definition, Vector3.zero, this.builderSubdividerIterations, 0f);
					plantView.gameObject.SetActive(false);
					GameObject copyOfDetailedGameObject = plantView.GetCopyOfDetailedGameObject(false);
					copyOfDetailedGameObject.SetActive(false);
					this.gameObjectsOldVersionForMinifiedDescriptions[minifiedDescription] = copyOfDetailedGameObject;
					this.centerPointsOfStemForMinifiedDescriptions[minifiedDescription] = plantView.centerPointOfStem;
					this.centerPointsOfStemForMinifiedDescriptionsOldVersion[minifiedDescription] = plantView.centerPointOfStemOldVersion;
					if (this.useYoungVersions)
					{
						copyOfDetailedGameObject = plantView.GetCopyOfDetailedGameObject(true);
						copyOfDetailedGameObject.SetActive(false);
						this.gameObjectsYoungVersionForMinifiedDescriptions[minifiedDescription] = copyOfDetailedGameObject;
					}
					if (this.currentWorldViewModus != WorldViewModus.Models)
					{
						plantView.UseAbstractedForm(true);
					}
					return false;
				}
			}
		}
		return true;
	}

	/// <summary>
	/// Moves every travelling animal to its position for the given fraction of the time between two
	/// states. It also rotates the animal by the debug rotation mode, snaps it to the terrain, and
	/// drags the camera along when that animal is in focus. Each travel's end point is written into
	/// latestAnimalLocationsOnCellWithIndex as a side effect.
	/// </summary>
	public virtual void UpdateAnimationsBetweenWorldStates(float percentageOfInterStateTimePassed, WorldState lastShownState)
	{
		AnimalView[] animalViews = null;
		AnimalView animalView = null;
		Hashtable travels = null;
		Travel travel = null;
		Vector3 newPosition = default(Vector3);
		int areaIndex = 0;
		int cellIndex = default(int);
		int animalIndex = default(int);
		foreach (WorldArea worldArea in lastShownState.areas)
		{
			animalViews = this.GetAnimalViewsForArea(areaIndex);
			travels = (Hashtable)lastShownState.travelsPerAreaBySource[areaIndex];
			animalIndex = 0;
			if (worldArea.allAnimals == null)
			{
				// Areas whose animal list is missing rebuild their lists before use.
				worldArea.UpdateLists();
			}
			foreach (LivingAnimal livingAnimal in worldArea.allAnimals)
			{
				cellIndex = worldArea.cellIndicesOfAnimals[animalIndex];
				travel = (Travel)travels[cellIndex];
				// Only animals that have both a view and a travel on their cell are moved.
				if (!RuntimeServices.EqualityOperator(animalViews[cellIndex], null) && !RuntimeServices.EqualityOperator(travel, null))
				{
					animalView = animalViews[cellIndex];
					newPosition = this.CalculatePositionBasedOnTravel(travel, percentageOfInterStateTimePassed, livingAnimal.speed, animalView.GetMouthPositionRelativeToCenter(), areaIndex);
					if (this.animalRotationDebugModus == AnimalRotationDebugModus.Slope)
					{
						animalView.gameObject.transform.rotation = this.GetTerrainSlopeOnLocation(newPosition);
					}
					else if (this.animalRotationDebugModus == AnimalRotationDebugModus.Goal)
					{
						animalView.RotateInTravelDirection(travel.direction);
					}
					else if (this.animalRotationDebugModus == AnimalRotationDebugModus.Both)
					{
						animalView.SetRotation(this.CalculateRotationForTravel(travel, areaIndex));
						animalView.gameObject.transform.rotation = this.GetTerrainSlopeOnLocation(newPosition) * animalView.gameObject.transform.rotation;
					}
					// The animal is snapped so its lowest vertex rests on the terrain. With the
					// current y at 5, the lowest vertex at 4.5 and the terrain at 4, the new y is
					// 5 + 4 - 4.5 = 4.5.
					Vector3 lowestVertexPosition = animalView.GetLowestVertexPosition();
					Vector3 terrainPoint = this.AddTerrainHeightToCoordinate(lowestVertexPosition + new Vector3(0f, 100f, 0f));
					newPosition.y = animalView.gameObject.transform.position.y + terrainPoint.y - lowestVertexPosition.y;
					// A focused animal drags the camera and the focus point by the same offset, so
					// the view stays locked on it.
					if (RuntimeServices.EqualityOperator(this.animalViewInFocus, animalView))
					{
						Vector3 offset = newPosition - animalView.gameObject.transform.position;
						this.worldCamera.transform.position = this.worldCamera.transform.position + offset;
						this.cameraFocusPointOnPlane += offset;
					}
					// An animal whose position did not change has stopped walking.
					if (animalView.gameObject.transform.position == newPosition)
					{
						animalView.StopWalking();
					}
					else
					{
						animalView.gameObject.transform.position = newPosition;
					}
				}
				animalIndex++;
			}
			areaIndex++;
		}
	}

	public virtual void RotateCamera(float horizontalAngleDelta, float verticalAngleDelta)
	{
		if (this.cameraMovementBlocked)
		{
			return;
		}
		// While a gradual move is under way, rotation starts from its goal, so repeated input adds
		// up instead of resetting from the current camera pose.
		if (this.movingCamera)
		{
			// The scout transform previews the rotation without touching the camera, which only
			// moves if the preview is accepted.
			this.cameraScout.position = this.movingCameraPositionGoal;
			this.cameraScout.rotation = this.movingCameraRotationGoal;
		}
		else
		{
			this.cameraScout.position = this.worldCamera.transform.position;
			this.cameraScout.rotation = this.worldCamera.transform.rotation;
		}
		Vector3 focusPoint = this.cameraFocusPointOnPlane;
		this.cameraScout.RotateAround(focusPoint, Vector3.up, horizontalAngleDelta * (float)this.horizontalRotationSpeed * Time.deltaTime);
		Vector3 positionAfterHorizontalRotation = this.cameraScout.position;
		float horizontalDistanceBefore = Vector3.Distance(new Vector3(positionAfterHorizontalRotation.x, 0f, positionAfterHorizontalRotation.z), new Vector3(this.cameraFocusPointOnPlane.x, 0f, this.cameraFocusPointOnPlane.z));
		float verticalAngle = verticalAngleDelta * (float)this.verticalRotationSpeed * Time.deltaTime;
		// Vertical rotation turns around the camera's left axis through the focus point, scaled by
		// speed and deltaTime like the horizontal turn.
		this.cameraScout.RotateAround(focusPoint, -this.worldCamera.transform.right, verticalAngle);
		Vector3 positionAfterVerticalRotation = this.cameraScout.position;
		float horizontalShift = Vector3.Distance(new Vector3(positionAfterHorizontalRotation.x, 0f, positionAfterHorizontalRotation.z), new Vector3(positionAfterVerticalRotation.x, 0f, positionAfterVerticalRotation.z));
		float distanceToFocus = Vector3.Distance(this.cameraFocusPointOnPlane, positionAfterVerticalRotation);
		float horizontalDistanceToFocus = Vector3.Distance(this.cameraFocusPointOnPlane, new Vector3(positionAfterVerticalRotation.x, this.cameraFocusPointOnPlane.y, positionAfterVerticalRotation.z));
		Vector3 scoutEulerAngles = this.cameraScout.localEulerAngles;
		scoutEulerAngles.z = 0f;
		// Roll is cleared, so the previewed camera stays level.
		this.cameraScout.localEulerAngles = scoutEulerAngles;
		// The preview is accepted only when the horizontal part of the distance to the focus is at
		// least 0.3 of the full distance, the vertical turn shifted the camera less than its
		// horizontal distance to the focus, and the camera stays above the focus point. At
		// distance 20, a horizontal part of 5 (ratio 0.25) is rejected.
		if (horizontalDistanceToFocus / distanceToFocus >= 0.3f && horizontalShift < horizontalDistanceBefore && positionAfterVerticalRotation.y > this.cameraFocusPointOnPlane.y)
		{
			this.GraduallyMoveCameraTo(this.cameraScout.position, this.cameraScout.rotation, 10f, true);
		}
		if (this.useStylisticFog && this.updateStylisticFogDuringCameraMovement)
		{
			this.UpdateStylisticFogInWholeScene();
		}
	}

	public virtual void MoveCameraRelative(Vector3 absoluteDelta, float speedMultiplier)
	{
		if (this.cameraMovementBlocked)
		{
			return;
		}
		Vector3 newCameraPosition = default(Vector3);
		if (this.movingCamera)
		{
			newCameraPosition = this.movingCameraPositionGoal;
		}
		else
		{
			newCameraPosition = this.worldCamera.transform.position;
		}
		// The input is turned into world space, flattened onto the ground and normalized, so only
		// its direction counts. A zero input stays zero.
		Vector3 movement = this.worldCamera.transform.rotation * absoluteDelta;
		movement.y = 0f;
		movement.Normalize();
		float distanceToFocusPoint = Vector3.Distance(this.worldCamera.transform.position, this.cameraFocusPointOnPlane);
		float translationSpeed = this.debugCameraTranslationSpeed;
		// The Hashtable order does not matter, because the loop keeps the maximum qualifying
		// speed, which starts at debugCameraTranslationSpeed.
		foreach (object obj in this.translationSpeedsPerCameraHeight)
		{
			DictionaryEntry entry = (DictionaryEntry)obj;
			float heightThreshold = RuntimeServices.UnboxSingle(entry.Key);
			float speed = RuntimeServices.UnboxSingle(entry.Value);
			if (distanceToFocusPoint > heightThreshold && speed > translationSpeed)
			{
				translationSpeed = RuntimeServices.UnboxSingle(entry.Value);
			}
		}
		movement = movement * translationSpeed * speedMultiplier * Time.deltaTime;
		newCameraPosition += movement;
		// The focus point moves with the camera, so the pan keeps the same view angle.
		this.cameraFocusPointOnPlane += movement;
		Vector3 correction = Vector3.zero;
		// The focus point is clamped to the restricted rectangle, where the Rect's y is world z.
		// The same correction shifts the camera.
		if (this.cameraFocusPointOnPlane.x > this.cameraFocusPointRestrictedArea.xMax)
		{
			correction.x = this.cameraFocusPointRestrictedArea.xMax - this.cameraFocusPointOnPlane.x;
		}
		if (this.cameraFocusPointOnPlane.z > this.cameraFocusPointRestrictedArea.yMax)
		{
			correction.z = this.cameraFocusPointRestrictedArea.yMax - this.cameraFocusPointOnPlane.z;
		}
		if (this.cameraFocusPointOnPlane.x < this.cameraFocusPointRestrictedArea.xMin)
		{
			correction.x = this.cameraFocusPointRestrictedArea.xMin - this.cameraFocusPointOnPlane.x;
		}
		if (this.cameraFocusPointOnPlane.z < this.cameraFocusPointRestrictedArea.yMin)
		{
			correction.z = this.cameraFocusPointRestrictedArea.yMin - this.cameraFocusPointOnPlane.z;
		}
		newCameraPosition += correction;
		this.cameraFocusPointOnPlane += correction;
		// The focus point is dropped onto the terrain from 100 units above. If the terrain point
		// is more than 1 unit away, the camera's height changes by the same amount. A zero result
		// means the ray missed, and then nothing changes.
		Vector3 focusPointOnTerrain = this.AddTerrainHeightToCoordinate(this.cameraFocusPointOnPlane + new Vector3(0f, 100f, 0f));
		if (focusPointOnTerrain != Vector3.zero)
		{
			if (Vector3.Distance(this.cameraFocusPointOnPlane, focusPointOnTerrain) > 1f)
			{
				newCameraPosition.y += focusPointOnTerrain.y - this.cameraFocusPointOnPlane.y;
			}
			this.cameraFocusPointOnPlane = focusPointOnTerrain;
		}
		float cameraSpeed = 10f;
		this.GraduallyMoveCameraTo(newCameraPosition, this.worldCamera.transform.rotation, cameraSpeed, true);
		if (this.useStylisticFog && this.updateStylisticFogDuringCameraMovement)
		{
			this.UpdateStylisticFogInWholeScene();
		}
	}

	public virtual float MoveCameraFromOrTowardsFocusPoint(float movementDelta, Vector3 cursorPosition)
	{
		float result;
		if (this.cameraMovementBlocked)
		{
			result = 0f;
		}
		else
		{
			Vector3 focusPoint = this.cameraFocusPointOnPlane;
			// A positive delta moves toward the focus point and a negative one moves away from it.
			Vector3 newCameraPosition = this.CalculateCameraPositionAfterZooming(focusPoint, movementDelta);
			float distance = Vector3.Distance(focusPoint, newCameraPosition);
			// The height above terrain is probed from y = 100, so 100 minus it is the terrain
			// height under the new position. A miss returns -1, which gives 101 and is treated as
			// a floor of 0.
			float minimumHeight = 100f - this.GetHeightAboveTerrainAtPoint(new Vector3(newCameraPosition.x, 100f, newCameraPosition.z));
			if (minimumHeight == 101f)
			{
				minimumHeight = 0f;
			}
			// The zoom is applied only when the new distance stays strictly between the minimum
			// and maximum zoom distances and the camera stays above the terrain.
			if (distance > (float)this.minimumZoomDistance && distance < (float)this.maximumZoomDistance && newCameraPosition.y > minimumHeight)
			{
				this.GraduallyMoveCameraTo(newCameraPosition, this.worldCamera.transform.rotation, (float)this.zoomSpeed, true);
			}
			if (this.useStylisticFog && this.updateStylisticFogDuringCameraMovement)
			{
				this.UpdateStylisticFogInWholeScene();
			}
			// The zoom fraction is returned even when the move was rejected; for example, distance
			// 30 with a maximum of 60 gives 0.5.
			result = distance / (float)this.maximumZoomDistance;
		}
		return result;
	}

	public virtual void MoveCameraSoTheAnchorPointStaysUnderYourCursor(Vector3 cursorPosition)
	{
		// The terrain point under the cursor is brought to the current focus point.
		Vector3 positionA = this.CursorPositionToTerrainCoordinates(cursorPosition);
		this.MoveTheCameraSoPositionAIsSeenAtPositionB(positionA, this.cameraFocusPointOnPlane);
	}

	public virtual void MoveTheCameraSoPositionAIsSeenAtPositionB(Vector3 positionA, Vector3 positionB)
	{
		// Only the horizontal offset is used, and an axis beyond the maximum drag distance is
		// dropped. With a maximum of 20, an offset of (25, 0, 5) moves the camera by (0, 0, 5).
		Vector3 offset = positionA - positionB;
		offset.y = 0f;
		if (this.maximumCameraDragDistance < offset.x || offset.x < -this.maximumCameraDragDistance)
		{
			offset.x = 0f;
		}
		if (this.maximumCameraDragDistance < offset.z || offset.z < -this.maximumCameraDragDistance)
		{
			offset.z = 0f;
		}
		this.worldCamera.transform.position = this.worldCamera.transform.position - offset;
	}

	public virtual void UpdateCameraPositionDuringIntroRotatingStage(float deltaTime)
	{
		// The intro rotation orbits the world origin, not the focus point.
		this.worldCamera.transform.RotateAround(Vector3.zero, Vector3.up, this.cameraIntroCurrentRotationSpeed * deltaTime);
	}

	public virtual void UpdateCameraPositionDuringIntroZoomingStage(float deltaTime)
	{
		// Each frame removes a fixed amount from the rotation speed until it reaches 0 or less,
		// while the camera moves toward the main pose and turns toward it at a rate of 0.8 times
		// deltaTime.
		if (this.cameraIntroCurrentRotationSpeed > 0f)
		{
			this.cameraIntroCurrentRotationSpeed -= this.cameraIntroAnimationTransitionSpeed;
			this.worldCamera.transform.RotateAround(Vector3.zero, Vector3.up, this.cameraIntroCurrentRotationSpeed * deltaTime);
		}
		float t = 0.8f;
		this.worldCamera.transform.position = Vector3.MoveTowards(this.worldCamera.transform.position, this.cameraMainPosition, this.cameraIntroZoomSpeed * deltaTime);
		this.worldCamera.transform.rotation = Quaternion.Lerp(this.worldCamera.transform.rotation, this.cameraMainRotation, t * deltaTime);
	}

	public virtual void UpdateCameraPositionDuringGeneralMovement(float deltaTime)
	{
		// The rotation follows the share of the distance already covered. Halfway through the
		// move, the rotation is halfway between the start and goal rotations.
		this.worldCamera.transform.position = Vector3.MoveTowards(this.worldCamera.transform.position, this.movingCameraPositionGoal, this.movingCameraMovementSpeed * deltaTime);
		float totalDistance = Vector3.Distance(this.cameraPositionBeforeMovement, this.movingCameraPositionGoal);
		if (totalDistance != 0f)
		{
			float remainingFraction = Vector3.Distance(this.worldCamera.transform.position, this.movingCameraPositionGoal) / totalDistance;
			this.worldCamera.transform.rotation = Quaternion.Lerp(this.cameraRotationBeforeMovement, this.movingCameraRotationGoal, 1f - remainingFraction);
		}
		// The move ends only when the position matches exactly and the rotation is within 1
		// degree. Then the reached-goal callback runs, and it must be assigned.
		if (this.worldCamera.transform.position == this.movingCameraPositionGoal && Quaternion.Angle(this.worldCamera.transform.rotation, this.movingCameraRotationGoal) < 1f)
		{
			this.movingCamera = false;
			this.movingCameraReachedGoalCallBack.Call(new object[0]);
		}
	}

	public virtual void MoveCameraVertically(float deltaTime)
	{
		Vector3 raisedPosition = this.worldCamera.transform.position;
		// The camera steps vertically and takes the step back if that leaves it less than 1 unit
		// above the terrain. This includes having no terrain below, where the height reads -1.
		raisedPosition.y = this.worldCamera.transform.position.y + this.movingCameraVerticallyWithDelta * deltaTime;
		this.worldCamera.transform.position = raisedPosition;
		if (this.GetHeightAboveTerrainAtPoint(this.worldCamera.transform.position) < 1f)
		{
			Vector3 restoredPosition = this.worldCamera.transform.position;
			restoredPosition.y = this.worldCamera.transform.position.y - this.movingCameraVerticallyWithDelta * deltaTime;
			this.worldCamera.transform.position = restoredPosition;
		}
	}

	public virtual void StartMovingCameraVertically(float delta)
	{
		this.movingCameraVerticallyWithDelta = delta;
	}

	public virtual void StopMovingCameraVertically()
	{
		this.movingCameraVerticallyWithDelta = 0f;
	}

	public virtual Vector3 CalculateCameraPositionAfterZooming(Vector3 moveToPoint, float movementDelta)
	{
		float distance = Vector3.Distance(moveToPoint, this.worldCamera.transform.position);
		// The step is a share of the current distance. At distance 50, a share of 0.3 and a delta
		// of 0.1 give 10 × 0.1 × 15 = 15 units toward the point.
		return Vector3.MoveTowards(this.worldCamera.transform.position, moveToPoint, 10f * movementDelta * (distance * this.partOfTheDistanceToTravelWhileZooming));
	}

	/// <summary>
	/// Only records the start and goal; Update does the motion through
	/// UpdateCameraPositionDuringGeneralMovement.
	/// </summary>
	public virtual void GraduallyMoveCameraTo(Vector3 position, Quaternion rotation, float cameraSpeed, bool baseZoomSpeedOnDistance)
	{
		this.movingCamera = true;
		this.movingCameraPositionGoal = position;
		this.cameraPositionBeforeMovement = this.worldCamera.transform.position;
		this.movingCameraRotationGoal = rotation;
		this.cameraRotationBeforeMovement = this.worldCamera.transform.rotation;
		if (baseZoomSpeedOnDistance)
		{
			// With distance-based speed, speed is the given value times the distance, so every
			// move lasts about 1 / cameraSpeed seconds. Speed 10 over 20 units is 200 units per
			// second, for 0.1 s.
			this.movingCameraMovementSpeed = cameraSpeed * Vector3.Distance(this.worldCamera.transform.position, this.movingCameraPositionGoal);
		}
		else
		{
			this.movingCameraMovementSpeed = cameraSpeed;
		}
	}

	public virtual void FocusOnPlantWithIndex(int areaIndex, int cellIndex)
	{
		this.plantViewInFocus = this.GetPlantViewsForArea(areaIndex)[cellIndex];
		// The new camera position is computed before the focus point is changed, because it uses
		// the old focus point for its direction.
		Vector3 newCameraPositionForCurrentFocusedPlant = this.GetNewCameraPositionForCurrentFocusedPlant();
		this.GraduallyMoveCameraTo(newCameraPositionForCurrentFocusedPlant, Quaternion.LookRotation(this.plantViewInFocus.gameObject.transform.position - newCameraPositionForCurrentFocusedPlant), 1f, true);
		this.cameraFocusPointOnPlane = this.plantViewInFocus.gameObject.transform.position;
		// The depth-of-field effect, if present, is switched on and focused on the plant.
		UnityStandardAssets.ImageEffects.DepthOfField component = this.worldCamera.GetComponent<UnityStandardAssets.ImageEffects.DepthOfField>();
		if (component != null)
		{
			component.enabled = true;
			component.focalTransform = this.plantViewInFocus.gameObject.transform;
		}
	}

	public virtual void StopFocusOnOrganism()
	{
		this.plantViewInFocus = null;
		this.animalViewInFocus = null;
		UnityStandardAssets.ImageEffects.DepthOfField component = this.worldCamera.GetComponent<UnityStandardAssets.ImageEffects.DepthOfField>();
		if (component != null)
		{
			component.enabled = false;
		}
	}

	/// <summary>
	/// Same flow as FocusOnPlantWithIndex, for the animal on the given cell.
	/// </summary>
	public virtual void FocusOnAnimalWithIndex(int areaIndex, int cellIndex)
	{
		this.animalViewInFocus = this.GetAnimalViewsForArea(areaIndex)[cellIndex];
		Vector3 newCameraPositionForCurrentFocusedAnimal = this.GetNewCameraPositionForCurrentFocusedAnimal();
		this.GraduallyMoveCameraTo(newCameraPositionForCurrentFocusedAnimal, Quaternion.LookRotation(this.animalViewInFocus.gameObject.transform.position - newCameraPositionForCurrentFocusedAnimal), 1f, true);
		this.cameraFocusPointOnPlane = this.animalViewInFocus.gameObject.transform.position;
		UnityStandardAssets.ImageEffects.DepthOfField component = this.worldCamera.GetComponent<UnityStandardAssets.ImageEffects.DepthOfField>();
		if (component != null)
		{
			component.enabled = true;
			component.focalTransform = this.animalViewInFocus.gameObject.transform;
		}
	}

	public virtual Vector3 GetNewCameraPositionForCurrentFocusedPlant()
	{
		Vector3 result;
		// When the organism is already at the focus point, within 0.1, the camera stays where it
		// is.
		if (Vector3.Distance(this.cameraFocusPointOnPlane, this.plantViewInFocus.gameObject.transform.position) < 0.1f)
		{
			result = this.worldCamera.transform.position;
		}
		else
		{
			Vector3 direction = this.cameraFocusPointOnPlane - this.plantViewInFocus.gameObject.transform.position;
			direction.y = 0f;
			direction.Normalize();
			// The camera sits the given distance out from the plant toward the old focus point,
			// raised by mesh height times the factor. With distance 10, height 8 and factor 0.25,
			// it sits 10 out and 2 above the plant's base.
			float height = this.plantViewInFocus.gameObject.GetComponent<SkinnedMeshRenderer>().sharedMesh.bounds.size.y;
			Vector3 cameraPosition = this.plantViewInFocus.gameObject.transform.position + this.distanceBetweenPlantAndCamera * direction;
			cameraPosition.y = this.plantViewInFocus.gameObject.transform.position.y + height * this.plantSizeToCameraDistanceFactor;
			result = cameraPosition;
		}
		return result;
	}

	public virtual Vector3 GetNewCameraPositionForCurrentFocusedAnimal()
	{
		Vector3 result;
		if (Vector3.Distance(this.cameraFocusPointOnPlane, this.animalViewInFocus.gameObject.transform.position) < 0.1f)
		{
			result = this.worldCamera.transform.position;
		}
		else
		{
			Vector3 direction = this.cameraFocusPointOnPlane - this.animalViewInFocus.gameObject.transform.position;
			direction.y = 0f;
			direction.Normalize();
			// Same placement as for plants, using the animal distance and factor.
			float height = this.animalViewInFocus.gameObject.GetComponent<SkinnedMeshRenderer>().sharedMesh.bounds.size.y;
			Vector3 cameraPosition = this.animalViewInFocus.gameObject.transform.position + this.distanceBetweenAnimalAndCamera * direction;
			cameraPosition.y = this.animalViewInFocus.gameObject.transform.position.y + height * this.animalSizeToCameraDistanceFactor;
			result = cameraPosition;
		}
		return result;
	}

	/// <summary>
	/// Builds a new object from the definition without using the caches and hovers it over the
	/// cursor. The plant model scale is applied to animals as well.
	/// </summary>
	public virtual void StartCarryingAroundOrganism(OrganismDefinition organism, Vector3 cursorPosition, bool isPlant)
	{
		GameObject organismObject = null;
		if (isPlant)
		{
			PlantObjectBuilder plantObjectBuilder = new PlantObjectBuilder((PlantDefinition)organism);
			plantObjectBuilder.plantMeshBuilder.organismObjectFileImporter = this.organismObjectFileImporter;
			organismObject = plantObjectBuilder.Run(false, false, false);
		}
		else
		{
			AnimalObjectBuilder animalObjectBuilder = new AnimalObjectBuilder((AnimalDefinition)organism);
			animalObjectBuilder.animalMeshBuilder.organismObjectFileImporter = this.organismObjectFileImporter;
			organismObject = animalObjectBuilder.Run(false, false);
		}
		this.carriedOrganismIsPlant = isPlant;
		Vector3 position = this.CursorPositionToPlaneCoordinates(cursorPosition, this.distancePlantBeingCarriedAroundAboveGroundPlane);
		this.organismCarryingAround = organismObject;
		this.organismCarryingAround.transform.position = position;
		this.organismCarryingAround.transform.localScale = new Vector3(this.plantModelScale, this.plantModelScale, this.plantModelScale);
	}

	public virtual void MoveOrganismCarryingAroundToCursor(Vector3 cursorPosition, bool locationOkay)
	{
		int areaIndex = 0;
		int cellIndex = 0;
		if (this.organismCarryingAround != null)
		{
			// The ray hits any collider. The object snaps to the grid cell under the hit, hovering
			// above the terrain.
			Ray ray = Camera.main.ScreenPointToRay(cursorPosition);
			RaycastHit hit = default(RaycastHit);
			if (Physics.Raycast(ray, out hit))
			{
				areaIndex = this.PlaneCoordinatesToAreaIndex(hit.point);
				cellIndex = this.PlaneCoordinatesToCellIndex(hit.point);
				this.organismCarryingAround.transform.position = this.WorldAreaIndexToLocationOnPlane(cellIndex, areaIndex, true, false) + new Vector3(0f, this.distancePlantBeingCarriedAroundAboveGroundPlane, 0f);
				if (this.carriedOrganismIsPlant)
				{
					PlantView[] plantViewsForArea = this.GetPlantViewsForArea(areaIndex);
					// The danger colour changes only when the cell index changes, and the area is
					// not compared. The previous highlights are cleared, and the organism on the
					// new cell is tinted and recorded so it can be restored later.
					if (cellIndex != this.lastCellIndexUnderCarriedOrganism)
					{
						this.ClearAllOrganismHighLightsAndDangerColors();
						if (!RuntimeServices.EqualityOperator(plantViewsForArea[cellIndex], null))
						{
							plantViewsForArea[cellIndex].TemporarilyChangeBaseColor(this.dangerColor);
							this.highlightedOrganismViews.Push(plantViewsForArea[cellIndex]);
						}
					}
				}
				else
				{
					AnimalView[] animalViewsForArea = this.GetAnimalViewsForArea(areaIndex);
					if (cellIndex != this.lastCellIndexUnderCarriedOrganism)
					{
						this.ClearAllOrganismHighLightsAndDangerColors();
						if (!RuntimeServices.EqualityOperator(animalViewsForArea[cellIndex], null))
						{
							animalViewsForArea[cellIndex].TemporarilyChangeBaseColor(this.dangerColor);
							this.highlightedOrganismViews.Push(animalViewsForArea[cellIndex]);
						}
					}
				}
			}
			// When the ray misses, area 0 and cell 0 are stored.
			this.lastAreaIndexUnderCarriedOrganism = areaIndex;
			this.lastCellIndexUnderCarriedOrganism = cellIndex;
			return;
		}
		Debug.LogWarning("Warning; you want to move a carried plant that does not exist");
	}

	public virtual void StopCarryingAroundOrganism()
	{
		if (this.organismCarryingAround != null)
		{
			// Only the carried object is destroyed; the last cell and area under it keep their
			// values.
			UnityEngine.Object.Destroy(this.organismCarryingAround);
			return;
		}
		Debug.LogWarning("Warning; you're destroying a carried plant that does not exist");
	}

	public virtual Vector3 WorldAreaIndexToLocationOnPlane(int worldCellIndex, int areaIndex, bool addTerrainHeight, bool randomVariation)
	{
		Vector3 result;
		// A location stored for the cell wins over the grid computation.
		if (this.GetPredefinedLocationVariation(areaIndex, worldCellIndex) != Vector3.zero)
		{
			result = this.GetPredefinedLocationVariation(areaIndex, worldCellIndex);
		}
		else
		{
			Vector3 lowerLeftCorner = default(Vector3);
			if (this.areaLowerLeftCorners == null || this.areaLowerLeftCorners.Length - 1 < areaIndex)
			{
				lowerLeftCorner = Vector3.zero;
			}
			else
			{
				lowerLeftCorner = this.areaLowerLeftCorners[areaIndex];
			}
			// Grid coordinates are truncated to whole units. For cell 37 with cell size 6 and
			// corner x 10, the column is 7 and x = 10 + 42 = 52; row 3 gives z = corner z + 18.
			int x = (int)(lowerLeftCorner.x + this.cellSizesPerArea[areaIndex] * (float)(worldCellIndex % 10));
			int z = (int)(lowerLeftCorner.z + this.cellSizesPerArea[areaIndex] * Mathf.Floor((float)(worldCellIndex / 10)));
			if (randomVariation)
			{
				// Random variation adds a whole number from -amount up to amount - 1, because
				// Random.Range with ints excludes the upper bound.
				x += UnityEngine.Random.Range(-this.amountOfPlacementVariation, this.amountOfPlacementVariation);
				z += UnityEngine.Random.Range(-this.amountOfPlacementVariation, this.amountOfPlacementVariation);
			}
			if (addTerrainHeight)
			{
				// Terrain height is found by casting down from y = 100. A miss returns the zero
				// vector.
				result = this.AddTerrainHeightToCoordinate(new Vector3((float)x, 100f, (float)z));
			}
			else
			{
				result = new Vector3((float)x, 0f, (float)z);
			}
		}
		return result;
	}

	public virtual object UpdateVisibilityOfOrganisms()
	{
		// The visibility pass is skipped until the camera has moved since it last ran. Only plants
		// of area 0 are considered.
		if (this.worldCamera.transform.position == this.lastCameraPositionDuringPause)
		{
			return null;
		}
		Vector3 location = default(Vector3);
		float distance = default(float);
		int index = 0;
		global::UnityScript.Lang.Array visibleObjects = new global::UnityScript.Lang.Array();
		global::UnityScript.Lang.Array distances = new global::UnityScript.Lang.Array();
		global::UnityScript.Lang.Array sortedDistances = new global::UnityScript.Lang.Array();
		foreach (PlantView plantView in this.plantViewsArea0)
		{
			if (!RuntimeServices.EqualityOperator(plantView, null))
			{
				location = plantView.gameObject.transform.position;
				if (this.LocationIsVisibleByCamera(location))
				{
					distance = Vector3.Distance(location, this.worldCamera.transform.position);
					visibleObjects.Push(plantView.gameObject);
					distances.Push(distance);
					sortedDistances.Push(distance);
				}
				index++;
			}
		}
		// The distance at position maximumAmountOfOrganismsVisible in the sorted list becomes the
		// cutoff. With a maximum of 2 and distances 5, 9, 3, 7 (sorted 3, 5, 7, 9), the cutoff is
		// 7: the plant at 9 is hidden, 3 and 5 are shown, and the one at exactly 7 keeps its
		// state.
		sortedDistances.Sort();
		float maximumDistance = default(float);
		if (this.maximumAmountOfOrganismsVisible < visibleObjects.Count)
		{
			maximumDistance = RuntimeServices.UnboxSingle(sortedDistances[this.maximumAmountOfOrganismsVisible]);
		}
		else
		{
			maximumDistance = 10000f;
		}
		index = 0;
		GameObject visibleObject = null;
		foreach (object obj in distances)
		{
			float objectDistance = RuntimeServices.UnboxSingle(obj);
			visibleObject = (visibleObjects[index] as GameObject);
			if (objectDistance > maximumDistance && visibleObject.activeSelf)
			{
				visibleObject.SetActive(false);
			}
			else if (objectDistance < maximumDistance && !visibleObject.activeSelf)
			{
				visibleObject.SetActive(true);
			}
			index++;
		}
		// Wind animation speeds are reapplied after the visibility change.
		this.SetAnimationsToSpeedWithIndex(this.TimeSpeedToWindSpeedIndex(this.timeSpeed));
		this.lastCameraPositionDuringPause = this.worldCamera.transform.position;
		return null;
	}

	public virtual void UpdateStylisticFogInWholeScene()
	{
		// Fog is updated only for plants of area 0.
		foreach (PlantView plantView in this.plantViewsArea0)
		{
			if (!RuntimeServices.EqualityOperator(plantView, null))
			{
				this.UpdateStylisticFogForPlantView(plantView);
			}
		}
	}

	public virtual void UpdateStylisticFogForPlantView(PlantView plantView)
	{
		// Distance is measured on the ground plane only.
		Vector3 plantPosition = plantView.gameObject.transform.position;
		plantPosition.y = 0f;
		Vector3 cameraPosition = this.worldCamera.transform.position;
		cameraPosition.y = 0f;
		float distance = Vector3.Distance(plantPosition, cameraPosition);
		if (plantView.distanceMode && distance < this.stylisticFogBoundary)
		{
			plantView.SetDistanceMode(false);
			return;
		}
		if (distance > this.stylisticFogBoundary)
		{
			if (!plantView.distanceMode)
			{
				plantView.SetDistanceMode(true);
			}
			// Fog bands start at the boundary and are bandSize wide, and distances past the last
			// band use the last colour. With boundary 10 and band size 10, a distance of 37 gives
			// round(2.7) = 3, which with 2 colours uses colour 1. A plant at exactly the boundary
			// is left unchanged.
			int bandIndex = (int)Mathf.Round((distance - this.stylisticFogBoundary) / this.stylisticFogBandSize);
			if (bandIndex >= this.stylisticFogBandColors.Length)
			{
				plantView.SetStylisticFogBand(bandIndex, this.stylisticFogBandColors[this.stylisticFogBandColors.Length - 1]);
				return;
			}
			plantView.SetStylisticFogBand(bandIndex, this.stylisticFogBandColors[bandIndex]);
		}
	}

	public virtual void SetTimeSpeed(TimeSpeedModus newTimeSpeed, bool showingMenu)
	{
		// Plant, particle, animal and water speeds all use the time mode's index into
		// windAnimationSpeeds.
		this.SetAnimationsToSpeedWithIndex(this.TimeSpeedToWindSpeedIndex(newTimeSpeed));
		this.SetAnimalAnimationsToSpeedWithIndex(this.TimeSpeedToWindSpeedIndex(newTimeSpeed));
		foreach (AnimatedWaterView animatedWaterView in this.animatedWaterViews)
		{
			animatedWaterView.timeSpeedModifier = this.windAnimationSpeeds[this.TimeSpeedToWindSpeedIndex(newTimeSpeed)] * this.animationSpeedFactor;
		}
		UnityStandardAssets.ImageEffects.ColorCorrectionCurves component = this.worldCamera.GetComponent<UnityStandardAssets.ImageEffects.ColorCorrectionCurves>();
		if (component != null)
		{
			// Saturation drops only when pausing outside the menu while nothing is being carried.
			// It returns to full only when leaving a pause.
			if (newTimeSpeed == TimeSpeedModus.Paused && !showingMenu && this.organismCarryingAround == null)
			{
				component.saturation = this.saturationWhenPaused;
			}
			else if (newTimeSpeed != TimeSpeedModus.Paused && this.timeSpeed == TimeSpeedModus.Paused)
			{
				component.saturation = 1f;
			}
		}
		if (this.pollenParticleSystem != null)
		{
			if (newTimeSpeed == TimeSpeedModus.Paused)
			{
				this.pollenParticleSystem.Pause();
			}
			else if (newTimeSpeed != TimeSpeedModus.Paused && this.timeSpeed == TimeSpeedModus.Paused)
			{
				this.pollenParticleSystem.Play();
			}
		}
		// The mode is stored last, because the checks above compare against the previous mode.
		this.timeSpeed = newTimeSpeed;
	}

	public virtual int TimeSpeedToWindSpeedIndex(TimeSpeedModus timeSpeed)
	{
		// The mode's numeric value is the index into windAnimationSpeeds and risingIconSpeeds, so
		// those arrays need one entry per mode.
		return (int)timeSpeed;
	}

	public virtual void SetAnimationsToSpeedWithIndex(int speedIndex)
	{
		foreach (PlantView[] plantViews in new PlantView[][]
		{
			this.plantViewsArea0,
			this.plantViewsArea1,
			this.plantViewsArea2
		})
		{
			for (int j = 0; j < plantViews.Length; j++)
			{
				if (!RuntimeServices.EqualityOperator(plantViews[j], null))
				{
					plantViews[j].SetAnimationSpeed(plantViews[j].gameObjectOldVersion.GetComponent<Animator>(), this.windAnimationSpeeds[speedIndex]);
					plantViews[j].SetAnimationSpeed(plantViews[j].gameObjectYoungVersion.GetComponent<Animator>(), this.windAnimationSpeeds[speedIndex]);
				}
			}
		}
		foreach (ParticleSystem particleSystem in this.particleSystems)
		{
			// Speed index 0 pauses every tracked particle system, and any other index plays them.
			if (speedIndex == 0)
			{
				particleSystem.Pause();
			}
			else
			{
				particleSystem.Play();
			}
		}
	}

	public virtual void SetAnimalAnimationsToSpeedWithIndex(int speedIndex)
	{
		foreach (AnimalView[] animalViews in new AnimalView[][]
		{
			this.animalViewsArea0,
			this.animalViewsArea1,
			this.animalViewsArea2
		})
		{
			for (int j = 0; j < animalViews.Length; j++)
			{
				if (!RuntimeServices.EqualityOperator(animalViews[j], null))
				{
					// Animal speeds also include animationSpeedFactor, while plant speeds do not.
					animalViews[j].SetAnimationSpeed(this.windAnimationSpeeds[speedIndex] * this.animationSpeedFactor);
				}
			}
		}
	}

	public virtual Vector3 CursorPositionToPlaceOfCarriedPlant(Vector3 cursorPosition)
	{
		return this.CursorPositionToPlaneCoordinates(cursorPosition, this.distancePlantBeingCarriedAroundAboveGroundPlane);
	}

	public virtual int CarriedOrganismLocationToAreaIndex()
	{
		if (this.organismCarryingAround != null)
		{
			// The hover height is removed before mapping, so the lookup uses the ground point
			// under the carried object. This returns -1 when nothing is being carried.
			return this.PlaneCoordinatesToAreaIndex(this.organismCarryingAround.transform.position - new Vector3(0f, this.distancePlantBeingCarriedAroundAboveGroundPlane, 0f));
		}
		return -1;
	}

	public virtual int CarriedOrganismLocationToCellIndex()
	{
		if (this.organismCarryingAround != null)
		{
			return this.PlaneCoordinatesToCellIndex(this.organismCarryingAround.transform.position - new Vector3(0f, this.distancePlantBeingCarriedAroundAboveGroundPlane, 0f));
		}
		return -1;
	}

	public virtual int PlaneCoordinatesToAreaIndex(Vector3 planeCoordinate)
	{
		// The area whose center is nearest in 3D wins, and ties keep the earlier area. This
		// returns -1 when there are no areas.
		float closestDistance = -1f;
		int closestAreaIndex = -1;
		int areaIndex = 0;
		float distance = default(float);
		foreach (Vector3 areaCenter in this.areaCenters)
		{
			distance = Vector3.Distance(planeCoordinate, areaCenter);
			if (closestDistance == -1f || distance < closestDistance)
			{
				closestDistance = distance;
				closestAreaIndex = areaIndex;
			}
			areaIndex++;
		}
		return closestAreaIndex;
	}

	public virtual int PlaneCoordinatesToCellIndex(Vector3 planeCoordinate)
	{
		int areaIndex = this.PlaneCoordinatesToAreaIndex(planeCoordinate);
		// Inverse of WorldAreaIndexToLocationOnPlane, with rounding and clamping to 0 to 9. With
		// corner (10, 0, 10), size 6 and point (53, y, 29), the column is round(7.17) = 7 and the
		// row is round(3.17) = 3, giving cell 37.
		int column = (int)Mathf.Round((planeCoordinate.x - this.areaLowerLeftCorners[areaIndex].x) / this.cellSizesPerArea[areaIndex]);
		int row = (int)Mathf.Round((planeCoordinate.z - this.areaLowerLeftCorners[areaIndex].z) / this.cellSizesPerArea[areaIndex]);
		if (column < 0)
		{
			column = 0;
		}
		else if (column > 9)
		{
			column = 9;
		}
		if (row < 0)
		{
			row = 0;
		}
		else if (row > 9)
		{
			row = 9;
		}
		return row * 10 + column;
	}

	public virtual Vector3 CursorPositionToPlaneCoordinates(Vector3 cursorPosition, float planeHeight)
	{
		// The plane lies at the ground plane's height plus planeHeight. If the ray misses it, the
		// zero vector is returned.
		Plane plane = new Plane(Vector3.up, this.groundPlane.transform.position + new Vector3(0f, planeHeight, 0f));
		Ray ray = Camera.main.ScreenPointToRay(cursorPosition);
		float enter = default(float);
		if (plane.Raycast(ray, out enter))
		{
			return ray.GetPoint(enter);
		}
		return default(Vector3);
	}

	public virtual Vector3 CursorPositionToTerrainCoordinates(Vector3 cursorPosition)
	{
		Ray ray = Camera.main.ScreenPointToRay(cursorPosition);
		RaycastHit hit = default(RaycastHit);
		LayerMask layerMask = 1 << this.terrainLayerIndex;
		// Only the terrain layer is hit, within 500 units. A miss returns the zero vector, which
		// callers such as AnchorWorldPosition take as is.
		if (Physics.Raycast(ray, out hit, 500f, layerMask))
		{
			return hit.point;
		}
		return Vector3.zero;
	}

	public virtual void SaveCarriedPlantLocationForCellWithIndex(int areaIndex, int cellIndex)
	{
		if (this.organismCarryingAround != null)
		{
			if (this.takeTerrainHeightIntoAccount)
			{
				// The carried object's position, or its terrain projection, becomes the cell's
				// stored location, which WorldAreaIndexToLocationOnPlane returns from then on.
				this.SetPredefinedLocationVariation(areaIndex, cellIndex, this.AddTerrainHeightToCoordinate(this.organismCarryingAround.transform.position));
				return;
			}
			this.SetPredefinedLocationVariation(areaIndex, cellIndex, this.organismCarryingAround.transform.position);
			return;
		}
		else
		{
			Debug.LogWarning("Warning, you are trying to save a plant that does not exist");
			return;
		}
	}

	public virtual int GetCellIndexOfOrganismUnderCursor(Vector3 position)
	{
		Ray ray = Camera.main.ScreenPointToRay(position);
		RaycastHit hit = default(RaycastHit);
		GameObject organismObject = null;
		if (Physics.Raycast(ray, out hit))
		{
			GameObject hitObject = hit.collider.gameObject;
			string name = hitObject.name;
			// An object counts as an organism when its name, or its parent's name, starts with
			// Organism. The length check keeps Substring within range.
			if (name.Length > 7 && name.Substring(0, 8) == "Organism")
			{
				organismObject = hitObject;
			}
			else if (hitObject.transform.parent != null && hitObject.transform.parent.gameObject.name.Length > 7 && hitObject.transform.parent.gameObject.name.Substring(0, 8) == "Organism")
			{
				organismObject = hitObject.transform.parent.gameObject;
			}
		}
		if (organismObject == null)
		{
			return -1;
		}
		int cellIndex = 0;
		int areaIndex = 0;
		// Animals are searched before plants across all three areas. A match records the area and
		// kind in fields that callers read after the returned cell index.
		foreach (AnimalView[] animalViews in new AnimalView[][]
		{
			this.animalViewsArea0,
			this.animalViewsArea1,
			this.animalViewsArea2
		})
		{
			cellIndex = 0;
			foreach (AnimalView animalView in animalViews)
			{
				if (!RuntimeServices.EqualityOperator(animalView, null) && animalView.gameObject == organismObject)
				{
					this.areaIndexOfOrganismLastHovered = areaIndex;
					this.lastHoveredOrganismWasPlant = false;
					return cellIndex;
				}
				cellIndex++;
			}
			areaIndex++;
		}
		cellIndex = 0;
		areaIndex = 0;
		foreach (PlantView[] plantViews in new PlantView[][]
		{
			this.plantViewsArea0,
			this.plantViewsArea1,
			this.plantViewsArea2
		})
		{
			cellIndex = 0;
			foreach (PlantView plantView in plantViews)
			{
				if (!RuntimeServices.EqualityOperator(plantView, null) && plantView.gameObject == organismObject)
				{
					this.areaIndexOfOrganismLastHovered = areaIndex;
					this.lastHoveredOrganismWasPlant = true;
					return cellIndex;
				}
				cellIndex++;
			}
			areaIndex++;
		}
		return -1;
	}

	public virtual void SetCameraFocusPointRestrictedArea()
	{
		float margin = 10f;
		// The bounds start at 0 rather than at the first corner, so the rectangle always includes
		// the origin on x and z.
		float minX = default(float);
		float minZ = default(float);
		float maxX = default(float);
		float maxZ = default(float);
		// The first and last cells of each area, 0 and 99, span its extent on the grid.
		List<Vector3> corners = new List<Vector3>();
		for (int i = 0; i < this.cellSizesPerArea.Length; i++)
		{
			corners.Add(this.WorldAreaIndexToLocationOnPlane(0, i, false, false));
			corners.Add(this.WorldAreaIndexToLocationOnPlane(99, i, false, false));
		}
		foreach (Vector3 corner in corners)
		{
			if (corner.x < minX)
			{
				minX = corner.x;
			}
			if (corner.z < minZ)
			{
				minZ = corner.z;
			}
			if (corner.x > maxX)
			{
				maxX = corner.x;
			}
			if (corner.z > maxZ)
			{
				maxZ = corner.z;
			}
		}
		// The rectangle is widened by the 10-unit margin on each side, and its y values stand for
		// world z.
		this.cameraFocusPointRestrictedArea = new Rect(minX - margin, minZ - margin, maxX - minX + 2f * margin, maxZ - minZ + 2f * margin);
	}

	public virtual void AnchorWorldPosition(Vector3 cursorPosition)
	{
		this.cameraFocusPointOnPlane = this.CursorPositionToTerrainCoordinates(cursorPosition);
	}

	public virtual void UpdateCenterPointsClosestToCamera()
	{
		// The animal in focus takes precedence; the plant part-finding below runs only for a
		// focused plant.
		if (RuntimeServices.EqualityOperator(this.plantViewInFocus, null) && RuntimeServices.EqualityOperator(this.animalViewInFocus, null))
		{
			Debug.LogWarning("Warning, updating focussed organism centerpoints while no organism is in focus");
			return;
		}
		if (!RuntimeServices.EqualityOperator(this.animalViewInFocus, null))
		{
			this.centerPointOfFocusedAnimal = this.animalViewInFocus.gameObject.GetComponent<SkinnedMeshRenderer>().bounds.center;
			return;
		}
		if (!RuntimeServices.EqualityOperator(this.plantViewInFocus, null))
		{
			this.centerPointOfFocusedPlant = this.plantViewInFocus.gameObject.transform.position + this.plantModelScale * this.plantViewInFocus.centerPointOfStem;
			GameObject closestLeaf = null;
			float closestLeafDistance = -1f;
			GameObject closestStigma = null;
			float closestStigmaDistance = -1f;
			GameObject closestStamen = null;
			float closestStamenDistance = -1f;
			float closestDistance = -1f;
			float distance = default(float);
			Hashtable partCounts = new Hashtable();
			partCounts["Ovule"] = 0;
			partCounts["Leaf"] = 0;
			partCounts["Stigma"] = 0;
			partCounts["Stamen"] = 0;
			int partIndex = default(int);
			// Leaf, stigma and stamen children are counted per name, so each index is the child's
			// position among siblings with the same name. For each kind the nearest child is kept,
			// and dynamicBodyPartClosestToCamera holds the definition type of the nearest part
			// overall.
			foreach (object obj in this.plantViewInFocus.gameObject.transform)
			{
				Transform child = (Transform)obj;
				if (child.gameObject.name == "Leaf")
				{
					partIndex = RuntimeServices.UnboxInt32(partCounts[child.gameObject.name]);
					distance = this.CalculateDistanceOfChildToCamera(child.gameObject);
					if (distance < closestLeafDistance || closestLeafDistance == -1f)
					{
						closestLeafDistance = distance;
						this.indexOfLeafClosestToCamera = partIndex;
						closestLeaf = child.gameObject;
						if (distance < closestDistance || closestDistance == -1f)
						{
							closestDistance = distance;
							this.dynamicBodyPartClosestToCamera = typeof(LeafDefinition);
						}
					}
					partCounts[child.gameObject.name] = partIndex + 1;
				}
				else if (child.gameObject.name == "Stigma")
				{
					partIndex = RuntimeServices.UnboxInt32(partCounts[child.gameObject.name]);
					distance = this.CalculateDistanceOfChildToCamera(child.gameObject);
					if (distance < closestStigmaDistance || closestStigmaDistance == -1f)
					{
						closestStigmaDistance = distance;
						this.indexOfStigmaClosestToCamera = partIndex;
						closestStigma = child.gameObject;
						if (distance < closestDistance || closestDistance == -1f)
						{
							closestDistance = distance;
							this.dynamicBodyPartClosestToCamera = typeof(StigmaDefinition);
						}
					}
					partCounts[child.gameObject.name] = partIndex + 1;
				}
				else if (child.gameObject.name == "Stamen")
				{
					partIndex = RuntimeServices.UnboxInt32(partCounts[child.gameObject.name]);
					distance = this.CalculateDistanceOfChildToCamera(child.gameObject);
					if (distance < closestStamenDistance || closestStamenDistance == -1f)
					{
						closestStamenDistance = distance;
						this.indexOfStamenClosestToCamera = partIndex;
						closestStamen = child.gameObject;
						if (distance < closestDistance || closestDistance == -1f)
						{
							closestDistance = distance;
							this.dynamicBodyPartClosestToCamera = typeof(StamenDefinition);
						}
					}
					partCounts[child.gameObject.name] = partIndex + 1;
				}
			}
			if (closestLeaf != null)
			{
				// The leaf center is rotated by the plant's rotation before scaling and
				// offsetting. The stigma and stamen centers below are only scaled and offset. A
				// kind with no children gets the zero vector.
				this.centerPointOfLeafClosestToCamera = this.plantViewInFocus.gameObject.transform.rotation * closestLeaf.GetComponent<SkinnedMeshRenderer>().sharedMesh.bounds.center;
				this.centerPointOfLeafClosestToCamera = this.plantModelScale * this.centerPointOfLeafClosestToCamera;
				this.centerPointOfLeafClosestToCamera = this.plantViewInFocus.gameObject.transform.position + this.centerPointOfLeafClosestToCamera;
			}
			else
			{
				this.centerPointOfLeafClosestToCamera = Vector3.zero;
			}
			if (closestStigma != null)
			{
				this.centerPointOfStigmaClosestToCamera = this.plantViewInFocus.gameObject.transform.position + this.plantModelScale * closestStigma.GetComponent<SkinnedMeshRenderer>().sharedMesh.bounds.center;
			}
			else
			{
				this.centerPointOfStigmaClosestToCamera = Vector3.zero;
			}
			if (closestStamen != null)
			{
				this.centerPointOfStamenClosestToCamera = this.plantViewInFocus.gameObject.transform.position + this.plantModelScale * closestStamen.GetComponent<SkinnedMeshRenderer>().sharedMesh.bounds.center;
				return;
			}
			this.centerPointOfStamenClosestToCamera = Vector3.zero;
		}
	}

	public virtual float CalculateDistanceOfChildToCamera(GameObject child)
	{
		// The mesh center is added to the plant position without scale or rotation.
		Vector3 position = this.plantViewInFocus.gameObject.transform.position + child.GetComponent<SkinnedMeshRenderer>().sharedMesh.bounds.center;
		return Vector3.Distance(this.worldCamera.transform.position, position);
	}

	public virtual Vector3 GetScreenPointForWorldPoint(Vector3 worldPoint)
	{
		return this.worldCamera.WorldToScreenPoint(worldPoint);
	}

	public virtual float GetHeightAboveTerrainAtPoint(Vector3 coordinate)
	{
		LayerMask layerMask = 1 << this.terrainLayerIndex;
		RaycastHit hit = default(RaycastHit);
		// Casts down within 500 units on the terrain layer. A result of -1 means no terrain below,
		// and negative heights are clamped to 0.
		if (Physics.Raycast(coordinate, Vector3.down, out hit, 500f, layerMask))
		{
			float height = coordinate.y - hit.point.y;
			if (height >= 0f)
			{
				return height;
			}
			return 0f;
		}
		return -1f;
	}

	public virtual Vector3 AddTerrainHeightToCoordinate(Vector3 coordinate)
	{
		LayerMask layerMask = 1 << this.terrainLayerIndex;
		RaycastHit hit = default(RaycastHit);
		// Unlike the height probe, this cast reaches 5000 units. It returns the hit point, or the
		// zero vector on a miss.
		if (Physics.Raycast(coordinate, Vector3.down, out hit, 5000f, layerMask))
		{
			return hit.point;
		}
		return Vector3.zero;
	}

	public virtual bool LocationIsVisibleByCamera(Vector3 location)
	{
		Vector3 viewportPoint = this.worldCamera.WorldToViewportPoint(location);
		// Only the viewport x and y are tested against 0 to 1; depth is not checked.
		bool visible = viewportPoint.x >= 0f;
		if (visible)
		{
			visible = (viewportPoint.x <= 1f);
		}
		if (visible)
		{
			visible = (viewportPoint.y >= 0f);
		}
		if (visible)
		{
			visible = (viewportPoint.y <= 1f);
		}
		return visible;
	}

	public virtual void MakeSureCameraIsHighAboveTerrain(float minimumHeightAboveTerrain)
	{
		// Up to 10 zoom-out steps (delta -1) are tried first. Any height still missing is then
		// added directly, which with no terrain (height -1) lifts the camera by the minimum plus
		// 1.
		for (int i = 1; i <= 10; i++)
		{
			if (this.GetHeightAboveTerrainAtPoint(this.worldCamera.transform.position) >= minimumHeightAboveTerrain)
			{
				break;
			}
			this.MoveCameraFromOrTowardsFocusPoint(-1f, new Vector3(0.5f * (float)Screen.width, 0.5f * (float)Screen.height, 0f));
		}
		float missingHeight = minimumHeightAboveTerrain - this.GetHeightAboveTerrainAtPoint(this.worldCamera.transform.position);
		if (missingHeight > 0f)
		{
			Vector3 position = this.worldCamera.transform.position;
			position.y = this.worldCamera.transform.position.y + missingHeight;
			this.worldCamera.transform.position = position;
		}
	}

	public virtual void StartCameraIntroAnimation()
	{
		// Camera input stays blocked during the intro. The rotating stage runs for 4 seconds,
		// zooming lasts until 12 seconds, and then FinishIntroAnimation unblocks the camera.
		this.cameraMovementBlocked = true;
		this.worldCamera.transform.position = this.cameraIntroAnimationStartPosition;
		this.worldCamera.transform.rotation = this.cameraIntroStartRotation;
		this.cameraIntroCurrentRotationSpeed = this.cameraIntroMaximumRotationSpeed;
		this.cameraIntroAnimationStage = CameraIntroAnimationStage.Rotating;
		base.Invoke("StartZoomingForCameraIntroAnimation", 4f);
		base.Invoke("FinishIntroAnimation", 12f);
	}

	public virtual void StartZoomingForCameraIntroAnimation()
	{
		this.cameraIntroAnimationStage = CameraIntroAnimationStage.Zooming;
	}

	public virtual void FinishIntroAnimation()
	{
		this.cameraMovementBlocked = false;
		this.cameraIntroAnimationStage = CameraIntroAnimationStage.None;
		// The focus point is anchored to the terrain under the screen point at half the width and
		// a third of the height.
		this.AnchorWorldPosition(new Vector3((float)(Screen.width / 2), (float)(Screen.height / 3), 0f));
	}

	public virtual void DropCarriedOrganism()
	{
		if (this.organismCarryingAround != null)
		{
			if (this.droppingCarriedOrganism != null)
			{
				// Any earlier drop still falling is destroyed before a copy of the carried object
				// starts falling. The carried object itself remains until
				// StopCarryingAroundOrganism.
				UnityEngine.Object.Destroy(this.droppingCarriedOrganism);
			}
			this.droppingCarriedOrganism = UnityEngine.Object.Instantiate<GameObject>(this.organismCarryingAround);
			this.currentOrganismDroppingSpeed = this.maximumOrganismDroppingSpeed * 0.25f;
			// The goal height comes from the last cell the carried object snapped to. It is 0 if
			// the object was never moved.
			if (this.lastAreaIndexUnderCarriedOrganism != -1)
			{
				this.goalHeightOfOrganismBeingDropped = this.WorldAreaIndexToLocationOnPlane(this.lastCellIndexUnderCarriedOrganism, this.lastAreaIndexUnderCarriedOrganism, this.takeTerrainHeightIntoAccount, false).y;
				return;
			}
			this.goalHeightOfOrganismBeingDropped = 0f;
		}
	}

	public virtual bool GameObjectNameStartsWith(GameObject gameObject, string needle)
	{
		// The length check keeps Substring within range, so a name shorter than the needle never
		// matches.
		return needle.Length <= gameObject.name.Length && gameObject.name.Substring(0, needle.Length) == needle;
	}

	public virtual bool GameObjectNameEndsWith(GameObject gameObject, string needle)
	{
		return needle.Length <= gameObject.name.Length && gameObject.name.Substring(gameObject.name.Length - needle.Length, needle.Length) == needle;
	}

	public virtual Vector3 GetPredefinedLocationVariation(int areaIndex, int cellIndex)
	{
		// Returns the stored location for a cell, or the zero vector for an unknown area. The zero
		// vector also means nothing is stored.
		switch (areaIndex)
		{
		case 0:
			return this.predefinedLocationVariationArea0[cellIndex];
		case 1:
			return this.predefinedLocationVariationArea1[cellIndex];
		case 2:
			return this.predefinedLocationVariationArea2[cellIndex];
		default:
			return default(Vector3);
		}
	}

	public virtual void SetPredefinedLocationVariation(int areaIndex, int cellIndex, Vector3 value)
	{
		switch (areaIndex)
		{
		case 0:
			this.predefinedLocationVariationArea0[cellIndex] = value;
			return;
		case 1:
			this.predefinedLocationVariationArea1[cellIndex] = value;
			return;
		case 2:
			this.predefinedLocationVariationArea2[cellIndex] = value;
			return;
		default:
			return;
		}
	}

	public virtual float GetRecentRotation(int areaIndex, int cellIndex)
	{
		// Returns the remembered rotation of a cell, or 0 for an unknown area. 0 is read as no
		// rotation recorded.
		switch (areaIndex)
		{
		case 0:
			return this.recentRotationsArea0[cellIndex];
		case 1:
			return this.recentRotationsArea1[cellIndex];
		case 2:
			return this.recentRotationsArea2[cellIndex];
		default:
			return 0f;
		}
	}

	public virtual void SetRecentRotation(int areaIndex, int cellIndex, float value)
	{
		switch (areaIndex)
		{
		case 0:
			this.recentRotationsArea0[cellIndex] = value;
			return;
		case 1:
			this.recentRotationsArea1[cellIndex] = value;
			return;
		case 2:
			this.recentRotationsArea2[cellIndex] = value;
			return;
		default:
			return;
		}
	}

	public virtual void SetPlantViewsForArea(int areaIndex, PlantView[] plantViews)
	{
		// These get and set helpers map area indices 0 to 2 onto the fixed per-area fields.
		// Unknown areas get null, or the write is ignored.
		switch (areaIndex)
		{
		case 0:
			this.plantViewsArea0 = plantViews;
			return;
		case 1:
			this.plantViewsArea1 = plantViews;
			return;
		case 2:
			this.plantViewsArea2 = plantViews;
			return;
		default:
			return;
		}
	}

	public virtual PlantView[] GetPlantViewsForArea(int areaIndex)
	{
		switch (areaIndex)
		{
		case 0:
			return this.plantViewsArea0;
		case 1:
			return this.plantViewsArea1;
		case 2:
			return this.plantViewsArea2;
		default:
			return null;
		}
	}

	public virtual void SetAnimalViewsForArea(int areaIndex, AnimalView[] animalViews)
	{
		switch (areaIndex)
		{
		case 0:
			this.animalViewsArea0 = animalViews;
			return;
		case 1:
			this.animalViewsArea1 = animalViews;
			return;
		case 2:
			this.animalViewsArea2 = animalViews;
			return;
		default:
			return;
		}
	}

	public virtual AnimalView[] GetAnimalViewsForArea(int areaIndex)
	{
		switch (areaIndex)
		{
		case 0:
			return this.animalViewsArea0;
		case 1:
			return this.animalViewsArea1;
		case 2:
			return this.animalViewsArea2;
		default:
			return null;
		}
	}

	public virtual void ClearPreviouslyGeneratedPlantView(int areaIndex, int cellIndex)
	{
		PlantView[] plantViewsForArea = this.GetPlantViewsForArea(areaIndex);
		// Clearing the slot makes the next ShowState build a new view on that cell instead of
		// reusing the old one.
		plantViewsForArea[cellIndex] = null;
		this.SetPlantViewsForArea(areaIndex, plantViewsForArea);
	}

	public virtual void ClearPreviouslyGeneratedAnimalView(int areaIndex, int cellIndex)
	{
		AnimalView[] animalViewsForArea = this.GetAnimalViewsForArea(areaIndex);
		animalViewsForArea[cellIndex] = null;
		this.SetAnimalViewsForArea(areaIndex, animalViewsForArea);
	}

	public virtual void ShowSoftnessHeatMap()
	{
		this.ShowHeatMap(this.softnessTexture);
	}

	public virtual void ShowShallowGroundWaterHeatMap()
	{
		this.ShowHeatMap(this.shallowGroundwaterTexture);
	}

	public virtual void ShowDeepGroundWaterHeatMap()
	{
		this.ShowHeatMap(this.deepGroundwaterTexture);
	}

	public virtual void ShowTemperatureHeatMap()
	{
		this.ShowHeatMap(this.temperatureTexture);
	}

	public virtual void ShowWindStrengthHeatMap()
	{
		this.ShowHeatMap(this.windStrengthTexture);
	}

	public virtual void ShowHeatMap(Texture texture)
	{
		// Needs LoadWorldModel to have found the mainland. The location marker is created only
		// once, however many maps are shown.
		this.mainLandObject.GetComponent<Renderer>().material.SetTexture("_MainTex", texture);
		if (this.groundLocationMarking == null)
		{
			this.groundLocationMarking = UnityEngine.Object.Instantiate<GameObject>(this.groundLocationMarkingPrefab);
		}
	}

	public virtual void RemoveAllHeatMaps()
	{
		if (this.groundLocationMarking != null)
		{
			UnityEngine.Object.Destroy(this.groundLocationMarking);
		}
		// The marker is destroyed and the mainland's main texture is cleared.
		this.mainLandObject.GetComponent<Renderer>().material.SetTexture("_MainTex", null);
	}

	public virtual void UpdateGroundLocationMarking(Vector3 location)
	{
		if (this.groundLocationMarking != null)
		{
			// The marker hovers a fixed number of units above the given point.
			this.groundLocationMarking.transform.position = location + new Vector3(0f, (float)this.distanceLocationMarkerAboveGround, 0f);
		}
	}

	public virtual void ShowHardGroundOnLocation(int cellIndex, int areaIndex)
	{
		// Hard ground only raises an icon. The burning, freezing, wind and drought methods below
		// also highlight the plant on the cell in a matching colour.
		this.LetIconRiseFromLocation(cellIndex, areaIndex, this.deadIcon, this.risingSoftnessIconLabel);
	}

	public virtual void ShowBurningOnLocation(int cellIndex, int areaIndex)
	{
		this.HighLightPlantOnLocationWithColor(cellIndex, areaIndex, this.burningHighLightColor);
		this.LetIconRiseFromLocation(cellIndex, areaIndex, this.burnedIcon, this.risingHighTemperatureIconLabel);
	}

	public virtual void ShowFreezingOnLocation(int cellIndex, int areaIndex)
	{
		this.HighLightPlantOnLocationWithColor(cellIndex, areaIndex, this.freezingHighLightColor);
		this.LetIconRiseFromLocation(cellIndex, areaIndex, this.frozenIcon, this.risingLowTemperatureIconLabel);
	}

	public virtual void ShowWindDamageOnLocation(int cellIndex, int areaIndex)
	{
		this.HighLightPlantOnLocationWithColor(cellIndex, areaIndex, this.windDamageHighLightColor);
		this.LetIconRiseFromLocation(cellIndex, areaIndex, this.windIcon, this.risingWindIconLabel);
	}

	public virtual void ShowDroughtOnLocation(int cellIndex, int areaIndex)
	{
		this.HighLightPlantOnLocationWithColor(cellIndex, areaIndex, this.droughtHighLightColor);
		this.LetIconRiseFromLocation(cellIndex, areaIndex, this.droughtIcon, this.risingDroughtIconLabel);
	}

	public virtual void LetIconRiseFromLocation(int cellIndex, int areaIndex, Sprite icon, string text)
	{
		// No icons are raised at the fastest time speed. Icon speed is indexed by the current
		// mode.
		if (this.timeSpeed == TimeSpeedModus.Fastest)
		{
			return;
		}
		RisingIconView risingIconView = (RisingIconView)new GameObject("Rising Icon").AddComponent(typeof(RisingIconView));
		risingIconView.tempIndex = cellIndex;
		risingIconView.transform.position = this.WorldAreaIndexToLocationOnPlane(cellIndex, areaIndex, true, false);
		risingIconView.Activate(icon, text, this.risingIconSpeeds[(int)this.timeSpeed]);
		// Icons are kept in risingIcons so that Update keeps turning them toward the camera.
		this.risingIcons.Push(risingIconView);
	}

	public virtual void HighLightPlantOnLocationWithColor(int cellIndex, int areaIndex, Color color)
	{
		PlantView[] plantViewsForArea = this.GetPlantViewsForArea(areaIndex);
		if (!RuntimeServices.EqualityOperator(plantViewsForArea[cellIndex], null))
		{
			HighlightingSystem.Highlighter highlighter = plantViewsForArea[cellIndex].gameObject.GetComponent<HighlightingSystem.Highlighter>();
			// A Highlighter is added when missing and left constantly on. The view is recorded so
			// ClearAllOrganismHighLightsAndDangerColors can undo it.
			if (highlighter == null)
			{
				highlighter = (HighlightingSystem.Highlighter)plantViewsForArea[cellIndex].gameObject.AddComponent(typeof(HighlightingSystem.Highlighter));
			}
			highlighter.ConstantOn(color, 0.2f);
			this.highlightedOrganismViews.Push(plantViewsForArea[cellIndex]);
		}
	}

	public virtual void HighLightAnimalOnLocationWithColor(int cellIndex, int areaIndex, Color color)
	{
		AnimalView[] animalViewsForArea = this.GetAnimalViewsForArea(areaIndex);
		if (!RuntimeServices.EqualityOperator(animalViewsForArea[cellIndex], null))
		{
			HighlightingSystem.Highlighter highlighter = animalViewsForArea[cellIndex].gameObject.GetComponent<HighlightingSystem.Highlighter>();
			if (highlighter == null)
			{
				highlighter = (HighlightingSystem.Highlighter)animalViewsForArea[cellIndex].gameObject.AddComponent(typeof(HighlightingSystem.Highlighter));
			}
			highlighter.ConstantOn(color, 0.2f);
			this.highlightedOrganismViews.Push(animalViewsForArea[cellIndex]);
		}
	}

	public virtual void ClearAllOrganismHighLightsAndDangerColors()
	{
		foreach (object obj in this.highlightedOrganismViews)
		{
			OrganismView organismView = (OrganismView)obj;
			// Views whose object is gone are skipped. The others lose their highlighter and get
			// their base colour back, and the list is then emptied.
			if (organismView.gameObject != null)
			{
				HighlightingSystem.Highlighter highlighter = organismView.gameObject.GetComponent<HighlightingSystem.Highlighter>();
				if (highlighter != null)
				{
					UnityEngine.Object.Destroy(highlighter);
				}
				organismView.SetBackBaseColor();
			}
		}
		this.highlightedOrganismViews = new global::UnityScript.Lang.Array();
	}

	public virtual void MoveCameraToPresetPositionWithIndex(int index)
	{
		// The preset index also picks the area whose center becomes the focus point. Preset moves
		// use a fixed speed rather than one scaled by distance.
		this.GraduallyMoveCameraTo(this.cameraPresetLocations[index], this.cameraPresetRotations[index], this.speedOfCameraMovingToPresetPosition, false);
		this.MoveCameraFocusPointToCenterOfAreaWithIndex(index);
	}

	public virtual void MoveCameraFocusPointToCenterOfAreaWithIndex(int index)
	{
		// Cell 55 is row 5, column 5 of the 10 by 10 grid, near the area's middle.
		this.cameraFocusPointOnPlane = this.WorldAreaIndexToLocationOnPlane(55, index, true, false);
	}

	public virtual int GetPresetClosestToCamera()
	{
		int closestPresetIndex = -1;
		// Returns -1 when there are no presets.
		float closestDistance = 99999999999999999f;
		float distance = default(float);
		int presetIndex = 0;
		foreach (Vector3 presetLocation in this.cameraPresetLocations)
		{
			distance = Vector3.Distance(presetLocation, this.worldCamera.transform.position);
			if (distance < closestDistance)
			{
				closestDistance = distance;
				closestPresetIndex = presetIndex;
			}
			presetIndex++;
		}
		return closestPresetIndex;
	}

	public virtual void SetWorldViewModus(WorldViewModus worldViewModus, Hashtable values)
	{
		this.currentWorldViewModus = worldViewModus;
		int plantIndex = 0;
		PlantView[] plantViews = null;
		int animalIndex = 0;
		AnimalView[] animalViews = null;
		float[] areaValues = null;
		int areaIndex;
		// values maps an area index to a float array. Values are taken in slot order, plants first
		// and then animals, with the animal index continuing after the last plant value.
		foreach (object key in values.Keys)
		{
			areaIndex = RuntimeServices.UnboxInt32(key);
			areaValues = (float[])values[areaIndex];
			plantViews = this.GetPlantViewsForArea(areaIndex);
			plantIndex = 0;
			foreach (PlantView plantView in plantViews)
			{
				if (!RuntimeServices.EqualityOperator(plantView, null))
				{
					if (worldViewModus == WorldViewModus.Models)
					{
						plantView.UseAbstractedForm(false);
					}
					else
					{
						// In an abstract mode, once the values run out, the remaining views of
						// that kind are skipped, because the index no longer advances. In Models
						// mode the index advances without reading values.
						if (plantIndex == areaValues.Length)
						{
							continue;
						}
						this.UpdateOrganismColor(plantView, areaValues[plantIndex]);
						plantView.UseAbstractedForm(true);
					}
					plantIndex++;
				}
			}
			animalIndex = plantIndex;
			animalViews = this.GetAnimalViewsForArea(areaIndex);
			foreach (AnimalView animalView in animalViews)
			{
				if (!RuntimeServices.EqualityOperator(animalView, null))
				{
					if (worldViewModus == WorldViewModus.Models)
					{
						animalView.UseAbstractedForm(false);
					}
					else
					{
						if (animalIndex == areaValues.Length)
						{
							continue;
						}
						this.UpdateOrganismColor(animalView, areaValues[animalIndex]);
						animalView.UseAbstractedForm(true);
					}
					animalIndex++;
				}
			}
		}
	}

	public virtual void UpdateColorsOfAbstractedForms(Hashtable values)
	{
		int valueIndex = 0;
		PlantView[] plantViews = null;
		AnimalView[] animalViews = null;
		float[] areaValues = null;
		int areaIndex;
		foreach (object key in values.Keys)
		{
			// Same value order as SetWorldViewModus, but without checking the array length, so
			// each area needs at least one value per non-null view.
			areaIndex = RuntimeServices.UnboxInt32(key);
			areaValues = (float[])values[areaIndex];
			plantViews = this.GetPlantViewsForArea(areaIndex);
			valueIndex = 0;
			foreach (PlantView plantView in plantViews)
			{
				if (!RuntimeServices.EqualityOperator(plantView, null))
				{
					this.UpdateOrganismColor(plantView, areaValues[valueIndex]);
					valueIndex++;
				}
			}
			animalViews = this.GetAnimalViewsForArea(areaIndex);
			foreach (AnimalView animalView in animalViews)
			{
				if (!RuntimeServices.EqualityOperator(animalView, null))
				{
					this.UpdateOrganismColor(animalView, areaValues[valueIndex]);
					valueIndex++;
				}
			}
		}
	}

	public virtual void UpdateOrganismColor(OrganismView organismView, float value)
	{
		if (this.currentWorldViewModus == WorldViewModus.Health)
		{
			// Health maps the value through the gradient. Other modes pick a species colour by
			// value modulo the colour count, so 7 with 5 colours gives colour 2. The colour is
			// then applied with both argument values.
			organismView.abstractFormColor = this.healthGradient.Evaluate(value);
		}
		else
		{
			organismView.abstractFormColor = this.speciesColors[(int)(value % (float)this.speciesColors.Length)];
		}
		organismView.UpdateAbstractFormColor(true);
		organismView.UpdateAbstractFormColor(false);
	}

	public virtual Vector3 CalculatePositionBasedOnTravel(Travel travel, float extraProgress, float movementSpeed, Vector3 mouthPosition, int areaIndex)
	{
		Vector3 sourceLocation = default(Vector3);
		// With mouth matching, the journey starts at the end point last computed for an animal
		// arriving at the source cell. Otherwise it starts at the cell's grid location.
		Hashtable latestLocations = (Hashtable)this.latestAnimalLocationsOnCellWithIndex[areaIndex];
		if (!RuntimeServices.EqualityOperator(latestLocations[travel.sourceCellIndex], null) && this.matchAnimalMouthPositionWithPlantLocation)
		{
			sourceLocation = (Vector3)latestLocations[travel.sourceCellIndex];
		}
		else
		{
			sourceLocation = this.WorldAreaIndexToLocationOnPlane(travel.sourceCellIndex, areaIndex, this.takeTerrainHeightIntoAccount, false);
		}
		Vector3 goalLocation = this.WorldAreaIndexToLocationOnPlane(travel.goalCellIndex, areaIndex, this.takeTerrainHeightIntoAccount, false);
		// The goal is pulled 1 unit back toward the source, and with mouth matching the mouth's
		// horizontal offset is also taken off.
		goalLocation = Vector3.MoveTowards(goalLocation, sourceLocation, 1f);
		Vector3 travelVector = goalLocation - sourceLocation;
		if (this.matchAnimalMouthPositionWithPlantLocation)
		{
			travelVector -= new Vector3(mouthPosition.x, 0f, mouthPosition.z);
		}
		// The end point is stored under the goal cell, where the next travel leaving that cell
		// will start.
		latestLocations[travel.goalCellIndex] = sourceLocation + travelVector;
		this.latestAnimalLocationsOnCellWithIndex[areaIndex] = latestLocations;
		movementSpeed *= this.walkingSpeedMultiplier;
		// Distance covered is (currentDuration - 1 + extraProgress) times the boosted speed,
		// capped at the travel's end. With duration 2, extra 0.5, speed 1 and multiplier 3, that
		// is 4.5 units.
		return Vector3.MoveTowards(sourceLocation, sourceLocation + travelVector, (float)(travel.currentDuration - 1) * movementSpeed + extraProgress * movementSpeed);
	}

	public virtual Quaternion CalculateRotationForTravel(Travel travel, int areaIndex)
	{
		Hashtable latestLocations = (Hashtable)this.latestAnimalLocationsOnCellWithIndex[areaIndex];
		Vector3 sourceLocation = default(Vector3);
		if (!RuntimeServices.EqualityOperator(latestLocations[travel.sourceCellIndex], null) && this.matchAnimalMouthPositionWithPlantLocation)
		{
			sourceLocation = (Vector3)latestLocations[travel.sourceCellIndex];
		}
		else
		{
			sourceLocation = this.WorldAreaIndexToLocationOnPlane(travel.sourceCellIndex, areaIndex, this.takeTerrainHeightIntoAccount, false);
		}
		Vector3 goalLocation = this.WorldAreaIndexToLocationOnPlane(travel.goalCellIndex, areaIndex, this.takeTerrainHeightIntoAccount, false);
		// The rotation looks along the vector from the goal back to the source, and the goal is
		// not pulled back here.
		return Quaternion.LookRotation(sourceLocation - goalLocation);
	}

	public virtual Quaternion GetTerrainSlopeOnLocation(Vector3 location)
	{
		RaycastHit hit = default(RaycastHit);
		LayerMask layerMask = 1 << this.terrainLayerIndex;
		// A sphere of radius 5 is cast down from 20 units above, on the terrain layer. The result
		// rotates up onto the surface normal it hits.
		Physics.SphereCast(location + new Vector3(0f, 20f, 0f), 5f, Vector3.down, out hit, float.PositiveInfinity, layerMask);
		return Quaternion.FromToRotation(Vector3.up, hit.normal);
	}

	public virtual void UpdateColorsForNightCycle(int currentDayNr)
	{
		// A cycle length below 1 turns day-night colouring off.
		if (this.dayNightCycleTime < 1)
		{
			return;
		}
		// The time of day is the day's position in the cycle. Day 25 in a 20-day cycle gives 0.25.
		float time = 1f * (float)(currentDayNr % this.dayNightCycleTime) / (float)this.dayNightCycleTime;
		Color highColor = this.skyColorsHigh.Evaluate(time);
		Color mediumColor = this.skyColorsMedium.Evaluate(time);
		Color lowColor = this.skyColorsLow.Evaluate(time);
		Color colorGradingColor = this.colorGradingColors.Evaluate(time);
		colorGradingColor.a = 0f;
		// The side texture is one pixel wide and three tall: high colour at the top, medium in the
		// middle, low at the bottom, clamped at the edges.
		Texture2D sideTexture = new Texture2D(1, 3, TextureFormat.ARGB32, false);
		sideTexture.SetPixel(0, 2, highColor);
		sideTexture.SetPixel(0, 1, mediumColor);
		sideTexture.SetPixel(0, 0, lowColor);
		sideTexture.wrapMode = TextureWrapMode.Clamp;
		sideTexture.Apply();
		Texture2D upTexture = new Texture2D(1, 1, TextureFormat.ARGB32, false);
		upTexture.SetPixel(0, 2, highColor);
		upTexture.Apply();
		Texture2D downTexture = new Texture2D(1, 1, TextureFormat.ARGB32, false);
		downTexture.SetPixel(0, 2, lowColor);
		downTexture.Apply();
		Material skybox = new Material(Shader.Find("RenderFX/Skybox"));
		skybox.SetTexture("_FrontTex", sideTexture);
		skybox.SetTexture("_BackTex", sideTexture);
		skybox.SetTexture("_LeftTex", sideTexture);
		skybox.SetTexture("_RightTex", sideTexture);
		skybox.SetTexture("_UpTex", upTexture);
		skybox.SetTexture("_DownTex", downTexture);
		RenderSettings.skybox = skybox;
		// A new skybox is applied at once, while the sun and colour grading lerp toward their new
		// goals in Update.
		this.nightCycleColorLerpingStage = 0f;
		this.goalColorGradingColor = colorGradingColor;
		this.goalSunColor = this.sunColors.Evaluate(time);
	}

	public virtual void ActivateEventRelatedObjects(int eventIndex)
	{
		// Every object collected from Event0 children is shown.
		foreach (GameObject eventObject in this.event0GameObjects)
		{
			eventObject.SetActive(true);
		}
	}

	public virtual void SetSunLightFactor(float factor)
	{
		// Restarts the intensity lerp in Update toward the new factor.
		this.goalSunIntensity = factor;
		this.sunLightIntensityLerpingStage = 0f;
	}

	public static void CloneMaterialForGameObject(GameObject gameObject)
	{
		// The renderer's material is replaced with a new Standard material that copies the colour
		// and the two float properties, so changes to one template do not reach other objects.
		SkinnedMeshRenderer skinnedMeshRenderer = gameObject.GetComponent<SkinnedMeshRenderer>();
		Material originalMaterial = skinnedMeshRenderer.material;
		Shader shader = Shader.Find("Standard");
		Material clonedMaterial = new Material(shader);
		clonedMaterial.color = originalMaterial.color;
		clonedMaterial.SetFloat("_Glossiness", originalMaterial.GetFloat("_Glossiness"));
		clonedMaterial.SetFloat("_Shininess", originalMaterial.GetFloat("_Shininess"));
		skinnedMeshRenderer.material = clonedMaterial;
	}

	[HideInInspector]
	public bool useContinuousCleaning;

	[HideInInspector]
	public OrganismObjectFileImporter organismObjectFileImporter;

	[HideInInspector]
	public Vector3 cameraFocusPointOnPlane = Vector3.zero;

	[HideInInspector]
	public GameObject lastWorldStateGameObject;

	[HideInInspector]
	public PlantView[] plantViewsArea0;

	[HideInInspector]
	public PlantView[] plantViewsArea1;

	[HideInInspector]
	public PlantView[] plantViewsArea2;

	[HideInInspector]
	public AnimalView[] animalViewsArea0;

	[HideInInspector]
	public AnimalView[] animalViewsArea1;

	[HideInInspector]
	public AnimalView[] animalViewsArea2;

	[HideInInspector]
	public GameObject mainLandObject;

	[HideInInspector]
	public Vector3[] predefinedLocationVariationArea0 = new Vector3[100];

	[HideInInspector]
	public Vector3[] predefinedLocationVariationArea1 = new Vector3[100];

	[HideInInspector]
	public Vector3[] predefinedLocationVariationArea2 = new Vector3[100];

	[HideInInspector]
	public float[] recentRotationsArea0 = new float[100];

	[HideInInspector]
	public float[] recentRotationsArea1 = new float[100];

	[HideInInspector]
	public float[] recentRotationsArea2 = new float[100];

	[HideInInspector]
	public Hashtable gameObjectsOldVersionForMinifiedDescriptions = new Hashtable();

	[HideInInspector]
	public Hashtable gameObjectsYoungVersionForMinifiedDescriptions = new Hashtable();

	[HideInInspector]
	public Hashtable centerPointsOfTorsoForMinifiedDescriptions = new Hashtable();

	[HideInInspector]
	public Hashtable centerPointsOfStemForMinifiedDescriptions = new Hashtable();

	[HideInInspector]
	public Hashtable centerPointsOfStemForMinifiedDescriptionsOldVersion = new Hashtable();

	[HideInInspector]
	public Vector3 centerPointOfFocusedAnimal;

	[HideInInspector]
	public Vector3 centerPointOfFocusedPlant;

	[HideInInspector]
	public Vector3 centerPointOfOvuleClosestToCamera;

	[HideInInspector]
	public Vector3 centerPointOfLeafClosestToCamera;

	[HideInInspector]
	public Vector3 centerPointOfStigmaClosestToCamera;

	[HideInInspector]
	public Vector3 centerPointOfStamenClosestToCamera;

	[HideInInspector]
	public int indexOfOvuleClosestToCamera;

	[HideInInspector]
	public int indexOfLeafClosestToCamera;

	[HideInInspector]
	public int indexOfStigmaClosestToCamera;

	[HideInInspector]
	public int indexOfStamenClosestToCamera;

	[HideInInspector]
	public object dynamicBodyPartClosestToCamera;

	[HideInInspector]
	public Vector3 lastCameraPositionDuringPause;

	[HideInInspector]
	public bool lastWorldStateWasYesterday = true;

	[HideInInspector]
	public TimeSpeedModus timeSpeed;

	[HideInInspector]
	public PlantView plantViewInFocus;

	[HideInInspector]
	public AnimalView animalViewInFocus;

	[HideInInspector]
	public GameObject organismCarryingAround;

	[HideInInspector]
	public bool carriedOrganismIsPlant;

	[HideInInspector]
	public bool cameraMovementBlocked;

	[HideInInspector]
	public bool lastHoveredOrganismWasPlant;

	[HideInInspector]
	public global::UnityScript.Lang.Array gameObjectsNewlyGenerated;

	[HideInInspector]
	public CameraIntroAnimationStage cameraIntroAnimationStage;

	[HideInInspector]
	public GameObject droppingCarriedOrganism;

	[HideInInspector]
	public float currentOrganismDroppingSpeed;

	[HideInInspector]
	public float goalHeightOfOrganismBeingDropped;

	[HideInInspector]
	public Boo.Lang.ICallable organismBeingDroppedTouchedGroundCallBack;

	[HideInInspector]
	public bool movingCamera;

	[HideInInspector]
	public Vector3 movingCameraPositionGoal;

	[HideInInspector]
	public Vector3 cameraPositionBeforeMovement;

	[HideInInspector]
	public Quaternion movingCameraRotationGoal;

	[HideInInspector]
	public Quaternion cameraRotationBeforeMovement;

	[HideInInspector]
	public Boo.Lang.ICallable movingCameraReachedGoalCallBack;

	[HideInInspector]
	public float screenWidth;

	[HideInInspector]
	public float movingCameraVerticallyWithDelta;

	[HideInInspector]
	public UnityEngine.Rect cameraFocusPointRestrictedArea;

	[HideInInspector]
	public Texture softnessTexture;

	[HideInInspector]
	public Texture shallowGroundwaterTexture;

	[HideInInspector]
	public Texture deepGroundwaterTexture;

	[HideInInspector]
	public Texture temperatureTexture;

	[HideInInspector]
	public Texture windStrengthTexture;

	[HideInInspector]
	public global::UnityScript.Lang.Array risingIcons = new global::UnityScript.Lang.Array();

	[HideInInspector]
	public Vector3[] cameraPresetLocations;

	[HideInInspector]
	public Quaternion[] cameraPresetRotations;

	[HideInInspector]
	public bool debugAreas;

	[HideInInspector]
	public bool debugCameraFocusPoint;

	[HideInInspector]
	public GameObject currentDebugBallForFocusPoint;

	[HideInInspector]
	public GameObject groundLocationMarking;

	[HideInInspector]
	public global::UnityScript.Lang.Array oldWorldStateObjects = new global::UnityScript.Lang.Array();

	[HideInInspector]
	public Vector3[] areaLowerLeftCorners;

	[HideInInspector]
	public Vector3[] areaCenters;

	[HideInInspector]
	public float[] cellSizesPerArea;

	[HideInInspector]
	public WorldViewModus currentWorldViewModus = WorldViewModus.Models;

	[HideInInspector]
	public global::UnityScript.Lang.Array highlightedOrganismViews = new global::UnityScript.Lang.Array();

	[HideInInspector]
	public int lastAreaIndexUnderCarriedOrganism = -1;

	[HideInInspector]
	public int lastCellIndexUnderCarriedOrganism = -1;

	[HideInInspector]
	public Hashtable latestAnimalLocationsOnCellWithIndex = new Hashtable();

	[HideInInspector]
	public List<AnimatedWaterView> animatedWaterViews = new List<AnimatedWaterView>();

	[HideInInspector]
	public List<GameObject> event0GameObjects = new List<GameObject>();

	[HideInInspector]
	public List<ParticleSystem> particleSystems = new List<ParticleSystem>();

	public AnimalRotationDebugModus animalRotationDebugModus;

	[HideInInspector]
	public float nightCycleColorLerpingStage = 1f;

	[HideInInspector]
	public Color goalSunColor;

	[HideInInspector]
	public Color goalColorGradingColor;

	[HideInInspector]
	public float sunLightIntensityLerpingStage = 1f;

	[HideInInspector]
	public float goalSunIntensity = 1f;

	public WeatherView weatherView;

	public GameObject groundPlane;

	public Camera worldCamera;

	public Transform cameraScout;

	public Light sunLight;

	public bool useYoungVersions = true;

	public bool randomRotationAndPlaceForPlants = true;

	public Hashtable translationSpeedsPerCameraHeight;

	public float influenceOfCameraHeightOnHorizontalMovementSpeed;

	public int horizontalRotationSpeed;

	public int verticalRotationSpeed;

	public float verticalCameraRotationLimitation;

	public int zoomSpeed;

	public float partOfTheDistanceToTravelWhileZooming = 0.3f;

	public int maximumZoomDistance;

	public int minimumZoomDistance;

	public float verticalRotation;

	public float abstractCameraHeightWhenThereIsNoTerrain;

	public float distancePlantBeingCarriedAroundAboveGroundPlane = 10f;

	public bool takeTerrainHeightIntoAccount = true;

	public int terrainLayerIndex = 8;

	public bool matchAnimalMouthPositionWithPlantLocation = true;

	public float plantSizeToCameraDistanceFactor = 0.25f;

	public float animalSizeToCameraDistanceFactor = 0.25f;

	public float distanceBetweenPlantAndCamera = 10f;

	public float distanceBetweenAnimalAndCamera = 10f;

	public Vector3 animalsSinkInGroundCorrection = new Vector3(0f, 0.5f, 0f);

	public float sizeFactorWhenYoung = 0.5f;

	public float plantModelScale = 0.2f;

	public float animalModelScale = 0.2f;

	public int amountOfPlacementVariation = 1;

	public int builderSubdividerIterations = 1;

	public int maximumAmountOfOrganismsVisible;

	public float[] risingIconSpeeds;

	public float[] windAnimationSpeeds;

	public float animationSpeedFactor = 7f;

	public float saturationWhenPaused = 0.4f;

	public bool useStylisticFog;

	public bool updateStylisticFogDuringCameraMovement = true;

	public Color[] stylisticFogBandColors = new Color[]
	{
		new Color(1f, 1f, 1f),
		new Color(1f, 1f, 1f)
	};

	public float stylisticFogBandSize = 10f;

	public float stylisticFogBoundary = 10f;

	public ParticleSystem pollenParticleSystem;

	public int pollenPerPlant = 20;

	public float movingCameraMovementSpeed = 15f;

	public float movingCameraRotationSpeed = 4f;

	public float speedOfCameraMovingToPresetPosition = 45f;

	public Vector3 cameraIntroAnimationStartPosition = new Vector3(-240f, 75f, -295f);

	public Quaternion cameraIntroStartRotation;

	public Vector3 cameraMainPosition;

	public Quaternion cameraMainRotation;

	public float cameraIntroMaximumRotationSpeed = 20f;

	public float cameraIntroCurrentRotationSpeed;

	public float cameraIntroAnimationTransitionSpeed = 0.5f;

	public float cameraIntroZoomSpeed = 70f;

	public float maximumCameraDragDistance = 20f;

	public float maximumOrganismDroppingSpeed = 30f;

	public string scenarioBundlePath = "Resources/Scenarios/";

	public List<AssetBundle> scenarioBundles;

	public Hashtable bodyPartBundles;

	public Material waterMaterial;

	public Material brownRockMaterial;

	public Material greyRockMaterial;

	public int areaIndexOfOrganismLastHovered = -1;

	public Gradient softnessGradient;

	public Gradient shallowGroundWaterGradient;

	public Gradient deepGroundWaterGradient;

	public Gradient temperatureGradient;

	public Gradient windStrengthGradient;

	public Gradient healthGradient;

	public Color[] speciesColors;

	public Color droughtHighLightColor;

	public Color burningHighLightColor;

	public Color freezingHighLightColor;

	public Color windDamageHighLightColor;

	public Color dangerColor;

	public GameObject debugBall;

	public Sprite deadIcon;

	public Sprite frozenIcon;

	public Sprite burnedIcon;

	public Sprite windIcon;

	public Sprite droughtIcon;

	public Sprite cryIcon;

	public string risingSoftnessIconLabel = "ground too hard for wide roots";

	public string risingHighTemperatureIconLabel = "leaf burned";

	public string risingLowTemperatureIconLabel = "leaf frozen";

	public string risingWindIconLabel = "damaged by wind";

	public string risingDroughtIconLabel = "not enough water available";

	public GameObject groundLocationMarkingPrefab;

	public Material groundLocationMarkerMaterialOkay;

	public Material groundLocationMarkerMaterialNotOkay;

	public int distanceLocationMarkerAboveGround = 1;

	public GameObject firePrefab;

	public GameObject smokePrefab;

	public GameObject smokeCloudPrefab;

	public RuntimeAnimatorController animalAnimatorController;

	public UnityEngine.PostProcessing.PostProcessingProfile profile;

	public Gradient skyColorsHigh;

	public Gradient skyColorsMedium;

	public Gradient skyColorsLow;

	public Gradient sunColors;

	public Gradient colorGradingColors;

	public float nightCycleColorLerpingSpeed = 0.25f;

	public int dayNightCycleTime = 20;

	public float sunLightIntensityLerpingSpeed = 0.1f;

	public int ageWhereAnimalsGrowOld = 50;

	public GameObject dustEffectWhenLandingPrefab;

	public float walkingSpeedMultiplier = 3f;

	public float slowWalkingAnimationsSpeedCorrection = 5f;

	public float debugCameraTranslationSpeed = 10f;
}
