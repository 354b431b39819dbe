// The scenes of the build, in build order. Each builder creates the objects that the scene holds.
using UnityEngine;

static partial class Scenes {
	public static void RegisterAll() {
		Engine.RegisterScene("MainMenu", MainMenu);
		Engine.RegisterScene("Tests", Tests);
		Engine.RegisterScene("BuilderTest", BuilderTest);
		Engine.RegisterScene("PlantEditor", PlantEditor);
		Engine.RegisterScene("AnimalEditor", AnimalEditor);
		Engine.RegisterScene("World", World);
	}
}
