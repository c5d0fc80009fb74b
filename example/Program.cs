// The start: does Unity's part for the gameplay level and turns typed lines into touches.
// Each line is half a second of game time: "j" touches the right half of the screen (jump), "s" the
// left half (shoot), "p" pauses or resumes, an empty line touches nothing. At the end of the input
// the game runs on until it is over.
using System;
using UnityEngine;

class Program
{
	static void Main()
	{
		GameScene game = GameScene.Build();
		string line;
		while(game.score.gameState != GameState.GameOver && (line = Console.ReadLine()) != null)
		{
			line = line.Trim();
			GameState state = game.score.gameState;
			if(line == "p" && (state == GameState.GameRunning || state == GameState.GamePaused))
				game.score.AlterGameState(state == GameState.GamePaused ? GameState.GameRunning : GameState.GamePaused);
			if(line == "j" || line == "s")
				Advance(game, new Vector2(Screen.width * (line == "j" ? 0.75f : 0.25f), Screen.height / 2));
			else
				Advance(game);
		}
		while(game.score.gameState != GameState.GameOver)
			Advance(game);
	}
	
	static void Advance(GameScene game, params Vector2[] touches)
	{
		Host.Step(null, touches);
		Host.Run(0.5f - Host.deltaTime);
		string shown = "";
		foreach(UILabel label in game.labels)
			if(label.gameObject.active)
				shown += " | " + label.gameObject.name + " " + label.text;
		Console.WriteLine(Time.time.ToString("0.00").PadLeft(6) + "s " + game.score.gameState + shown);
	}
}
