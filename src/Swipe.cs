/*
 * Detects horizontal swipes and flings the map strip of the MenuControlScript on the same object.
 * It keeps the last ten pointer positions, m0 newest to m9 oldest, shifted once per frame.
 */
using UnityEngine;

public class Swipe : MonoBehaviour {
    float velocity;
    Vector2 m0, m1, m2, m3, m4, m5, m6, m7, m8, m9;

    private void Start()
    {
        m0 = m1 = m2 = m3 = m4 = m5 = m6 = m7 = m8 = m9 = new Vector2(Input.mousePosition.x, Input.mousePosition.y);
    }

    void Update () {
        if (Input.GetMouseButtonDown(0)) {
            m0 = m1 = m2 = m3 = m4 = m5 = m6 = m7 = m8 = m9 = new Vector2(Input.mousePosition.x, Input.mousePosition.y);
        }

        if (Input.GetMouseButton(0))
        {
            // The straight distance covered over about the last nine frames, updated only while
            // the button is held.
            velocity = (m9 - m0).magnitude;
        }

        if (Input.GetMouseButtonUp(0))
        {
            // m9 - m0 is oldest minus newest, so a positive x means the pointer moved left; more
            // than 10 pixels counts as a swipe.
            if ((m9 - m0).x > 10)
            {
                OnSwipeLeft();
            }
        }

        if (Input.GetMouseButtonUp(0))
        {
            if ((m9 - m0).x < -10)
            {
                OnSwipeRight();
            }
        }
        
        m9 = m8;
        m8 = m7;
        m7 = m6;
        m6 = m5;
        m5 = m4;
        m4 = m3;
        m3 = m2;
        m2 = m1;
        m1 = m0;
        m0 = new Vector2(Input.mousePosition.x, Input.mousePosition.y);
    }

    void OnSwipeLeft()
    {
        // The speed is velocity/6 per frame; a 60 px swipe gives -10, which MenuControlScript
        // decays to zero in 40 frames.
        GetComponent<MenuControlScript>().speed = new Vector3(-velocity / 6, 0, 0);
    }

    void OnSwipeRight()
    {
        GetComponent<MenuControlScript>().speed = new Vector3(velocity / 6, 0, 0);
    }
}
