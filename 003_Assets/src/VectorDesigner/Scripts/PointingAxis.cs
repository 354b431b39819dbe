// The world axis a QuadMeshFace's normal is closest to.
public enum PointingAxis {
	X,
	Y,
	Z
}
