/*
 * Moves the player on each frame of play: held buttons change the forward speed within its limits,
 * and buttons or tilt move it sideways. Every whole metre gained forward adds score times the
 * current bonus. Its trigger handler picks up coins and reports any other contact as a crash.
 */
using UnityEngine;

public class PlayerController : MonoBehaviour
{
    // Speeds in km/h, turning in metres per second.
    [SerializeField] float startSpeed = 60.0f;
    [SerializeField] float minSpeed = 20.0f;
    [SerializeField] float maxSpeed = 200.0f;
    [SerializeField] float acceleration = 30.0f;
    [SerializeField] float turnSpeed = 5.0f;

    public static PlayerController Instance { get; private set; }
    public float CurrentMovingForwardSpeed { get; private set; }

    int scoredMetres = 0;

    void Awake()
    {
        Instance = this;
        CurrentMovingForwardSpeed = startSpeed;
    }

    void Update()
    {
        if (GameManager.Instance.GameState != GameState.Playing) return;

        GameplayUIManager ui = GameplayUIManager.Instance;
        float dt = Time.deltaTime;
        // The result is +1, -1, or 0 when both or neither button is held.
        float speedUp = (ui.IsClickingSpeedUpBtn ? 1 : 0) - (ui.IsClickingSpeedDownBtn ? 1 : 0);
        CurrentMovingForwardSpeed = Mathf.Clamp(CurrentMovingForwardSpeed + speedUp * acceleration * dt, minSpeed, maxSpeed);

        float turn = GameManager.ControlMode == ControlMode.TILT ? Input.acceleration.x
            : (ui.IsClickingTurnRightBtn ? 1 : 0) - (ui.IsClickingTurnLeftBtn ? 1 : 0);
        Vector3 position = transform.position;
        position.x += turn * turnSpeed * dt;
        // Dividing km/h by 3.6 gives m/s: at 60 km/h, a 1/32 s frame adds about 0.52 m.
        position.z += CurrentMovingForwardSpeed / 3.6f * dt;
        transform.position = position;

        // Each whole metre travelled scores the current bonus.
        int metres = (int)position.z;
        // Only the change in whole metres scores, so a frame that stays within the same metre adds
        // nothing.
        ScoreManager.Instance.AddScore((metres - scoredMetres) * GameManager.Instance.BonusScoreCount);
        scoredMetres = metres;
    }

    void OnTriggerEnter(Collider other)
    {
        if (GameManager.Instance.GameState != GameState.Playing) return;

        if (other.tag == "Coin")
        {
            CoinManager.Instance.AddCoins(1);
            Destroy(other.gameObject);
        }
        else
        {
            GameManager.Instance.PlayerCrashed();
        }
    }
}
