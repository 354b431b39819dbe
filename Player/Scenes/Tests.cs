// The "Tests" scene: one GameObject with a TestRunner and every TestCollectionObject subclass in the build,
// their inspector fields set by the fixtures (Fixtures.* classes' static Configure methods), as a test scene would.
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;

static partial class Scenes {
	static void Tests() {
		var tests = new GameObject("Tests");
		tests.SetActive(false);
		tests.AddComponent<TestRunner>();
		Type[] collections = typeof(TestCollectionObject).Assembly.GetTypes()
			.Where(t => t.IsSubclassOf(typeof(TestCollectionObject)) && !t.IsAbstract).OrderBy(t => t.Name, StringComparer.Ordinal).ToArray();
		foreach (Type type in collections) tests.AddComponent(type);
		tests.GetComponent<TestCollection>().skip = true;
		tests.GetComponent<TestCollection2>().skip = true;
		foreach (Type fixture in typeof(Scenes).Assembly.GetTypes().Where(t => t.Namespace == "Fixtures"))
			fixture.GetMethod("Configure", BindingFlags.Public | BindingFlags.Static)?.Invoke(null, new object[] { tests });
		tests.SetActive(true);
	}
}
