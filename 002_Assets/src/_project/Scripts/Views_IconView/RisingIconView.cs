/*
 * Shows a sprite that rises at a set speed and fades out, optionally with a text label below it,
 * and destroys its game object after lifeDuration seconds. Activate must run first: it adds the
 * SpriteRenderer that Update reads each frame, schedules Die, and stores the fade rate and the
 * text that AddText uses later.
 */
using System;
using UnityEngine;
using UnityScript.Lang;
using Boo.Lang;

[System.Serializable()]
public class RisingIconView : MonoBehaviour
{
    [HideInInspector()]
    public float alphaDelta = 0;

    [HideInInspector()]
    public SpriteRenderer spriteComponent = null;

    [HideInInspector()]
    public TextMesh textComponent = null;

    public int tempIndex = 0;

    public string text = null;

    public float verticalSpeed = 1;

    public float lifeDuration = 4;

    public float textWidth = 0;

    public float spaceBetweenTextAndIcon = 2;

    public float fontSize = 12;

    public float size = 2;

    public float textCenterFactor = 1.8f;

    public RisingIconView() : base()
    {
    }

    public virtual void Activate(Sprite sprite, string text, float speed)
    {
        this.verticalSpeed = speed;
        this.transform.localScale = new Vector3(this.size, this.size, this.size);
        this.spriteComponent = (SpriteRenderer)(this.gameObject.AddComponent(typeof(SpriteRenderer)));
        this.spriteComponent.sprite = sprite;
        this.Invoke("Die", this.lifeDuration);
        // Makes alpha fall by 1 over the whole lifetime, so with a lifetime of 4 it drops 0.25 per
        // second and reaches 0 as Die runs.
        this.alphaDelta = 1 / this.lifeDuration;
        // Integer division before the value becomes a float: a 5-character text gives 2, not 2.5.
        this.textWidth = text.Length / 2;
        this.text = text;
    }

    public virtual void Update()
    {
        this.transform.position = this.transform.position + new Vector3(0, this.verticalSpeed * Time.deltaTime, 0);
        Color color = this.spriteComponent.color;
        Color fadedColor = color;
        fadedColor.a = color.a - (this.alphaDelta * Time.deltaTime);
        // Resets red, green and blue to 1 on every frame, so only the alpha carries over between
        // frames.
        fadedColor.b = 1;
        fadedColor.g = fadedColor.b;
        fadedColor.r = fadedColor.g;
        color = fadedColor;
        this.spriteComponent.color = color;
        if (this.textComponent != null)
        {
            this.textComponent.color = color;
        }
    }

    public virtual void AddText()
    {
        GameObject label = new GameObject("RisingIconLabel");
        // Offsets the label left by textWidth / textCenterFactor and down by
        // spaceBetweenTextAndIcon; it is parented after being placed, so it keeps that world
        // position and then moves with the icon.
        label.transform.position = this.transform.position - new Vector3(this.textWidth / this.textCenterFactor, this.spaceBetweenTextAndIcon, 0);
        label.transform.SetParent(this.transform);
        this.textComponent = (TextMesh)(label.AddComponent(typeof(TextMesh)));
        this.textComponent.text = this.text;
        this.textComponent.fontSize = (int)this.fontSize;
    }

    public virtual void Die()
    {
        UnityEngine.Object.Destroy(this.gameObject);
    }
}
