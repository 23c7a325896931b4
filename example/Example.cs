// Example: the Unity scene and the player's part; plays typed lines (README.md) as frames.
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public static class Example {
    /// <summary>
    /// Builds a fresh scene with the paddle at y -3.975 and the ball 0.465 above it. Paddle and
    /// ball link to each other and share one inactive Brick object, and single Wall and DangerZone
    /// objects give the hit command tags to find.
    /// </summary>
    public static Ball Scene(){
        Engine.NewScene();
        var player = new GameObject("Player") { tag = "Player", transform = { position = new Vector3(0, -3.975f, 0) } }.AddComponent<Player>();
        var ball = new GameObject("Ball") { transform = { position = new Vector3(0, -3.51f, 0) } }.AddComponent<Ball>();
        ball.gameObject.AddComponent<Rigidbody2D>();
        player.ball = ball.gameObject;
        ball.player = player;
        ball.brick = player.brick = new GameObject("Brick") { tag = "Brick", activeSelf = false };
        new GameObject("Wall") { tag = "Environment" };
        new GameObject("DangerZone") { tag = "DangerZone" };
        // Each public AudioSource or Text field of Ball gets its own object named after the field,
        // so played sounds print that name and the Text assignments below find objects.
        foreach (var field in typeof(Ball).GetFields()){
            if(field.FieldType == typeof(AudioSource)) field.SetValue(ball, new GameObject(field.Name).AddComponent<AudioSource>());
            if(field.FieldType == typeof(Text)) field.SetValue(ball, new GameObject(field.Name).AddComponent<Text>());
        }
        ball.pointAmountInfo.text = "0";
        ball.lifeAmountInfo.text = "4";
        ball.timeInfo.text = "Zeit: 0,0 sec";
        player.manual = new GameObject("manual").AddComponent<Text>();
        player.manual.text = "Drücke die obere Pfeiltaste, um den Ball abzufeuern und das Spiel zu starten.\n" +
            "Betätige danach die seitlichen Pfeiltasten, um die Plattform zu bewegen.\nVermeide die rote Fläche und triff alle grünen Ziegel.";
        return ball;
    }

    public static void Play(Ball ball, string input){
        // An empty line gives one empty word, which matches no case and only advances a frame.
        string[] line = input.Trim().Split();
        float seconds = 0.1f;
        switch(line[0]){
            // Axis values last one frame, as Frame clears them: up sets Vertical to 1, and left
            // and right set Horizontal to -1 and 1.
            case "up" or "left" or "right": Input.axes[line[0] == "up" ? "Vertical" : "Horizontal"] = line[0] == "left" ? -1 : 1; break;
            // A failed parse sets seconds to 0, so a bare wait runs a zero-length frame, while
            // wait 1.5 runs one 1.5 s frame.
            case "wait": float.TryParse(line.Last(), out seconds); break;
            // When no active object has that tag, this case is skipped and only the frame runs.
            case "hit" when GameObject.FindGameObjectsWithTag(line.Last()) is [var other, ..]:
                ball.gameObject.SendMessage("OnCollisionEnter2D", new Collision2D(other));
                break;
            case "new": ball.OnNewGameButtonClick(); break;
            case "cancel": ball.OnCancelButtonClick(); break;
        }
        Engine.Frame(seconds);
    }

    public static void Main(){
        var ball = Scene();
        Application.quitting += () => Environment.Exit(0);
        // The first pass uses an empty line, so one frame runs Start before any input is read; the
        // loop ends at end of input.
        for(string line = ""; line != null; line = Console.ReadLine()){
            Play(ball, line);
            Console.WriteLine($"points {ball.pointAmountInfo.text}, lives {ball.lifeAmountInfo.text}, {ball.timeInfo.text}, {ball.bestTimeInfo.text}, " +
                $"result {ball.resultInfo.text} {ball.resultInfo.color}\nbricks {GameObject.FindGameObjectsWithTag("Brick").Length}, " +
                $"paddle x {ball.player.transform.position.x:0.0}, in play: ball {ball.gameObject.activeSelf}, paddle {ball.player.gameObject.activeSelf}\n{ball.player.manual.text}");
        }
    }
}
