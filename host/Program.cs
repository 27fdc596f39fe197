// The start: does Unity's part. Builds the scene, runs its frames and takes the player's commands from
// standard input, printing the screen once a second of game time.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;

int seed = args.Length == 2 && args[0] == "--seed" ? int.Parse(args[1]) : Environment.TickCount;
Console.WriteLine($"seed {seed}; commands: tap, wait S, restart, continue");
GameScene scene = new GameScene(seed);

string line;
while ((line = Console.ReadLine()) != null)
{
    string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
    string command = words.FirstOrDefault();
    if (command == "tap")
    {
        Input.Press();
    }
    else if (command == "wait" && words.Length == 2 && float.TryParse(words[1], NumberStyles.Float, CultureInfo.InvariantCulture, out float seconds))
    {
        scene.Run(seconds, PrintScreen);
    }
    else if ((command == "restart" || command == "continue") && !scene.gameOver.isShown)
    {
        Console.WriteLine("no game-over screen to click on");
    }
    else if (command == "restart")
    {
        scene.gameOver.RestartLevel();
    }
    else if (command == "continue")
    {
        scene.gameOver.ContinueLevel();
    }
    else if (command != null)
    {
        Console.WriteLine("commands: tap, wait S, restart, continue");
    }
}

// The time, level labels, progress, coins, the game-over screen, and a strip from 4 units behind the
// player to 26 ahead: @ the player, = platform, $ coin, ^ spike.
void PrintScreen()
{
    float playerX = scene.player.position.x;
    List<Collider2D> seen = GameScene.Descendants(GameManager.Instance.currentLevel.transform)
        .Select(t => t.GetComponent<Collider2D>()).Where(c => c != null && c.gameObject.activeInHierarchy).ToList();
    char[] strip = new char[60];
    for (int i = 0; i < strip.Length; i++)
    {
        float x = playerX - 4f + i * 0.5f;
        strip[i] = ' ';
        foreach (Collider2D collider in seen.Where(c => c.bounds.min.x <= x + 0.25f && x - 0.25f < c.bounds.max.x))
        {
            char mark = !collider.isTrigger ? '=' : collider.GetComponent<CoinBehavior>() == null ? '^'
                : collider.GetComponent<SpriteRenderer>().enabled ? '$' : ' ';
            if ("=^$".IndexOf(mark) > "=^$".IndexOf(strip[i])) strip[i] = mark;
        }
    }
    strip[8] = '@';
    string over = scene.gameOver.isShown ? $"  GAME OVER {scene.percent.text}, continue? {Math.Ceiling(scene.revive.fillAmount * 5)}" : "";
    Console.WriteLine($"{Time.time,4:F0}s  level {scene.leftLevel.text} > {scene.rightLevel.text}  {(int)(scene.progress.fillAmount * 100),3}%  coins {scene.coins.text}  height {scene.player.position.y,5:F1}{over}  |{new string(strip)}|");
}
