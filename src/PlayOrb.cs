using System;
using UnityEngine;

/// <summary>
/// A pooled orb that loops through its path points until tapped or until its three-second life runs
/// out.
/// </summary>
public class PlayOrb : MonoBehaviour
{
	//on-off by control
	public bool _CountingDown;

	private int moveCount;
	public Vector2[] _MovePoints;
	private const float theMoveSpeed = 0.6f;
	private const float myLife = 3f;

	private float _MyEnd;

	//spawn def
	public GameObject _TapSuccesFX;


	public Color[] myColor;
	public ParticleSystem myDot;





	public void SetMyPath(Vector2[] pp){

		_MovePoints = pp;

		//set its position to first
		transform.position = _MovePoints[0];

		moveCount = 0;


		//orb have life only 3s
		_MyEnd = Time.time + myLife;
		// Time left is measured by _MyEnd against Time.time, so pausing must shift _MyEnd, done in
		// CallFromResume.
		_CountingDown = true;


		//set color
		ParticleSystem.MainModule psmain = myDot.main;
		psmain.startColor = myColor[ UnityEngine.Random.Range(0, myColor.Length) ];

	}



	//called from control to pause or resume
	public void CallToPause(){
		_CountingDown = false;
	}

	public void CallFromResume(float _PauseTime){
		// Pushes the end forward by the paused span, e.g. end at 10, paused at 8, resumed at 12,
		// new end 14.
		_MyEnd = _MyEnd + Time.time - _PauseTime;
		_CountingDown = true;
	}




	// Update is called once per frame
	void Update () {


		if (_CountingDown) {
			if (Time.time < _MyEnd) {
				if (transform.localPosition != (Vector3)_MovePoints[moveCount]) {
					transform.localPosition = Vector2.MoveTowards(transform.localPosition, 
						_MovePoints[moveCount], theMoveSpeed * Time.deltaTime);
				}
				else {
					moveCount++;
					if(moveCount >= _MovePoints.Length) {
						// The path wraps around to the first point until life ends.
						moveCount = 0;
					}
				}
			} else {
				ImGetDisable();
			}


		}
		
	}





	/// <summary>
	/// Also called on timeout, so the effect plays whether or not the player tapped it; only
	/// PlayControl's tap adds score.
	/// </summary>
	public void ImGetDisable(){

		_CountingDown = false;


		//spawn fx
		GameObject theFX = CFX_SpawnSystem.GetNextObject (_TapSuccesFX, false);
		theFX.transform.position = transform.position;
		theFX.SetActive (true);


		//hide this 
		gameObject.SetActive (false);


	}




}
