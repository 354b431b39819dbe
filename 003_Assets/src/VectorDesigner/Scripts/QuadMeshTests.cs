/*
 * Checks QuadMesh operations with exact counts and positions: one Catmull-Clark subdivision of a
 * cube, extruding and moving a face, and importing OBJ text with two objects as a mesh with one
 * submesh.
 */
using UnityEngine;
using System.Reflection;

[System.Serializable]
public class QuadMeshTests : TestCollectionObject {

	public override Boo.Lang.ICallable[] GetTests() {
		return new Boo.Lang.ICallable[] {
			new TestCallable(SubdividingACubeOnceGivesTwentySixVerticesAndTwentyFourFaces),
			new TestCallable(ExtrudingAFaceAndMovingItGrowsTheMesh),
			new TestCallable(AnObjWithTwoObjectsIsImportedAsAMeshWithASubmesh)
		};
	}

	virtual public bool SubdividingACubeOnceGivesTwentySixVerticesAndTwentyFourFaces() {
		var cube = QuadMesh.CreateCube(new Vector3(2, 2, 2));
		var subdivided = new CatmullClarkSubdivider(cube).Run();
		var mesh = cube.Build(1);
		// A cube has 8 corners, 12 edges and 6 faces, so one subdivision gives 8 + 12 + 6 = 26
		// vertices and 6 × 4 = 24 quads, each with 4 indices in the built mesh.
		AssertEquals(subdivided.vertices.Length, 26);
		AssertEquals(subdivided.faces.Length, 24);
		AssertEquals(mesh.vertices.Length, 26);
		AssertEquals(mesh.GetIndices(0).Length, 24 * 4);
		// a corner of the cube (1, 1, 1) moves to (F + 2R + (n - 3)P) / n = (1/3 + 4/3) / 3 = 5/9 on each axis
		AssertSmallDistance(mesh.bounds.max, new Vector3(1, 1, 1));
		AssertApproximately(subdivided.vertices[0].position.y, -5f / 9);
		return Complete(MethodBase.GetCurrentMethod());
	}

	virtual public bool ExtrudingAFaceAndMovingItGrowsTheMesh() {
		var cube = QuadMesh.CreateCube(new Vector3(2, 2, 2));
		var top = cube.ExtrudeFromFace(cube.faces[5]);
		top.MoveRelative(2);
		top.Move(new Vector3(1, 0, 0));
		// Extruding adds four vertices, eight edges and four side faces: 8 + 4 = 12, 12 + 8 = 20
		// and 6 + 4 = 10.
		AssertEquals(cube.vertices.Length, 12);
		AssertEquals(cube.edges.Length, 20);
		AssertEquals(cube.faces.Length, 10);
		// The top face moves from y = 1 by 2 along its upward normal to y = 3, then by 1 along x,
		// so its centre is (1, 3, 0). The box then spans x from -1 to 2, y from -1 to 3 and z from
		// -1 to 1, giving (3, 4, 2).
		AssertSmallDistance(top.CalculateNormal(), Vector3.up);
		AssertSmallDistance(top.CalculateCenter(), new Vector3(1, 3, 0));
		AssertSmallDistance(cube.CalculateBoxSize(), new Vector3(3, 4, 2));
		return Complete(MethodBase.GetCurrentMethod());
	}

	virtual public bool AnObjWithTwoObjectsIsImportedAsAMeshWithASubmesh() {
		var lines = new string[] {
			"o Body.000", "v 0 0 0", "v 2 0 0", "v 2 0 2", "v 0 0 2", "v 4 0 0", "v 4 0 2",
			"vt 0 0", "vt 1 0", "vt 1 1", "vt 0 1",
			"f 1/1 2/2 3/3 4/4", "f 2/1 5/2 6/3 3/4",
			"o Eye.001", "v 0 1 0", "v 1 1 0", "v 1 1 1", "v 0 1 1",
			"f 7 8 9 10"
		};
		var mesh = ObjFileImporter.ObjStringsToQuadMeshWithSubmeshes(lines);
		AssertEquals(mesh.name, "Body.000");
		AssertEquals(mesh.vertices.Length, 6);
		// OBJ indices count from 1 across objects, so the eye's face uses vertices 7 to 10. The
		// body's two quads share the edge from vertex 2 to vertex 3, giving 4 + 4 - 1 = 7 edges.
		AssertEquals(mesh.edges.Length, 7);
		AssertEquals(mesh.faces.Length, 2);
		AssertEquals(mesh.submeshes.Length, 1);
		AssertEquals(mesh.submeshes[0].name, "Eye.001");
		AssertEquals(mesh.submeshes[0].faces.Length, 1);
		// both are moved by the center of the main mesh, (2, 0, 1)
		AssertSmallDistance(mesh.CalculateCenter(), Vector3.zero);
		AssertSmallDistance(mesh.submeshes[0].vertices[0].position, new Vector3(-2, 1, -1));
		// The fourth vertex takes texture coordinate 4, (0, 1), from the first face's "4/4".
		AssertSmallDistance(mesh.vertices[3].uv, new Vector2(0, 1));
		// a main object named without a number stays the main mesh
		lines[0] = "o Body";
		AssertEquals(ObjFileImporter.ObjStringsToQuadMeshWithSubmeshes(lines).name, "Body");
		return Complete(MethodBase.GetCurrentMethod());
	}
}
