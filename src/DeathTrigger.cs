using UnityEngine;

public class DeathTrigger : MonoBehaviour
{
	public void OnTriggerEnter2D(Collider2D col)
	{
		// Comparing rigidbodies lets any collider of the player trigger this.
		if (col.attachedRigidbody == Player.Instance.cachedRigidbody2D)
		{
			// The trigger lies in the gap between two grounds, so the player has fallen.
			Player.Die(new CauseOfDeath(Player.Instance.cachedTransform.position, DeathType.Fall, null){PingObject = this.gameObject});
			Achievements.Consume(AchievementCategoryType.Die_Fall, 1);
		}
	}
}
