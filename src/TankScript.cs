using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class TankScript : MonoBehaviour {
    public GameObject bulletPrefab;
    public int health = 100;                                                // Current tank's health

    [HideInInspector]
    public float lastSpeed;                                                 // Last speed that the tank had
    public float lastTurretDirection;                                       // Last absolute angle to which turret was set to
    public float lastTankDirection;                                         // Last absolute angle to which tank was set to
    [HideInInspector]
    public bool isDestroyed = false;                                        // Tank is destroyed
    [HideInInspector]
    public bool isMoving = false;                                           // Tank is moving or making some action

    public Color color;                                                     // Color of the tank's body part
    public Slider healthBar;                                                // HealthBar of the tank

    private Vector3 finalTurretOffset = Vector3.zero;                       // Turret. Value to which rotation will be applied in next frames
    private Quaternion finalTankQuaternion;                                 // Tank. Quaternion to which rotation will be applied in next frames
    private Vector3 maxSpeed = Vector3.zero;                                // How fast tank can move
    private Vector3 currentSpeed = Vector3.zero;                            // Current speed of the tank's movement
    private bool maxSpeedReached = true;                                    // To know if the tank is moving from Start or from already moving position

    [HideInInspector]
    public int actionsCount;                                                // Total count of actions (Fire, turn, move) that player can do per round
    private System.Random random;                                           // Random generator used for bonuses

    private UIControl uiControl;                                            // Get current script control

    private GamePlayScript gamePlayScript;

    private void OnEnable() {
        // The setting is read as a float and converted through its string form, so a stored value
        // with a fraction (for example 2.5) makes int.Parse throw; only whole numbers load.
        actionsCount = int.Parse(PlayerPrefs.GetFloat("TurnsCount", 2).ToString());
    }

    /// <summary>
    /// Initialization of needed variables
    /// </summary>
    void Start () {
        uiControl = GameObject.Find("ControlHUD").GetComponent<UIControl>();
        random = new System.Random();
        finalTankQuaternion = this.transform.rotation;
        lastSpeed = maxSpeed.z;
        // Converts Unity's yaw to the compass angle used by the prompts, undoing the -direction -
        // 90 applied in TurnTank. Example: yaw 270 gives (360 - 270 - 90) % 360 = 0.
        lastTankDirection = (360 - finalTankQuaternion.eulerAngles.y - 90) % 360;
        lastTurretDirection = (360 - finalTankQuaternion.eulerAngles.y - 90) % 360;

        // Color of the tank's body
        transform.FindChild("Body").FindChild("Body").GetComponent<Renderer>().material.color = color;

        // Color and position of the tank's health bar
        healthBar = Instantiate(healthBar);
        healthBar.transform.SetParent(GameObject.Find("CanvasCamera").transform);
        healthBar.transform.localScale = Vector3.one;
        Color fillColor = new Color(color.r, color.g, color.b, 0.5f);
        healthBar.transform.FindChild("Fill Area").FindChild("Fill").GetComponent<Image>().color = fillColor;

        gamePlayScript = GameObject.Find("Control").GetComponent<GamePlayScript>();
    }

    /// <summary>
    /// Updates of the variables and do a game logic
    /// </summary>
    void Update () {
        Transform turretTransform = transform.Find("Turret");                                   // Turret transform

        // Tank : rotation
        Quaternion from = Quaternion.RotateTowards(transform.rotation, finalTankQuaternion, 2f);
        // We remove rotation of the x axis, because we want final rotation to apply only to one axis (y)
        finalTankQuaternion = Quaternion.Euler(transform.rotation.eulerAngles.x, finalTankQuaternion.eulerAngles.y, transform.rotation.eulerAngles.z);
        // The step toward the target is taken before the target is rebuilt, and it is applied only
        // after, so each frame turns at most 2 degrees.
        transform.rotation = from;

        // Turret : rotation
        Quaternion localQ = Quaternion.RotateTowards(turretTransform.rotation, Quaternion.Euler(from.eulerAngles + finalTurretOffset), 2f);
        turretTransform.rotation = localQ;

        // Smooth tank movement starting beginning
        if (Mathf.Abs(currentSpeed.z) >= Mathf.Abs(maxSpeed.z)) {
            if (!maxSpeedReached) {
                maxSpeedReached = true;
                maxSpeed = Vector3.zero;
            }
        }
        transform.Translate(currentSpeed);
        // The speed changes by 0.01 per frame. Example: a target of 1.133 takes about 113 frames
        // to reach, then as many to stop.
        currentSpeed = Vector3.MoveTowards(currentSpeed, maxSpeed, 0.01f);

        // Destroing the tank
        if (!isDestroyed && health <= 0) {
            isDestroyed = true;

            // Update color of the tanks body to a gray color
            transform.FindChild("Body").FindChild("Body").GetComponent<Renderer>().material.color = Color.gray;

            // Only a tank destroyed during its own turn passes the turn on. Other tanks wait for
            // the normal flow.
            if (uiControl.currentPlayer.Equals(gameObject)) {
                StartCoroutine(gamePlayScript.NextPlayer(false));
            }
        }

        // The clamp comes after the destruction check, which has already seen the negative value,
        // so the health bar never shows below zero.
        if (health < 0) {
            health = 0;
        }
        healthBar.value = health;

        // Is tank moving?
        if (Quaternion.Angle(transform.rotation, finalTankQuaternion) <= 1f && Quaternion.Angle(turretTransform.rotation, Quaternion.Euler(from.eulerAngles + finalTurretOffset)) <= 1f && currentSpeed.z == 0 && GameObject.FindGameObjectsWithTag("Bullet").Length == 0) {
            isMoving = false;
        } else {
            isMoving = true;
        }
    }

    void LateUpdate() {
        Transform cam = uiControl.currentPlayer.transform.FindChild("Turret").FindChild("Camera");

        healthBar.gameObject.SetActive(true);
        // In turret-camera view the bar floats above the tank and faces the camera. The negative
        // scale flips it so it reads correctly after LookAt.
        if (cam.gameObject.activeSelf) {
            // Forbit current player to see his own healthbar from the camera view
            if (uiControl.currentPlayer == this.gameObject) {
                healthBar.gameObject.SetActive(false);
            }
            healthBar.transform.position = transform.position + new Vector3(0, 3.25f, 0);
            healthBar.transform.LookAt(cam.position);
            healthBar.transform.localScale = new Vector3(-1, -1, -1);
        } else {
            healthBar.transform.position = transform.position + new Vector3(-3f, 2f, 0);
            healthBar.transform.localRotation = Quaternion.identity;
            healthBar.transform.localScale = Vector3.one;
        }
    }

    /// <summary>
    /// Forward tank movement
    /// </summary>
    /// <param name="speed">Speed in range [-10, 15] currently</param>
    public void Forward(float speed) {
        // A fixed 2 is added in the direction of travel, and the total is scaled by 1/15. Example:
        // 15 gives 17/15, about 1.133 units per frame, and -10 gives -0.8. Zero gives no movement.
        maxSpeed = new Vector3(0, 0, ((speed + Mathf.Sign(speed) * (speed == 0 ? 0 : 2)) / 15f));
        // Clearing this flag arms the slow-down step in Update for this move.
        maxSpeedReached = false;

        lastSpeed = speed;
    }

    /// <summary>
    /// Turn tank absolute direction
    /// </summary>
    /// <param name="direction">Direction in range [0, 360]</param>
    public void TurnTank(float direction) {
        // Moves the remembered turret angle by the same amount as the hull, keeping the turret's
        // angle relative to the hull.
        lastTurretDirection -= lastTankDirection - direction;
        finalTankQuaternion = Quaternion.Euler(new Vector3(0, -direction - 90, 0));       // -90 for correct confrom view
        lastTankDirection = direction;
    }

    /// <summary>
    /// Turn turret absolute direction
    /// </summary>
    /// <param name="direction">Direction in range [0, 360]</param>
    public void TurnTurret(float direction) {
        // The offset is measured against the hull rotation at the moment of the call, so the
        // turret target stays in world space even as the hull turns.
        finalTurretOffset = -transform.rotation.eulerAngles + new Vector3(0, -direction - 90, 0);       // -90 for correct confrom view
        lastTurretDirection = direction;
    }

    /// <summary>
    /// Fire
    /// </summary>
    public void Fire() {
        GameObject bullet = Instantiate(bulletPrefab);

        Transform turretTransform = transform.FindChild("Turret");
        Transform cannonHoleTransform = turretTransform.FindChild("CannonHole");

        bullet.transform.position = cannonHoleTransform.position;
        bullet.transform.rotation = turretTransform.rotation;
        // The pitch is forced to 90 and the yaw and roll are kept, so the bullet's travel
        // direction follows the turret heading only.
        bullet.transform.rotation = Quaternion.Euler(new Vector3(90, bullet.transform.rotation.eulerAngles.y, bullet.transform.rotation.eulerAngles.z));       // 90 that rotate cylinder shape to a cannon position
    }

    /// <summary>
    /// Detecting collision with something
    /// </summary>
    /// <param name="collision"></param>
    private void OnCollisionEnter(Collision collision) {
        if (collision.collider.CompareTag("Wall")) {
            // Crash damage is proportional to the current speed. Example: a speed of 1.133 gives
            // 40 health lost, while a tank at rest takes none.
            health -= Mathf.Abs(Mathf.RoundToInt(currentSpeed.z * 35));
            maxSpeed = currentSpeed = Vector3.zero;
            maxSpeedReached = true;
        }

        if (collision.collider.CompareTag("Destroyable Wall")) {
            health -= Mathf.Abs(Mathf.RoundToInt(currentSpeed.z * 35));
            maxSpeed = currentSpeed = Vector3.zero;
            maxSpeedReached = true;
        }

        if (collision.collider.CompareTag("Tank")) {
            health -= Mathf.Abs(Mathf.RoundToInt(currentSpeed.z * 35));
            // The other tank takes this tank's impact damage. The other tank's own handler may
            // apply its own speed damage as well.
            collision.gameObject.GetComponent<TankScript>().health -= Mathf.Abs(Mathf.RoundToInt(currentSpeed.z * 35));
            maxSpeed = currentSpeed = Vector3.zero;
            maxSpeedReached = true;
        }

        if (collision.collider.CompareTag("Bonus")) {
            // Only the tank whose turn it is collects the bonus. Any other tank pushes the cube to
            // a new place instead.
            if (uiControl.currentPlayer == this.gameObject) {
                Destroy(collision.gameObject);
                GiveMeBonus();
            } else {
                collision.collider.GetComponent<BonusCube>().MoveRandom();
            }
        }
    }

    /// <summary>
    /// Bonus processing
    /// </summary>
    public void GiveMeBonus() {
        // Next(7) yields 0 to 6. Four of the enum values map to the reset, so its odds depend on
        // how Bonuses numbers those seven cases.
        switch (random.Next(7)) {
            case (int) Bonuses.ResetActionsCount1:
            case (int) Bonuses.ResetActionsCount2:
            case (int) Bonuses.ResetActionsCount3:
            case (int) Bonuses.ResetActionsCount4:
                BonusResetActionsCount();
                break;
            case (int) Bonuses.ActionsCountPlusOne:
                ActionsCountPlusOne();
                break;
            case (int) Bonuses.HealthRefill:
                RefillHealth();
                break;
            case (int) Bonuses.HideWalls:
                HideWalls();
                break;
        }
    }

    private void BonusResetActionsCount() {
        // Any pending turn switch is stopped before the reset, so the refreshed actions can still
        // be used this turn.
        gamePlayScript.InterruptNextPlayerIfPending();
        uiControl.ShowBonusPanel("Reset actions count", "The amount of your actions in this round is now reset, so you can play more times in this turn.");
        gamePlayScript.ResetActionsCount();
        gamePlayScript.UpdateActionsLeftText();
    }

    private void ActionsCountPlusOne() {
        uiControl.ShowBonusPanel("Actions count +1", "The total amount of your actions per turn is increased by 1 since next round.");
        // Raises the per-turn allowance itself, not the actions left in this turn.
        ++actionsCount;
        gamePlayScript.UpdateActionsLeftText();
    }

    private void RefillHealth() {
        uiControl.ShowBonusPanel("Health refill", "Your health is set to 100%.");
        health = 100;
    }

    private void HideWalls() {
        uiControl.ShowBonusPanel("No walls", "All of the walls are removed until the end of your turn.");
        gamePlayScript.HideWalls();
    }
}
