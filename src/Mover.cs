/*
 * Moves one pooled moon or sun down the screen while enabled. On disable it goes back to its start
 * point and into Game's matching pool.
 */
using UnityEngine;

public class Mover : MonoBehaviour {

	Transform trans;

	Vector3 initPos;

	Rigidbody2D rigid2d;

	void Start() {
		trans = GetComponent<Transform>();

		initPos = trans.position;

		rigid2d = GetComponent<Rigidbody2D>();

		rigid2d.Sleep ();

		enabled = false;
	}

	public void OnEnable()
	{
		// OnEnable runs once before Start, while rigid2d is still unset, hence the check.
		if(rigid2d)
		rigid2d.WakeUp();
	}

	public void OnDisable()
	{
		trans.position = initPos;

		rigid2d.Sleep ();

		// Any tag other than Moon goes back to the sun pool. The Contains check stops the disable
		// in Start from adding a second entry.
		if (gameObject.tag == "Moon") {
			if(!Game.listMoon.Contains(gameObject))
			Game.listMoon.Add (gameObject);
		} else {

			if(!Game.listSun.Contains(gameObject))
			Game.listSun.Add (gameObject);
		}
	}

	void Update () {
		// The step is per frame: at fallSpeed 1.4 the object moves 0.14 units each frame.
		trans.Translate(Vector3.down * Game.fallSpeed * 0.1f);

		if(trans.position.y <= -2.99f)
		{
			enabled = false;
		}
	}
}
