/// <summary>
/// Serializable enumerations shared by the game, each with explicit integer values, plus one small
/// cloning interface; none of them has behaviour. Unity stores serialized enum fields by their
/// integer value, so saved data refers to these numbers. Renumbering a member, or inserting one in
/// the middle, changes what already stored values mean. The side and direction enums order their
/// members differently, so a value of one cannot be cast into another by number.
/// </summary>
[System.Serializable]
public enum AnimalEditorDetailModus {
	General = 0,
	Ear = 1,
	Limb = 2,
	Mouth = 3,
	Eye = 4,
}

[System.Serializable]
public enum AnimalEditorViewMode {
	Body = 0,
	Instincts = 1,
}

[System.Serializable]
public enum AnimalMutationType {
	ChildCopy = 0,
	ChildAddition = 1,
	ChildDeletion = 2,
	ChildUpgrade = 3,
	TorsoDeletion = 4,
	TorsoModification = 5,
	TorsoAddition = 6,
	Color = 7,
}

[System.Serializable]
public enum AnimalRotationDebugModus {
	Goal = 0,
	Slope = 1,
	Both = 2,
}

[System.Serializable]
public enum AttentionGetterLocation {
	None = 0,
	OvuleTab = 1,
	OvuleShape = 2,
}

[System.Serializable]
public enum BranchPartSide {
	Top = 0,
	North = 1,
	East = 2,
	South = 3,
	West = 4,
}

[System.Serializable]
public enum ButtonState {
	Normal = 0,
	Hovered = 1,
	Selected = 2,
}

[System.Serializable]
public enum CameraIntroAnimationStage {
	Rotating = 0,
	Zooming = 1,
	None = 2,
}

[System.Serializable]
public enum DeathCause {
	NotEnoughSpace = 0,
	Eaten = 1,
	NothingToEat = 2,
	OldAge = 3,
	GroundTooHard = 4,
	DamagedByWind = 5,
	DamagedByLowTemperature = 6,
	DamagedByHighTemperature = 7,
	Exterminated = 8,
	NotEnoughSunLight = 9,
	NotEnoughGroundWater = 10,
	NotEnoughEnergyForOffspring = 11,
}

[System.Serializable]
public enum DetailModus {
	NoDetail = 0,
	Plant = 1,
	Animal = 2,
}

[System.Serializable]
public enum GrowingDirection {
	North = 0,
	East = 1,
	South = 2,
	West = 3,
}

/// <summary>
/// Clone returns object, so callers cast the result. This is a separate type from
/// System.ICloneable.
/// </summary>
public interface IClonable {
	object Clone();
}

[System.Serializable]
public enum InstinctAction {
	GoTowards = 0,
	GoAwayFrom = 1,
	Cry = 2,
}

[System.Serializable]
public enum InstinctConditionSense {
	Hear = 0,
	See = 1,
	Smell = 2,
}

[System.Serializable]
public enum MainMenuMode {
	Main = 0,
	Scenario = 1,
	Load = 2,
}

[System.Serializable]
public enum MeshChangeType {
	Move = 0,
	Scale = 1,
}

[System.Serializable]
public enum ObjectiveType {
	NumberOfLivingOrganisms = 0,
	NumberOfStableSpecies = 1,
	NumberOfSpeciesThatAreACenturyOld = 2,
	NumberOfSpeciesWithBodypart = 3,
	NumberOfStableHerbivores = 4,
	NumberOfStableCarnivores = 5,
	NumberOfGoalSpecies = 6,
}

[System.Serializable]
public enum OrganismProblem {
	NoProblem = 0,
	NoOvules = 1,
	NotEnoughWater = 2,
	NotEnoughSunLight = 3,
	UsingTooMuchEnergy = 4,
	NoMovement = 5,
	NoMouth = 6,
	FeetDoNotTouchTheGround = 7,
}

[System.Serializable]
public enum PingType {
	StartGame = 0,
	StartMainMenu = 1,
	StartScenario = 2,
	LoadGame = 3,
	SaveGame = 4,
	OpenPlantEditor = 5,
	OpenAnimalEditor = 6,
	OpenWorld = 7,
	CreatePlant = 8,
	CreateAnimal = 9,
	Redesign = 10,
	ToggleSoilInfo = 11,
	ToggleSpeciesListView = 12,
	ToggleObjectiveListView = 13,
	ExterminateSpecies = 14,
	AchieveMilestone = 15,
	DeadLinePassed = 16,
	InvestigateSpecies = 17,
	StopInvestigatingSpecies = 18,
	ClickGeneralTab = 19,
	ClickIncomeTab = 20,
	ClickEnergyTab = 21,
	ClickEnvironmentTab = 22,
	ToggleInstinctView = 23,
	TimeJump = 24,
	ToggleRandomMutations = 25,
	SetWorldViewModus = 26,
}

[System.Serializable]
public enum PlantEditorDetailModus {
	General = 0,
	Leaf = 1,
	IncomingResources = 2,
	Energy = 3,
	Environment = 4,
	Edibility = 5,
}

[System.Serializable]
public enum PlantEditorViewMode {
	GeneralPlant = 0,
	MalePlant = 1,
	FemalePlant = 2,
	Roots = 3,
	Fruit = 4,
}

[System.Serializable]
public enum PlantMutationType {
	WholeOrganismModification = 0,
	ChildCopy = 1,
	ChildAddition = 2,
	ChildDeletion = 3,
	StemCopy = 4,
	StemDeletion = 5,
	BranchPartCopy = 6,
	BranchPartDeletion = 7,
	BranchPartModification = 8,
	Bark = 9,
}

[System.Serializable]
public enum PropertyToSelectWithListView {
	Color = 0,
	Noise = 1,
	Cry = 2,
}

[System.Serializable]
public enum ReleasablePartSide {
	North = 0,
	East = 1,
	South = 2,
	West = 3,
	Top = 4,
	Bottom = 5,
}

[System.Serializable]
public enum SoilInfoModus {
	Softness = 0,
	ShallowGroundWater = 1,
	DeepGroundWater = 2,
	Temperature = 3,
	WindStrength = 4,
}

[System.Serializable]
public enum SpeciesStatus {
	JustEmerged = 0,
	Growing = 1,
	Stable = 2,
	Shrinking = 3,
	Endangered = 4,
	Extinct = 5,
}

[System.Serializable]
public enum TimeSpeedModus {
	Paused = 0,
	Normal = 1,
	Faster = 2,
	Fastest = 3,
}

[System.Serializable]
public enum TorsoPartSide {
	Top = 0,
	Bottom = 1,
	Side = 2,
	Front = 3,
	Back = 4,
}

[System.Serializable]
public enum TutorialScene {
	PlantEditor = 0,
	AnimalEditor = 1,
	World = 2,
}

[System.Serializable]
public enum UnlockType {
	BasicPlantBodyparts = 0,
	SculptingTools = 1,
	Branches = 2,
	AnimalEditor = 3,
	SenseBodyParts = 4,
}

[System.Serializable]
public enum WindDirection {
	North = 0,
	NorthEast = 1,
	East = 2,
	SouthEast = 3,
	South = 4,
	SouthWest = 5,
	West = 6,
	NorthWest = 7,
}

[System.Serializable]
public enum WorldViewModus {
	Models = 0,
	Species = 1,
	Health = 2,
}
