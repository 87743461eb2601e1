/*
 * Play states held by GameManager. Game's input check only switches the player to the moon sprite
 * while the state is running.
 */
using UnityEngine;

public enum GamePlayState{
	idle,
	running,
	pause,
	end,
	gameOver
}
