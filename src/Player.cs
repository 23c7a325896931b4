/*
 * Builds the first 10 by 5 brick grid, launches the ball on an upward key press, and moves the
 * paddle within fixed bounds while the ball is in play. It sets the launch flag and start time
 * that Ball reads and clears.
 */
using UnityEngine;
using UnityEngine.UI;

public class Player : MonoBehaviour {
    private int speed = 10;
    private Rigidbody2D ballRB;
    public GameObject brick;
    public GameObject ball;
    public bool ballOnTheRoad;
    public Text manual;
    public float gameStartTime;

    void Start () {
        for(int i=1;i<=10;i++){
            for(int j=1;j<=5;j++){
                Instantiate(brick, new Vector3(i*1.2f-6.6f, j*.75f-.25f, 0), Quaternion.identity);
            }
        }
        ballRB = ball.GetComponent<Rigidbody2D>();
    }

    void Update () {
        float hDirection = Input.GetAxis("Horizontal");
        float vDirection = Input.GetAxis("Vertical");

        if(!ballOnTheRoad){
            if(vDirection > 0){
                manual.text = "";
                // Random.Range with integer bounds excludes the upper bound, so it yields 1 or 2.
                // The ball therefore goes left or right with equal chance, always with the same
                // upward push.
                ballRB.AddForce(new Vector2(Random.Range(1,3) == 1 ? 300 : -300 ,200));
                ballOnTheRoad = true;
                // Only the first launch of a game records the start time, so later lives keep
                // counting from it until Ball resets it to 0.
                if(gameStartTime == 0){
                    gameStartTime = Time.time;
                }
            }
        }

        if(ballOnTheRoad){
            float nextPosition = transform.position.x + hDirection * speed * Time.deltaTime;
            // Clamping to ±5.5 keeps the paddle within the playfield, whatever the frame time.
            if(nextPosition > 5.5f)
                nextPosition = 5.5f;
            if(nextPosition < -5.5f)
                nextPosition = -5.5f;
            transform.position = new Vector3(nextPosition, transform.position.y, 0);
        }
    }
}
