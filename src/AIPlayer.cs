using UnityEngine;

/// <summary>
/// The enemy on objects tagged AIPlayer: it takes the sniper's shots, shoots the player and walks to its
/// target, if it has one.
/// </summary>
public class AIPlayer : MonoBehaviour
{
	public float health=100f;
	public float fireInterval=2f;
	public float damage=2f;
	public float speed=1f;
	public Transform target;
	float fireTimer;

	void Update()
	{
		if(GlobalInfo.MainGameInfo.pauseFlag)
			return;
		fireTimer+=Time.deltaTime;
		if(fireTimer>=fireInterval)
		{
			fireTimer=0f;
			GlobalInfo.MainGameInfo.health-=damage;
		}
		if(target!=null)
		{
			transform.position=Vector3.MoveTowards(transform.position,target.position,speed*Time.deltaTime);
			if(transform.position==target.position)
				GlobalInfo.MainGameInfo.enemyReachedTarget=true;
		}
	}
	void OnDamage(float amount)
	{
		health-=amount;
		if(health<=0)
		{
			GlobalInfo.MainGameInfo.killedNumber++;
			gameObject.SetActive(false);
		}
	}
}
