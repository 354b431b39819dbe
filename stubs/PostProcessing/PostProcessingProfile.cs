// Stand-in for the Post-processing Stack v1's PostProcessingProfile and ColorGradingModel (outside code, not
// available here): a profile keeps its colour grading settings (the log colour wheels' offset); nothing is rendered.
namespace UnityEngine.PostProcessing {
	/// <summary>
	/// Unity's profile is a ScriptableObject; this one derives from plain Object.
	/// </summary>
	public class PostProcessingProfile : Object {
		public ColorGradingModel colorGrading = new ColorGradingModel();
	}

	public class ColorGradingModel {
		public struct LogWheelsSettings {
			public Color offset;
		}
		public struct ColorWheelsSettings {
			public LogWheelsSettings log;
		}
		public struct Settings {
			public ColorWheelsSettings colorWheels;
		}

		public Settings settings;
	}
}
