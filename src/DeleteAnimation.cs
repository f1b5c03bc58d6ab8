/*
 * Drives a hit effect with two child particles, "LongParticle1" and "LongParticle2". moveParticle
 * sends them apart vertically with a random horizontal spread. backZero snaps them back onto the
 * parent. deleteAnime removes the whole effect. Both particle methods look up the children on
 * every call, so the children must exist under those exact names.
 */
using UnityEngine;

public class DeleteAnimation : MonoBehaviour {

	private GameObject part1,part2;

	public void deleteAnime(){
		// Destroys the whole GameObject, children included, not just this component.
		Destroy(this.gameObject);
	}

	public void moveParticle(){
		part1 = gameObject.transform.FindChild ("LongParticle1").gameObject;
		part2 = gameObject.transform.FindChild ("LongParticle2").gameObject;

		// Each call picks new offsets from -2 to 2, so each particle lands somewhere in a
		// 4-unit-wide band.
		float offsetX1 = Random.Range (-2f, 2f);
		float offsetX2 = Random.Range (-2f, 2f);

		float myPosX = gameObject.transform.position.x;
		float myPosY = gameObject.transform.position.y;


		// Sends particle 1 to 2 units above and particle 2 to 2 units below the parent, over 0.05
		// seconds, with z set to 0 in world space.
		iTween.MoveTo (part1, iTween.Hash (
			"position", new Vector3 (offsetX1 + myPosX, 2f + myPosY, 0f),
			"time", 0.05f));
		iTween.MoveTo (part2, iTween.Hash (
			"position", new Vector3 (offsetX2+myPosX, -2f+myPosY, 0f),
			"time", 0.05f));
	}

	public void backZero(){
		part1 = gameObject.transform.FindChild ("LongParticle1").gameObject;
		part2 = gameObject.transform.FindChild ("LongParticle2").gameObject;

		float myPosX = gameObject.transform.position.x;
		float myPosY = gameObject.transform.position.y;

		// Sets the positions at once with no tween, so a move still running from moveParticle may
		// go on moving them.
		part1.transform.position = new Vector3 (myPosX, myPosY, 0f);
		part2.transform.position = new Vector3 (myPosX, myPosY, 0f);
	}
}
