/*
 * Draws a horizontal UI bar as child objects: a full-length background bar, a foreground bar
 * scaled by amount / maximumAmount, and optional separators every unitSize units. UpdateView
 * clears the existing children and then builds new ones through DrawBar or DrawBarFromTheBack.
 * Each of those composes a bar from a left cap prefab, a generated stretched center Image and a
 * right cap prefab. The fields must be set before UpdateView runs. The object needs a
 * RectTransform, the left background prefab must have one to be measured, and every cap prefab
 * needs an Image.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

[Serializable]

public class BarView : MonoBehaviour
{
	public float		length;
	public float		amount;
	public float		maximumAmount;
	public float		unitSize;
	public bool			fromTheBack;
	public float		horizontalPadding;
	public Color		backgroundColor;
	public Color		foreGroundColor;
	public Color		separatorColor;
	public GameObject	leftBackGroundPrefab;
	public GameObject 	rightBackGroundPrefab;
	public GameObject	leftForeGroundPrefab;
	public GameObject	rightForeGroundPrefab;
	public float		scaleFactor;
	public Vector2		separatorSize;
	public Vector2		pivot;

	public BarView () {
		amount = 100;
		maximumAmount = 100;
		// A unitSize of -1 means no separators; UpdateView checks for exactly this value.
		unitSize = -1;
		horizontalPadding = 2;
		scaleFactor = 1;
		separatorSize = new Vector2 (2, 15);
		pivot = new Vector2 (0, 0.5f);
	}
	public virtual void UpdateView () {
		GetComponent<RectTransform> ().pivot = pivot;

		// Destroy only takes effect at the end of the frame, so old children still count during
		// this call and the new ones are appended after them.
		foreach (Transform child in transform)
			Destroy (child.gameObject);

		float barLength = length * scaleFactor;
		float pieceWidth = leftBackGroundPrefab.GetComponent<RectTransform> ().sizeDelta.x;

		// This is the x offset of the left cap's center, chosen so that the bar is centered on the
		// transform. For example, a length of 100 and a cap width of 9 give -45.5, which puts the
		// cap's outer edge at -50.
		float leftPosition = -0.5f * (barLength - pieceWidth);

		DrawBar (
			transform.position + new Vector3 (leftPosition, 0, 0),
			barLength,
			leftBackGroundPrefab,
			backgroundColor,
			rightBackGroundPrefab
		);

		// With nothing to show, only the background is drawn. This check also keeps the division
		// below away from a zero maximum.
		if (amount == 0 || maximumAmount == 0) {
			return;
		}

		// The clamp writes back into the public field, so an oversized amount is permanently
		// lowered to the maximum.
		if (amount > maximumAmount) {
			amount = maximumAmount;
		}

		float factor = amount / maximumAmount;

		if (fromTheBack) {
			// Drawing from the back anchors the right cap's center at the mirror of leftPosition,
			// pulled in by twice the padding. Both branches shrink the drawable length by a
			// padding on each side before scaling it by factor.
			DrawBarFromTheBack (
				transform.position + new Vector3 (0.5f * (barLength - pieceWidth) - 2 * horizontalPadding, 0, 0),
				factor * (barLength - horizontalPadding * 2), 
				leftForeGroundPrefab,
				foreGroundColor,
				rightForeGroundPrefab
			);
		} else {
			DrawBar (
				transform.position + new Vector3 (horizontalPadding + leftPosition, 0, 0),
				factor * (barLength - horizontalPadding * 2), 
				leftForeGroundPrefab,
				foreGroundColor,
				rightForeGroundPrefab
			);
		}

		if (unitSize != -1) {
			// The maximum is split into rounded units of unitSize. With 100 and 20 that gives 5
			// units of barLength / 5 each, and count - 1 interior separators are drawn, measured
			// from leftPosition. Fewer than two units draws none.
			var amountOfSeparators = Mathf.RoundToInt (maximumAmount / unitSize);

			var unitLength = barLength / amountOfSeparators;

			for (var i = 0; i < amountOfSeparators - 1; i++)
				DrawSeparator(transform.position + new Vector3 (leftPosition + (1 + i) * unitLength, 0, 0));
		}
	}

	/// <summary>
	/// position is the left cap's center. Only the left cap's width is measured, and it is used for
	/// both caps. The center piece is sized so the caps plus the center add up to length: it starts
	/// at the left cap's right edge, and the right cap is placed beyond its far end. Children are
	/// added in the order left, center, right.
	/// </summary>
	public virtual void DrawBar (Vector3 position, float length, GameObject leftPiecePrefab, Color color, GameObject rightPiecePrefab) {
		var leftPositionVector = new Vector3(position.x, position.y, position.z);

		var leftPiece = (GameObject) Instantiate(leftPiecePrefab, leftPositionVector, Quaternion.identity);
		leftPiece.GetComponent<Image>().color = color;

		var leftPieceRectTransform = leftPiece.GetComponent<RectTransform> ();
		// Setting transform.parent keeps the world position that Instantiate gave the piece.
		leftPiece.transform.parent = transform;

		var width = leftPieceRectTransform.sizeDelta.x;
		var height = leftPieceRectTransform.sizeDelta.y;

		var centerLength = length - 2 * width;

		var centerPiece = new GameObject ("BarCenterPiece");
		var centerPieceRectTransform = (RectTransform) centerPiece.AddComponent (typeof(RectTransform));

		centerPiece.AddComponent (typeof(Image)).GetComponent<Image>().color = color;
		centerPiece.transform.parent = transform;
		// The center piece's midpoint lies half a cap plus half its own length past position. With
		// a length of 38.4 and a width of 9, centerLength is 20.4 and the midpoint lies 14.7 to
		// the right.
		centerPiece.transform.position = new Vector3 (position.x + 0.5f * width + 0.5f * centerLength, position.y, position.z);
		centerPieceRectTransform.sizeDelta = new Vector2 (centerLength, height);

		var rightPositionVector = new Vector3 (centerPiece.transform.position.x + centerLength * 0.5f + width * 0.5f, position.y, position.z);

		var rightPiece = (GameObject) Instantiate (rightPiecePrefab, rightPositionVector, Quaternion.identity);
		rightPiece.GetComponent<Image>().color = color;
		rightPiece.transform.parent = transform;
	}

	/// <summary>
	/// This mirrors DrawBar: position is the right cap's center, the center piece extends leftward
	/// from it, and the left cap is placed last. The right cap's width is used for both caps, and
	/// children are added in the order right, center, left.
	/// </summary>
	public virtual void DrawBarFromTheBack (Vector3 position, float length, GameObject leftPiecePrefab, Color color, GameObject rightPiecePrefab) {
		var rightPositionVector = new Vector3(position.x, position.y, position.z);

		var rightPiece = (GameObject) Instantiate (rightPiecePrefab, rightPositionVector, Quaternion.identity);
		rightPiece.GetComponent<Image> ().color = color;
		rightPiece.transform.parent = transform;

		var rightPieceRectTransform = rightPiece.GetComponent<RectTransform> ();

		var width = rightPieceRectTransform.sizeDelta.x;
		var height = rightPieceRectTransform.sizeDelta.y;

		var centerLength = length - 2 * width;

		var centerPiece = new GameObject ("BarCenterPiece");
		var centerPieceRectTransform = (RectTransform) centerPiece.AddComponent (typeof(RectTransform));

		centerPiece.AddComponent (typeof(Image)).GetComponent<Image>().color = color;
		centerPiece.transform.parent = transform;
		centerPiece.transform.position = new Vector3 (position.x - 0.5f * width - 0.5f * centerLength, position.y, position.z);
		centerPieceRectTransform.sizeDelta = new Vector2 (centerLength, height);

		var leftPositionVector = new Vector3 (centerPiece.transform.position.x - centerLength * 0.5f - width * 0.5f, position.y, position.z);

		var leftPiece = (GameObject) Instantiate (leftPiecePrefab, leftPositionVector, Quaternion.identity);
		leftPiece.GetComponent<Image>().color = color;
		leftPiece.transform.parent = transform;
	}

	/// <summary>
	/// Separators are plain Image objects in separatorColor. The position is set after parenting,
	/// and each separator is sized by separatorSize rather than by the bar's height.
	/// </summary>
	public virtual void DrawSeparator (Vector3 position) {
		var gameObject = new GameObject ("BarSeparator");
		var rectTransform = (RectTransform) gameObject.AddComponent (typeof(RectTransform));

		gameObject.AddComponent (typeof(Image)).GetComponent<Image>().color = separatorColor;
		gameObject.transform.parent = transform;
		gameObject.transform.position = position;
		rectTransform.sizeDelta = this.separatorSize;
	}
}
