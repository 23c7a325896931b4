/*
 * Runs the ball's side of a brick-breaking round: collisions with tagged objects drive the score,
 * sounds, lives, the win check and the stored best time, and the same component resets the round
 * from UI buttons. It shares state with Player through ballOnTheRoad and gameStartTime. Player
 * sets them when the ball is launched, and this class clears them when a life is lost or a new
 * game starts.
 */
using UnityEngine;
using UnityEngine.UI;

public class Ball : MonoBehaviour {
    public AudioSource win;
    public AudioSource gameOver;
    public AudioSource collisionWithEnvironment;
    public AudioSource collisionWithBrick;
    public AudioSource damage;
    public AudioSource faster;
    public Player player;
    public Text pointAmountInfo;
    public Text lifeAmountInfo;
    public Text resultInfo;
    public Text bestTimeInfo;
    public Text timeInfo;
    public GameObject brick;
    private int countHitBricks;
    private Rigidbody2D rb;
    private int playerLives = 4;
    /// <summary>
    /// Zero means no best time yet. A stored value is loaded in Start and is replaced only by a
    /// faster win.
    /// </summary>
    private float bestTime;

    void Start () {
        rb = GetComponent<Rigidbody2D>();
        if(PlayerPrefs.HasKey("bestTime")){
            bestTime = PlayerPrefs.GetFloat("bestTime");
        }
        bestTimeInfo.text = string.Format("Bestzeit: {0:0.0} sec", bestTime);
    }

    void Update () {
        if(player.ballOnTheRoad){
            timeInfo.text = string.Format("Zeit: {0:0.0} sec", Time.time - player.gameStartTime);
        }
    }

    void OnCollisionEnter2D (Collision2D collision) {
        string tag = collision.transform.tag;
        if(tag == "Brick"){
            countHitBricks++;
            pointAmountInfo.text = ""+countHitBricks;

            // The 0.1 second delay lets this contact resolve before the brick disappears; the
            // brick loses its tag now, so a second contact with it in that window is not counted.
            collision.gameObject.tag = "Untagged";
            Destroy(collision.gameObject, 0.1f);

            // The grid holds 10 by 5 bricks, so the 50th hit clears the board, and both paddle and
            // ball are deactivated to end play.
            if(countHitBricks == 50){
                win.Play();
                player.gameObject.SetActive(false);
                gameObject.SetActive(false);
                resultInfo.color = Color.green;
                resultInfo.text = "Gewonnen!";
                if(bestTime == 0 || Time.time - player.gameStartTime < bestTime){
                    bestTime = Time.time - player.gameStartTime;
                    PlayerPrefs.SetFloat("bestTime", bestTime);
                }
            }else{
                collisionWithBrick.Play();

                // Every tenth hit before the win (10, 20, 30 and 40) scales velocity by 1.1, so
                // after all four the ball moves about 1.46 times as fast as before the first.
                if(countHitBricks%10 == 0){
                    faster.Play();
                    rb.velocity=new Vector2(rb.velocity.x*1.1f, rb.velocity.y*1.1f);
                }
            }

        }else if(tag == "Environment" || tag == "Player"){
            collisionWithEnvironment.Play();
        }else if(tag == "DangerZone"){
            playerLives--;
            lifeAmountInfo.text = ""+playerLives;

            player.gameObject.SetActive(false);
            gameObject.SetActive(false);

            // Clearing the flag lets Player accept a new launch and freezes the time display.
            // gameStartTime is kept, so the clock keeps running across lives.
            player.ballOnTheRoad = false;

            if(playerLives == 0){
                gameOver.Play();
                resultInfo.color = Color.red;
                resultInfo.text = "Verloren!";
            }else{
                damage.Play();
                // After a two second pause, NextLife puts the paddle and ball back at their start
                // positions.
                Invoke("NextLife",2);
            }
        }
    }

    //Start next life
    void NextLife(){
        // These positions match those in OnNewGameButtonClick, with the ball resting just above
        // the paddle.
        player.transform.position = new Vector3(0, -3.975f, 0);
        gameObject.transform.position = new Vector3(0, -3.51f, 0);
        player.gameObject.SetActive(true);
        gameObject.SetActive(true);
    }

    public void OnCancelButtonClick(){
        Application.Quit();
    }

    public void OnNewGameButtonClick(){
        countHitBricks = 0;
        pointAmountInfo.text = ""+countHitBricks;
        playerLives = 4;
        lifeAmountInfo.text = ""+playerLives;
        timeInfo.text = "Zeit: 0,0 sec";
        resultInfo.text = "";

        player.manual.text = "Drücke die obere Pfeiltaste, um den Ball abzufeuern und das Spiel zu starten.\n"+
                             "Betätige danach die seitlichen Pfeiltasten, um die Plattform zu bewegen.\n"+
                             "Vermeide die rote Fläche und triff alle grünen Ziegel.";

        player.gameObject.SetActive(false);
        gameObject.SetActive(false);

        // Bricks hit within the last 0.1 seconds are already untagged, so this lookup skips them;
        // their own delayed Destroy removes them.
        GameObject[] bricks = GameObject.FindGameObjectsWithTag("Brick");
        foreach (GameObject b in bricks){
          Destroy(b);
        }

        // x runs from -5.4 to 5.4 in steps of 1.2 and y from 0.5 to 3.5 in steps of 0.75, the same
        // grid that Player builds in Start.
        for(int i=1;i<=10;i++){
            for(int j=1;j<=5;j++){
                Instantiate(brick, new Vector3(i*1.2f-6.6f, j*.75f-.25f, 0), Quaternion.identity);
            }
        }

        bestTimeInfo.text = string.Format("Bestzeit: {0:0.0} sec", bestTime);

        // Cancels a pending NextLife so that it cannot move or reactivate objects after this
        // reset.
        CancelInvoke();
        player.ballOnTheRoad = false;
        player.gameStartTime = 0;
        player.transform.position = new Vector3(0, -3.975f, 0);
        transform.position = new Vector3(0, -3.51f, 0);

        player.gameObject.SetActive(true);
        gameObject.SetActive(true);
    }
}
