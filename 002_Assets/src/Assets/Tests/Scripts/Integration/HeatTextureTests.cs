/*
 * Checks HeatTexture by building one map with only area0 and one with all three areas. It then
 * samples pixels in each quarter and compares them with colours produced by the gradients assigned
 * in the inspector.
 */
using UnityEngine;
using System;
using System.Reflection;
using Boo.Lang;

[System.Serializable]
public class HeatTextureTests : TestCollectionObject {

	public Gradient gradient1;
	public Gradient gradient2;

	public override ICallable[] GetTests() {
		return new ICallable[] { new TestCallable(HeatTexturesAreCorrectlyCreated) };
	}

	public bool HeatTexturesAreCorrectlyCreated() {
		float[] area0 = new float[] {0.1F, 0.2F, 0.3F, 0.4F, 0.5F, 0.6F, 0.7F, 0.8F, 0.9F, 1.0F, 0.1F, 0.2F, 0.3F, 0.4F, 0.5F, 0.6F, 0.7F, 0.8F, 0.9F, 1.0F, 0.1F, 0.2F, 0.3F, 0.4F, 0.5F};
		float[] area1 = new float[] {0.1F, 0.2F, 0.3F, 0.4F, 0.5F, 0.6F, 0.7F, 0.8F, 0.9F, 1.0F, 0.1F, 0.2F, 0.3F, 0.4F, 0.5F, 0.6F, 0.7F, 0.8F, 0.9F, 1.0F, 0.1F, 0.2F, 0.3F, 0.4F, 0.5F};
		float[] area2 = new float[] {0.1F, 0.2F, 0.3F, 0.4F, 0.5F, 0.6F, 0.7F, 0.8F, 0.9F, 1.0F, 0.1F, 0.2F, 0.3F, 0.4F, 0.5F, 0.6F, 0.7F, 0.8F, 0.9F, 1.0F, 0.1F, 0.2F, 0.3F, 0.4F, 0.5F};

		// With area1 and area2 null, only the top-left quarter of texture1 is coloured.
		Texture2D texture1 = HeatTexture.CreateHeatTextureForAreaValues(area0, null, null, gradient1);
		Texture2D texture2 = HeatTexture.CreateHeatTextureForAreaValues(area0, area1, area2, gradient2);

		// (10,10) falls in the bottom-left quarter, (300,30) in the always-transparent bottom
		// right, and (200,200) is local pixel (0,0) of the top-right quarter.
		AssertSameColor(texture1.GetPixel(10, 10), new Color(1f,1f,1f,0f));
		// (10,240) is local (10,40) of the top-left quarter, which is cell x=0, y=1, so it takes
		// area0[5] = 0.6. (60,300) below maps to area0[11] = 0.2.
		AssertSameColor(texture1.GetPixel(10, 240), new Color(0.624f,0.902f,0.518f,1.000f));
		AssertSameColor(texture1.GetPixel(300, 30), new Color(1f,1f,1f,0f));
		AssertSameColor(texture1.GetPixel(200, 200), new Color(1f,1f,1f,0f));
		AssertSameColor(texture1.GetPixel(60, 300), new Color(0.725f,0.459f,0.302f,1.000f));

		// Here the bottom-left and top-right quarters both sample their areas' first value, 0.1,
		// so (10,10) and (200,200) expect the same colour.
		AssertSameColor(texture2.GetPixel(10, 10), new Color(0.275f,0.424f,0.792f,1.000f));
		AssertSameColor(texture2.GetPixel(10, 240), new Color(0.686f,0.643f,0.808f,1.000f));
		AssertSameColor(texture2.GetPixel(300, 30), new Color(1f,1f,1f,0f));
		AssertSameColor(texture2.GetPixel(200, 200), new Color(0.275f,0.424f,0.792f,1.000f));
		AssertSameColor(texture2.GetPixel(60, 300), new Color(0.431f,0.455f,0.808f,1.000f));

		return Complete(MethodBase.GetCurrentMethod());
	}

	/// <summary>
	/// Wraps a bool-returning test method as Boo's ICallable so GetTests can return it. Call
	/// ignores its arguments and returns the test's result.
	/// </summary>
	private class TestCallable : ICallable {
		private readonly Func<bool> test;

		public TestCallable(Func<bool> test) {
			this.test = test;
		}

		public object Call(object[] args) {
			return test();
		}
	}
}
