using UnityEngine;

public class DeathTrigger : MonoBehaviour
{
	public void OnTriggerEnter2D(Collider2D col)
	{
		// Comparing rigidbodies lets any collider of the player trigger this.
		if (col.attachedRigidbody == Player.Instance.cachedRigidbody2D)
		{
			EdgeCollider2D edgeCollider = GetComponent<EdgeCollider2D>();
			// Needs at least two edge points. A first point left of the second means RIGHT.
			Player.Die(new CauseOfDeath(Player.Instance.cachedTransform.position, edgeCollider.points[0].x < edgeCollider.points[1].x ? DeathType.RIGHT : DeathType.LEFT, null){PingObject = this.gameObject});
			Achievements.Consume(AchievementCategoryType.Die_Fall, 1);
		}
	}
}
