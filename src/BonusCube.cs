/*
 * Pickup cube that pulses its color toward gray every frame and jumps to a random spot when it
 * collides with a wall, a destroyable wall, a tank or another bonus. It uses the random generator
 * owned by the Control object's GamePlayScript, so Start must have run before MoveRandom is
 * called.
 */
using UnityEngine;
using System;

public class BonusCube : MonoBehaviour
{
    private GamePlayScript gamePlayScript;

    private System.Random random;

    // Use this for initialization
    private void Start ()
    {
        gamePlayScript = GameObject.Find("Control").GetComponent<GamePlayScript>();
        random = gamePlayScript.random;
    }

    private void Update()
    {
        var uiControl = GameObject.Find("ControlHUD").GetComponent<UIControl>();
        // |sin(t)| runs from 0 to 1, so the color swings between the current bonus material color
        // and gray, repeating every pi seconds.
        var color = Color.Lerp(uiControl.bonusMaterial.color, Color.gray, Mathf.Abs(Mathf.Sin(Time.time)));

        GetComponent<Renderer>().material.color = color;
    }

    public void MoveRandom()
    {
        // Next(n) returns 0..n-1, so x lands in -25..24 and z in -44..35, with y fixed at 1.
        transform.position = new Vector3(random.Next(50) - 25, 1, random.Next(80) - 44);
    }

    private void OnCollisionEnter(Collision collision)
    {
        if (collision.collider.CompareTag("Wall"))
        {
            MoveRandom();
        }
        if (collision.collider.CompareTag("Destroyable Wall"))
        {
            MoveRandom();
        }
        if (collision.collider.CompareTag("Tank"))
        {
            MoveRandom();
        }
        if (collision.collider.CompareTag("Bonus"))
        {
            MoveRandom();
        }
    }
}
