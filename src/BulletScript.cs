/*
 * Moves a bullet one unit per frame along its local up axis and destroys it on touching any
 * trigger. A tank it hits loses 20 health, a destroyable wall is removed, and a bonus cube is
 * removed and granted to the tank the HUD marks as current.
 */
using UnityEngine;

public class BulletScript : MonoBehaviour
{

    private UIControl uiControl;

    // Use this for initialization
    private void Start ()
    {
        uiControl = GameObject.Find("ControlHUD").GetComponent<UIControl>();
    }
    
    // Update is called once per frame
    void Update ()
    {
        transform.Translate(Vector3.up, Space.Self);
    }

    private void OnTriggerEnter(Collider other)
    {
        Destroy(gameObject);

        if (other.CompareTag("Tank"))
        {
            other.GetComponent<TankScript>().health -= 20;
        }

        if (other.CompareTag("Destroyable Wall"))
        {
            Destroy(other.gameObject);
        }

        if (other.CompareTag("Bonus"))
        {
            Destroy(other.gameObject);
            uiControl.currentPlayer.GetComponent<TankScript>().GiveMeBonus();
        }
    }
}
