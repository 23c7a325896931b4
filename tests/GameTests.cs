/*
 * xUnit tests drive the game through Example.Scene and Example.Play, one frame per command. They
 * read results from Ball's Text fields, the paddle's state and the console. Console output is
 * captured because the stub AudioSource prints each played sound as its object's name, which is
 * the Ball field name. The constructor writes a best time of 99.9, builds a new scene and runs one
 * empty frame, so Start has run before each test body.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class GameTests {
    private readonly StringWriter sounds = new();
    private readonly Ball ball;
    private Player player => ball.player;
    /// <summary>
    /// Points, lives, result text, ball active, paddle active; an empty result leaves two spaces,
    /// as in "10 4  True True".
    /// </summary>
    private string State => $"{ball.pointAmountInfo.text} {ball.lifeAmountInfo.text} {ball.resultInfo.text} {ball.gameObject.activeSelf} {player.gameObject.activeSelf}";

    public GameTests(){
        System.Console.SetOut(sounds);
        PlayerPrefs.SetFloat("bestTime", 99.9f);
        ball = Example.Scene();
        Play("");
    }

    private void Play(params string[] lines){
        foreach (var line in lines){
            Example.Play(ball, line);
        }
    }

    /// <summary>
    /// One frame per repetition, each 0.1 s unless the line is a wait.
    /// </summary>
    private void Play(string line, int times) => Play(Enumerable.Repeat(line, times).ToArray());

    [Fact]
    public void StartBuildsTheWallAndShowsTheBestTime(){
        var at = GameObject.FindGameObjectsWithTag("Brick").Select(b => $"{b.transform.position.x:0.0} {b.transform.position.y:0.00}");
        // Fifty distinct values mean no two bricks share a position rounded to one decimal for x
        // and two for y.
        Assert.Equal(50, at.Distinct().Count());
        Assert.Contains("-5.4 3.50", at);
        Assert.Equal("Bestzeit: 99.9 sec", ball.bestTimeInfo.text);
    }

    [Fact]
    public void LaunchPushesOnlyTheRestingBall(){
        Play("up", "up");
        var velocity = ball.GetComponent<Rigidbody2D>().velocity;
        // Only the size of x is checked, so the launch may go either way; after the second up the
        // velocity is still (±6, 4).
        Assert.Equal(new Vector2(6, 4), velocity with { x = System.Math.Abs(velocity.x) });
        Assert.Equal("", player.manual.text);
    }

    [Fact]
    public void PaddleMovesOnlyInPlayAndStopsAtTheEdge(){
        Play("right", "up", "left");
        // The paddle ends at -1 though right came first, as it moves only once launched.
        Assert.Equal(-1, player.transform.position.x);
        Play("right", 7);
        Assert.Equal(5.5f, player.transform.position.x);
    }

    [Fact]
    public void ClockRunsFromTheFirstLaunchAndStopsWhileTheBallIsLost(){
        Play("up", "wait 1.5", "hit DangerZone", "wait 2");
        Assert.Equal("Zeit: 1.5 sec", ball.timeInfo.text);
        Play("up");
        Assert.Equal("Zeit: 3.7 sec", ball.timeInfo.text);
    }

    [Fact]
    public void BrickCountsOnceGoesAfterATenthAndEveryTenthSpeedsUp(){
        var rb = ball.GetComponent<Rigidbody2D>();
        rb.velocity = new Vector2(3, 2);
        var brick = GameObject.FindGameObjectsWithTag("Brick")[0];
        ball.gameObject.SendMessage("OnCollisionEnter2D", new Collision2D(brick));
        // Half a tenth of a second leaves the first brick's removal not yet due, so the repeated
        // hit below lands on a brick still in the scene.
        Engine.Frame(0.05f);
        ball.gameObject.SendMessage("OnCollisionEnter2D", new Collision2D(brick));
        Assert.Contains(brick, Engine.scene);
        Play("hit Brick", 9);
        Assert.DoesNotContain(brick, Engine.scene);
        // Ten points come from the first hit and the nine below, so the repeated hit scored
        // nothing.
        Assert.Equal("10 4  True True", State);
        // Ten bricks raise x from 3 to 3.3.
        Assert.Equal(3.3f, rb.velocity.x, 3);
        Assert.EndsWith("collisionWithBrick\nSound: faster\n", sounds.ToString());
    }

    [Fact]
    public void FiftiethBrickWinsAndOnlyAFasterTimeIsKept(){
        Play("up");
        Play("hit Brick", 50);
        Assert.Equal("50 4 Gewonnen! False False", State);
        Assert.Equal(Color.green, ball.resultInfo.color);
        Assert.EndsWith("win\n", sounds.ToString());
        Play("new", "up", "wait 1");
        Play("hit Brick", 50);
        Assert.Equal("50 4 Gewonnen! False False", State);
        // The second win's time, 4.9, is now the stored best instead of the 99.9 written at setup.
        Assert.Equal(4.9f, PlayerPrefs.GetFloat("bestTime"), 3);
    }

    [Fact]
    public void WallAndPaddleBounce(){
        Play("hit Environment", "hit Player");
        // Three parts mean two environment sounds: wall and paddle both play it.
        Assert.Equal(3, sounds.ToString().Split("collisionWithEnvironment").Length);
    }

    [Fact]
    public void LostBallCostsALifeUntilTheLastEndsTheGame(){
        Play("up", "right", "hit DangerZone", "wait 1.8");
        Assert.Equal("0 3  False False", State);
        Assert.EndsWith("damage\n", sounds.ToString());
        // After 0.2 s more, ball and paddle are back in play.
        Play("wait 0.2");
        Assert.Equal("0 3  True True", State);
        Assert.True(player.transform.position.x == 0 && !player.ballOnTheRoad);
        for(int i = 0; i < 3; i++){
            Play("hit DangerZone", "wait 2");
        }
        Assert.Equal("0 0 Verloren! False False", State);
        Assert.Equal(Color.red, ball.resultInfo.color);
        Assert.EndsWith("gameOver\n", sounds.ToString());
    }

    [Fact]
    public void NewGameResetsTheGame(){
        Play("up", "right", "hit Brick", "hit DangerZone", "new");
        Assert.Equal("0 4  True True", State);
        Assert.Equal("Zeit: 0,0 sec Drücke", ball.timeInfo.text + " " + player.manual.text[..6]);
        Assert.Equal(50, GameObject.FindGameObjectsWithTag("Brick").Length);
        Assert.True(player.transform.position.x == 0 && !player.ballOnTheRoad && player.gameStartTime == 0);
        Play("up", "left", "wait 2");
        Assert.Equal(-1, player.transform.position.x);
    }

    [Fact]
    public void CancelQuits(){
        bool quit = false;
        // The stub Quit only raises this event, and Example.Main's exit handler is not registered
        // in tests.
        Application.quitting += () => quit = true;
        Play("cancel");
        Assert.True(quit);
    }
}
